/*
 * Binds an element property to a translated format string whose placeholders are filled with
 * translated keys. The path argument is used as the translation key of the format. For example, if
 * path "Fmt" translates to "{0}: {1}" and the keys are "A" and "B", the placeholders receive
 * Translate("A", false) and Translate("B", false).
 */
namespace BrareTra.Localization
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    public static class TranslateHelper
    {
        public static BindingExpressionBase SetTranslateBinding(
            this FrameworkElement self, DependencyProperty dp, string path, params string[] keys)
            => self.SetBinding(dp, CreateBinding(path, keys));

        public static BindingExpressionBase SetTranslateBinding(
            this FrameworkContentElement self, DependencyProperty dp, string path, params string[] keys)
            => self.SetBinding(dp, CreateBinding(path, keys));

        private static Binding CreateBinding(string path, params string[] keys)
        {
            var binding = TranslateExtension.CreateTranslateKeyBinding(path);
            binding.Converter = new TranslateArgumentsConverter();
            binding.ConverterParameter = keys;
            return binding;
        }
    }

    internal class TranslateArgumentsConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var format = (string)value;
            // Arguments are translated on every conversion, so they follow language switches
            // together with the format; keys always use the full caption.
            var args = ((string[])parameter).Select(a => TranslateExtension.Translate(a, false)).ToArray();
            return string.Format(format, args);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
