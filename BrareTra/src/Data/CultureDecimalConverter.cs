/*
 * Converts decimal text between the form held by the source and a display form in
 * CurrentUICulture, not the binding's culture argument. Convert reads with
 * TryParseToInvariantDecimal and writes with CurrentUICulture. ConvertBack mirrors this, reading
 * with TryParseToDecimal and writing with ToInvariantString. Text that fails to parse passes
 * through unchanged in both directions.
 */
using SyneRia.Extensions;
using System;
using System.Globalization;
using System.Windows.Data;

namespace BrareTra.Data
{
    /// <summary>
    /// カルチャに対応する数値コンバータを表すクラスです。
    /// </summary>
    public class CultureDecimalConverter : IValueConverter
    {
        /// <summary>
        /// 値をある型から別の型にコンバートします。
        /// </summary>
        /// <param name="value">ソースのデータ。</param>
        /// <param name="targetType">バインディングのソースのプロパティ型。</param>
        /// <param name="parameter">使われる変換ロジック。</param>
        /// <param name="culture">カルチャ情報。</param>
        /// <returns>変換された値。</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = (string)value;
            // Only a boxed bool true turns on exponent notation; a string such as "True" given in
            // plain XAML is not a bool and leaves plain Number style.
            var style = parameter as bool? == true ?
                NumberStyles.Number | NumberStyles.AllowExponent :
                NumberStyles.Number;

            if (text.TryParseToInvariantDecimal(out var dec, style))
            {
                // For example, with a de-DE UI culture the source text 1234.5 becomes the decimal
                // 1234.5 and is shown as 1234,5.
                return dec.ToString(CultureInfo.CurrentUICulture);
            }
            else
            {
                // Unparsable text, such as 1E3 without the exponent flag, is shown exactly as
                // typed.
                return text;
            }
        }

        /// <summary>
        /// 値を別の型からコンバートして戻します。
        /// </summary>
        /// <param name="value">ターゲットのデータ。</param>
        /// <param name="targetType">バインディングのソースの型。</param>
        /// <param name="parameter">適用される変換ロジック。</param>
        /// <param name="culture">カルチャ情報。</param>
        /// <returns>変換された値。</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = (string)value;
            var style = parameter as bool? == true ?
                NumberStyles.Number | NumberStyles.AllowExponent :
                NumberStyles.Number;

            if (text.TryParseToDecimal(out var dec, style))
            {
                return dec.ToInvariantString();
            }
            else
            {
                return text;
            }
        }
    }
}
