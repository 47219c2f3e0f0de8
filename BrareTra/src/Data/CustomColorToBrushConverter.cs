/*
 * Turns a CustomColor into a SolidColorBrush by copying its alpha, red, green and blue channels
 * one to one; ChartHelper uses it to colour axis titles and series lines from a wave's LineColor.
 */
using BrareTraService.Component;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace BrareTra.Data
{
    /// <summary>
    /// <see cref="CustomColor"/>を<see cref="SolidColorBrush"/>に変換するコンバータです。
    /// </summary>
    public class CustomColorToBrushConverter : IValueConverter
    {
        /// <summary>
        /// 値をある型から別の型にコンバートします。
        /// </summary>
        /// <param name="value">ソースのデータ。<see cref="CustomColor"/>である必要があります。</param>
        /// <param name="targetType">バインディングのソースのプロパティ型。</param>
        /// <param name="parameter">使われる変換ロジック。</param>
        /// <param name="culture">カルチャ情報。</param>
        /// <returns>変換された値。</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-null value that is not a CustomColor makes this cast throw an
            // InvalidCastException.
            var color = (CustomColor)value;
            // The channels keep their order, so an opaque red with A=255, R=255, G=0, B=0 gives a
            // brush of that same colour.
            return new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        /// <summary>
        /// 値を別の型からコンバートして戻します。
        /// </summary>
        /// <exception cref="NotImplementedException">なし。</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
