using System;
using System.ComponentModel;
using SyneRia.Extensions;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// 子プロパティ（CollectionTargetProperty をたどって見つかる項目）の変更を監視します。
    /// While an action runs through InvokeDisableChangedEvent the changes it makes are not
    /// passed on, so a recalculation that writes results into the items does not start itself
    /// again.
    /// </summary>
    public class ChildPropertyObserver
    {
        private Action<object, PropertyChangedEventArgs> _handler;
        private bool _isDisabled;

        public void Start(object root, Action<object, PropertyChangedEventArgs> handler, Func<object, bool> predicate)
        {
            _handler = handler;
            foreach (var child in root.GetChildPropertyValues<INotifyPropertyChanged>(predicate))
            {
                child.PropertyChanged += OnChildPropertyChanged;
            }
        }

        /// <summary>
        /// The predicate must be the one given to Start, so the same children are released.
        /// </summary>
        public void Stop(object root, Func<object, bool> predicate)
        {
            foreach (var child in root.GetChildPropertyValues<INotifyPropertyChanged>(predicate))
            {
                child.PropertyChanged -= OnChildPropertyChanged;
            }
        }

        public void InvokeDisableChangedEvent(Action action)
        {
            var wasDisabled = _isDisabled;
            _isDisabled = true;
            try
            {
                action();
            }
            finally
            {
                _isDisabled = wasDisabled;
            }
        }

        public void InvokeDisableChangedEvent<T>(Action<T> action, T arg)
        {
            InvokeDisableChangedEvent(() => action(arg));
        }

        public void InvokeDisableChangedEvent<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            InvokeDisableChangedEvent(() => action(arg1, arg2));
        }

        private void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_isDisabled)
            {
                _handler?.Invoke(sender, e);
            }
        }
    }
}
