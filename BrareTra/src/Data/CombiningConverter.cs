using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace BrareTra.Data
{
    /// <summary>
    /// <see cref="IValueConverter"/>のチェインを行うクラスです。
    /// </summary>
    public class CombiningConverter : IValueConverter
    {
        /// <summary>
        /// 最初にコンバートを行うコンバーターを取得または設定します。
        /// </summary>
        public IValueConverter Converter1 { get; set; }

        /// <summary>
        /// 二番目にコンバートを行うコンバーターを取得または設定します。
        /// </summary>
        public IValueConverter Converter2 { get; set; }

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
            // Both converters must be set. Both receive the same targetType and parameter, so
            // Converter1's result need not be of targetType. Special values that Converter1
            // returns are passed unchanged into Converter2.
            object v = this.Converter1.Convert(value, targetType, parameter, culture);
            return this.Converter2.Convert(v, targetType, parameter, culture);
        }

        /// <summary>
        /// 値を別の型からコンバートして戻します。
        /// </summary>
        /// <param name="value">ターゲットのデータ。</param>
        /// <param name="targetType">バインディングのソースの型。</param>
        /// <param name="parameter">適用される変換ロジック。</param>
        /// <param name="culture">カルチャ情報。</param>
        /// <returns>変換された値。</returns>
        /// <exception cref="NotImplementedException">なし。</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings may use this. A binding that writes back to the source reaches
            // this throw.
            throw new NotImplementedException();
        }
    }
}
