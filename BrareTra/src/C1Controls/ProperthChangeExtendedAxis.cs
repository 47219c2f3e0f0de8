using C1.WPF.C1Chart;
using System;
using System.Windows;

namespace BrareTra.C1Controls
{
    /// <summary>
    /// A chart axis that hands every change of its dependency properties (Scale, Value, Visible
    /// ...) to the action given at construction.
    /// </summary>
    public class ProperthChangeExtendedAxis : Axis
    {
        private readonly Action<DependencyPropertyChangedEventArgs> _propertyChangedAction;

        public ProperthChangeExtendedAxis(Action<DependencyPropertyChangedEventArgs> propertyChangedAction)
        {
            _propertyChangedAction = propertyChangedAction;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Changes made by the base constructor come before the action is set.
            _propertyChangedAction?.Invoke(e);
        }
    }
}
