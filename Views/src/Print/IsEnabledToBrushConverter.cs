using System;
using System.Windows;
using System.Windows.Data;
using System.Diagnostics.Contracts;
using System.Globalization;

namespace Views.Print
{
    /// <summary>
    /// IsEnabled プロパティから Back属性 への変換クラス
    /// </summary>
    public class IsEnabledToBrushConverter : IValueConverter
    {
        /// <summary>
        /// 変換処理メソッド
        /// </summary>
        /// <param name="value">変換元の値</param>
        /// <param name="targetType">変換先の値の型</param>
        /// <param name="parameter">変換パラメータ</param>
        /// <param name="culture">カルチャー情報</param>
        /// <returns>変換先の値</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // valueは IsEnabled プロパティの値
            var isEnabled = (bool)value;

            // Both keys must exist in the application resources, since FindResource throws when a
            // key is missing.
            object brush;

            if (isEnabled)
            {
                // IsEnabled == true の場合は TextBox のデフォルトの Background
                brush = Application.Current.FindResource("TextBox.Background");
            }
            else
            {
                // IsEnabled == false の場合は TextBox が IsEnabled == false の場合の Background
                brush = Application.Current.FindResource("TextBox.Disabled.Background");
            }

            return brush;
        }
        
        /// <summary>
        /// 逆変換処理メソッド(未サポート)
        /// </summary>
        /// <param name="value">変換元の値</param>
        /// <param name="targetType">変換先の値の型</param>
        /// <param name="parameter">変換パラメータ</param>
        /// <param name="culture">カルチャー情報</param>
        /// <returns>変換先の値</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter works in one direction only.
            throw new NotImplementedException();
        }
    }
}
