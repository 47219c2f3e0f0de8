using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Views.Print
{
    /// <summary>
    /// TreeView用Depth→Thickness への変換クラス
    /// </summary>
    public class DepthToThicknessConverter : IValueConverter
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
            // Assumes value is an int depth and parameter is an integer string; anything else
            // throws.
            var intValue = (int)value;
            int y = int.Parse(parameter.ToString());
            // Each depth level indents by 10 units, and the parameter becomes the top margin. For
            // example, depth 2 with "4" gives (20,4,0,0).
            var thickness = new Thickness(10 * intValue, y, 0, 0);
            return thickness;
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
            // The converter works in one direction only; two-way bindings must not use it.
            throw new NotImplementedException();
        }
    }
}
