using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Views.Common
{
    /// <summary>
    /// 一覧（選択行など）を、コピーコマンドが受け取る object[] に変換するコンバータです。
    /// As a multi-value converter the first value is the list; the others (for example the list's
    /// Count) only make the binding convert again when the list changes.
    /// </summary>
    public class ToArrayConverter : IValueConverter, IMultiValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as IEnumerable)?.Cast<object>().ToArray() ?? new object[0];
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(values[0], targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
