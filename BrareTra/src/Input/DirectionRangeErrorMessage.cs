namespace BrareTra.Input
{
    /// <summary>
    /// 入力値が負数の範囲を持てるときの範囲外の場合に表示するエラーメッセージを表すクラスです。
    /// </summary>
    public class DirectionRangeErrorMessage: RangeErrorMessage
    {
        /// <summary>
        /// 負の数の最小値を取得します。
        /// </summary>
        public decimal NegativeRangeMinValue => -this.MaxValue;

        /// <summary>
        /// 負の数の最大値を取得します。
        /// </summary>
        public decimal NegativeRangeMaxValue => -this.MinValue;

        /// <summary>
        /// <see cref="DirectionRangeErrorMessage"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="minValue">入力範囲の最小値。</param>
        /// <param name="maxValue">入力範囲の最大値。</param>
        public DirectionRangeErrorMessage(decimal minValue, decimal maxValue)
            :base(minValue, maxValue)
        {
        }
    }
}
