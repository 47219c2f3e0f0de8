/*
 * Holds one motion category's visibility flag for the section list. The IsVisible setter stores
 * the value through Set and then raises SettingChanged with a non-reset argument on every
 * assignment, even when the value is unchanged. Name is derived from CategoryType.
 */
using SyneRia.Extensions;
using BrareTraService.MMvvmLight;
using System;
using System.Runtime.Serialization;

namespace ModelService.Component.Motion
{
    [DataContract(Namespace = "")]
    public class SectionListDisplaySetting : SerializableObservableObject
    {
        #region events
        public event EventHandler<SettingChangedEventArgs> SettingChanged;
        #endregion

        #region DataMember
        [DataMember(Order = 1, Name = "Type")]
        public MotionCategoryType CategoryType { get; private set; }
        [DataMember(Order = 2)]
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                Set(ref _isVisible, value, nameof(IsVisible));
                SettingChanged?.Invoke(this, new SettingChangedEventArgs(false));
            }
        }
        #endregion

        #region property
        public string Name => CategoryType.GetEnumName();
        #endregion

        #region field
        private bool _isVisible;
        #endregion
    }
}
