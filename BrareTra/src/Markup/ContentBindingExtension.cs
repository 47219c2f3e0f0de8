/*
 * Binds to a path and shows the target element only while the bound value's runtime type is
 * exactly the given type. Inside templates the extension returns itself; otherwise it builds a
 * binding with the same path whose converter holds the target element. The converter sets the
 * element's Visibility as a side effect of converting and passes the value through on a match.
 */
namespace BrareTra.Markup
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;

    public class ContentBindingExtension : MarkupExtension
    {
        private readonly Binding binding;
        private readonly Type sourceType;

        public ContentBindingExtension(string path, Type type)
        {
            this.binding = new Binding(path);
            this.sourceType = type;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var target = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            if (target.TargetObject.GetType().FullName == "System.Windows.SharedDp")
            {
                return this;
            }

            // A binding and converter are created for each target, so every element toggles its
            // own visibility.
            var element = target.TargetObject as FrameworkElement;
            var elementBinding = new Binding { Path = this.binding.Path };
            elementBinding.Converter = new SwitchContentConverter(element, this.sourceType);

            return elementBinding.ProvideValue(serviceProvider);
        }
    }

    public class SwitchContentConverter : IValueConverter
    {
        private readonly Type sourceType;
        private readonly FrameworkElement targetObj;

        public SwitchContentConverter(FrameworkElement target, Type type)
        {
            this.sourceType = type;
            this.targetObj = target;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The type must match exactly: with type Foo, a Foo value shows the element, while a
            // subclass of Foo or null collapses it and returns UnsetValue, so the target property
            // falls back to its default.
            var result = value?.GetType() == this.sourceType;
            this.targetObj.Visibility = result ? Visibility.Visible : Visibility.Collapsed;
            return result ? value : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
