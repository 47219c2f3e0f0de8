/*
 * Pairs a calculated value with its judged result and with the maximum used for bar graphs, and
 * turns such pairs into DataBarInfo for display. CalcValueWithResult is a read-only struct that
 * forwards its history members to the wrapped CalcValue, so it can stand in wherever that value is
 * shown. CalcValueWithResultHelper creates these pairs, either from a given result or by judging
 * the value against a ThresholdSetting. It also reads the result back from interfaces and Options,
 * and builds bar data, returning null when the value is absent or a predicate is false.
 */
using ModelService.Component.MModel;
using ModelService.Component.Result;
using SyneRia;
using SyneRia.Core;
using Calculation.History;
using Calculation;

namespace ModelService.Calculation
{
    /// <summary>
    /// 「値」と「要件を満たしているか」をあわせて保持するオブジェクトを扱うメソッドを定義します。
    /// </summary>
    public struct CalcValueWithResult<V,VA> : IHistoricalValue
        where VA : IValueAdapter<V>, new()
    {
        /// <summary>
        /// The wrapped value is set only in the constructor, so changing the result needs a new
        /// instance, which is what ChangeResult builds.
        /// </summary>
        private readonly CalcValue<V,VA> _value;

        /// <summary>
        /// 判定結果です。
        /// </summary>
        public Component.Result.Result Result { get; }
        /// <summary>
        /// バーグラフ作成の際に参照する基準値です。
        /// </summary>
        public decimal MaxValue { get; }

        #region IHistoricalElement
        /// <summary>
        /// Display and history members read straight through to the wrapped value, so the symbol,
        /// unit and expressions stay identical to those of the original calculation.
        /// </summary>
        public MString Symbol => this._value.Symbol;
        public string Caption => this._value.Caption;
        public string Unit => this._value.Unit;
        public MString Expression => this._value.Expression;
        public MString AssignedExpression => this._value.AssignedExpression;
        #endregion

        #region IHistoricalValue
        public string ValueForDisplay => this._value.ValueForDisplay;
        /// <summary>
        /// The numeric value is the wrapped one, and the judgment lives only in Result and
        /// MaxValue.
        /// </summary>
        public decimal ToDecimal() => this._value.ToDecimal();
        #endregion

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="original"></param>
        /// <param name="result"></param>
        /// <param name="maxValue"></param>
        public CalcValueWithResult(CalcValue<V,VA> original, Component.Result.Result result, decimal maxValue)
        {
            this._value = original;
            // MaxValue is the scale the bar is drawn against, and it is passed to DataBarInfo
            // together with ToDecimal and Result.
            this.MaxValue = maxValue;
            this.Result = result;
        }

        /// <summary>
        /// resultだけがおかしい時に使用します。
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public CalcValueWithResult<V, VA> ChangeResult(Component.Result.Result result)
            => new CalcValueWithResult<V, VA>(this._value, result, this.MaxValue);
    }
    /// <summary>
    /// GetResult on IHistoricalValue unboxes only an exact CalcValueWithResult&lt;V, VA&gt;, so a
    /// different type, different type arguments or null gives Result.None, as does an empty Option.
    /// AddResult uses 100 as the default bar maximum. Its threshold form passes the value's decimal
    /// and thresholdValue, which also defaults to 100, to ThresholdSetting.Judge. The Option
    /// overload of CreateDataBarInfo returns null for None.
    /// </summary>
    public static class CalcValueWithResultHelper
    {
        /// <summary>
        /// 伝播しないインターフェース経由で渡された時にメソッド化します。
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Component.Result.Result GetResult<V, VA>(this IHistoricalValue element) where VA : IValueAdapter<V>, new()
            => (element as CalcValueWithResult<V, VA>?)?.Result ?? Component.Result.Result.None;

        /// <summary>
        /// Option経由で渡された時にメソッド化します。
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <typeparam name="VA"></typeparam>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Component.Result.Result GetResult<V, VA>(this Option<CalcValueWithResult<V, VA>> element) where VA : IValueAdapter<V>, new()
            => element.Match(
                () => Component.Result.Result.None,
                e => CalcValueWithResultHelper.GetResult<V, VA>(e));

        /// <summary>
        /// CalcValueWithResultを作成します。
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <typeparam name="VA"></typeparam>
        /// <param name="value"></param>
        /// <param name="result"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        internal static CalcValueWithResult<V, VA> AddResult<V, VA>(this CalcValue<V,VA> value, Component.Result.Result result, decimal maxValue = 100)
            where VA : IValueAdapter<V>, new()
            => new CalcValueWithResult<V, VA>(value, result, maxValue);

        /// <summary>
        /// CalcValueWithResultを作成します。
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <typeparam name="VA"></typeparam>
        /// <param name="value"></param>
        /// <param name="threshold"></param>
        /// <param name="maxValue"></param>
        /// <param name="thresholdValue"></param>
        /// <returns></returns>
        internal static CalcValueWithResult<V, VA> AddResult<V,VA>(this CalcValue<V,VA> value, ThresholdSetting threshold, decimal maxValue = 100, decimal thresholdValue = 100)
            where VA : IValueAdapter<V>, new()
            => new CalcValueWithResult<V, VA>(value, threshold.Judge(value.ToDecimal(), thresholdValue), maxValue);

        /// <summary>
        /// DataBarInfoオブジェクトを作ります。
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <param name="value"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        internal static DataBarInfo CreateDataBarInfo<V,VA>(this CalcValueWithResult<V,VA> value, string errorReason = "", params string[] option)
            where VA : IValueAdapter<V>, new()
            => new DataBarInfo(value.ToDecimal(), value.MaxValue, value.Result, errorReason, option);

        /// <summary>
        /// DataBarInfoオブジェクトを作ります。
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <param name="value"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        internal static DataBarInfo CreateDataBarInfo<V, VA>(this Option<CalcValueWithResult<V, VA>> value, string errorReason = "", params string[] option)
            where VA : IValueAdapter<V>, new()
            => value.Match(
                ()=>null as DataBarInfo,
                v => CreateDataBarInfo(v, errorReason, option)
                );

        /// <summary>
        /// DataBarInfoオブジェクトを作ります。　デフォルト値の変更がある場合 or bool条件で判定する場合に使用。
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <param name="value"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        internal static DataBarInfo CreateDataBarInfoOrNull<V, VA>(bool predicate, CalcValueWithResult<V, VA> value, string errorReason = "", params string[] option)
            where VA : IValueAdapter<V>, new()
        {
            // A false predicate returns null instead of a bar, which lets callers omit the bar
            // under a condition without checking first.
            if (predicate)
            {
                return CreateDataBarInfo( value, errorReason, option);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// DataBarInfoオブジェクトを作ります。　デフォルト値の変更がある場合 or bool条件で判定する場合に使用。
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <param name="value"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        internal static DataBarInfo CreateDataBarInfoOrNull<V, VA>(bool predicate, Option<CalcValueWithResult<V, VA>> value, string errorReason = "", params string[] option)
            where VA : IValueAdapter<V>, new()
        {
            // Null comes back both from a false predicate and from an empty Option, so the return
            // value alone cannot tell the two cases apart.
            if (predicate)
            {
                return CreateDataBarInfo(value, errorReason, option);
            }
            else
            {
                return null;
            }
        }
    }
}
