/*
 * Implements property-change notification on a data-contract-serializable base, with a switch that
 * suppresses notifications. Set assigns a field only when the new value differs, then raises the
 * change under the calling property's name.
 */
using BrareTraService.MSystem;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace BrareTraService.MMvvmLight {

  [Serializable]
  [DataContract]
  public class SerializableObservableObject : SerializableCompatibleObject, INotifyPropertyChanged {

    #region Interface INotifyPropertyChanged member
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// プロパティ変更イベント発行するか
    /// </summary>
    public bool IsFreezePropertyChangedEvent { get; set; }

    /// <summary>
    /// Lets subclasses read the current subscribers.
    /// </summary>
    protected PropertyChangedEventHandler PropertyChangedHandler { get { return this.PropertyChanged; } }

    public void VerifyPropertyName(string propertyName) {
      var myType = this.GetType();
    }

    public virtual void RaisePropertyChanged(string propertyName) {
      this.VerifyPropertyName(propertyName);

      // While frozen, notifications are dropped rather than queued, so unfreezing does not replay
      // them.
      if (!this.IsFreezePropertyChangedEvent) {
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    protected bool Set<T>(
        ref T field, T newValue,
        [CallerMemberName] string propertyName = null) {
      // Uses the default equality comparer. Example: if the field is 5 and the new value is 5,
      // nothing is assigned, no event is raised, and the method returns false.
      if (EqualityComparer<T>.Default.Equals(field, newValue)) {
        return false;
      }

      field = newValue;
      this.RaisePropertyChanged(propertyName);

      return true;
    }
    #endregion

  }

}
