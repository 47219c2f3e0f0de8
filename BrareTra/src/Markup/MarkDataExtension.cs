/*
 * Returns the Data geometry of a Path resource looked up from the target element. The resource key
 * is fixed in the constructor, or taken from a binding when Path is set; the extension is then its
 * own converter and turns each bound value into a geometry. Inside templates it returns itself, so
 * evaluation waits for a real target.
 */
namespace BrareTra.Markup
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Shapes;

    [MarkupExtensionReturnType(typeof(Geometry))]
    public class MarkDataExtension : MarkupExtension, IValueConverter
    {
        private FrameworkElement targetFrameworkElement;
        private string key;
        private Binding binding;

        public MarkDataExtension(string key)
        {
            this.key = key;
        }

        public MarkDataExtension()
        {
        }

        public string Path
        {
            set
            {
                // Converter and parameter are both this instance, so Convert calls Find on the
                // extension that created the binding.
                this.binding = new Binding(value)
                {
                    Converter = this,
                    ConverterParameter = this,
                };
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var target = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            if (target.TargetObject.GetType().FullName == "System.Windows.SharedDp")
            {
                return this;
            }

            // Targets that are not FrameworkElements look up resources from the main window.
            this.targetFrameworkElement = target.TargetObject as FrameworkElement ?? Application.Current.MainWindow;
            return this.binding == null ? this.Find(this.key) : this.binding.ProvideValue(serviceProvider);
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var self = parameter as MarkDataExtension;
            return self.Find(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private Geometry Find(object k)
        {
            // Keys are cast to string; a null or empty key, a missing resource, or a resource that
            // is not a Path all give null.
            if (!string.IsNullOrEmpty((string)k))
            {
                if (this.targetFrameworkElement.TryFindResource(k) is Path findData)
                {
                    return findData.Data;
                }
            }

            return null;
        }
    }
}
