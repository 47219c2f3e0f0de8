/*
 * Holds an input range and a translation key built once from it at construction; neither the
 * bounds nor the key can change afterwards.
 */
namespace BrareTra.Input
{
    using BrareTraService.Localization;

    /// <summary>
    /// 入力値が範囲外の場合に表示するエラーメッセージを表すクラスです。
    /// </summary>
    public class RangeErrorMessage : IErrorMessage
    {
        /// <summary>
        /// 入力範囲の最小値を取得します。
        /// </summary>
        public decimal MinValue { get; }

        /// <summary>
        /// 入力値の最大値を取得します。
        /// </summary>
        public decimal MaxValue { get; }

        /// <summary>
        /// 翻訳キーを取得します。
        /// </summary>
        public string MessageKey { get; }

        /// <summary>
        /// <see cref="RangeErrorMessage"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="minValue">入力範囲の最小値。</param>
        /// <param name="maxValue">入力範囲の最大値。</param>
        public RangeErrorMessage(decimal minValue, decimal maxValue)
        {
            // Both bounds must be set before the key is built below, which reads them back.
            this.MinValue = minValue;
            this.MaxValue = maxValue;
            // The bounds are formatted with decimal.ToString() in the current culture and passed
            // in order min, max; a range of 0 to 100 passes "0" and "100".
            this.MessageKey = TranslateKeyFormter.ConvertArgumentFormat(TranslateKeyFormter.ToTransOption("MSG_RangeError"), new[] { this.MinValue.ToString(), this.MaxValue.ToString() });
        }
    }
}
