/*
 * Holds any object in the Data dependency property. Deriving from Freezable lets an instance
 * placed in resources take part in WPF bindings.
 */
namespace Views.Common
{
    using System.Windows;

    public class BindingProxy : Freezable
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data",
                typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        /// <summary>
        /// Freezable requires this factory for cloning; it returns a new proxy with empty Data.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }
}
