/*
 * Exposes one property of an arbitrary object through a bindable Value. It reads and writes that
 * property by reflection and re-raises Value when the object reports that the property changed.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using GalaSoft.MvvmLight;
using SyneRia;
using ModelService.Component.Motion;

namespace Views.Motion.ViewModel
{
    public class MotionItemPropertyObject : ObservableObject
    {
        protected MotionItemType _type;
        protected PropertyInfo _property;
        protected object _bindObject;

        public MotionItemPropertyObject(MotionItemType type, PropertyInfo property, object bindObject)
        {
            _type = type;
            _property = property;
            _bindObject = bindObject;

            // Objects that do not implement INotifyPropertyChanged are still read and written, but
            // changes made to them elsewhere never reach Value's listeners.
            if (_bindObject is INotifyPropertyChanged n)
            {
                n.PropertyChanged += OnObjectPropertyChanged;
            }
        }
        
        public object Value
        {
            get
            {
                // GetGetMethod returns only a public accessor, so the property needs a public
                // getter here and a public setter for assignment.
                return _property.GetGetMethod().Invoke(_bindObject, null);
            }
            set
            {
                _property.GetSetMethod().Invoke(_bindObject, new object[] { value });
            }
        }
        protected virtual void OnObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == _property.Name)
            {
                RaisePropertyChanged(nameof(Value));
            }
        }
    }
}
