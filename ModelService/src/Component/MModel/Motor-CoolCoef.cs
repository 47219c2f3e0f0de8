/*
 * Holds deserialized motor cooling coefficient tables keyed by an integer id and computes a
 * coefficient from speed. MotorCoolCoefInfo.GetSpeedConditionCoolCoefList gathers the
 * SpeedConditionCoolCoef entries of every MotorCoolCoef whose CoolCoefId equals the requested id.
 * A repeated id merges the entries of all its rows, and an unknown id yields an empty sequence.
 * GetCoolCoef on a chosen entry returns the stored constant or evaluates the entry's power
 * formula, whose result is never below 0.4.
 */
using SyneRia;
using SyneRia.Extensions;
using SyneRia.Math;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>モータ冷却係数一覧表</summary>
    [DataContract(Namespace = "")]
    public class MotorCoolCoefInfo : IEnumerable<MotorCoolCoef>
    {
        /// <summary>モータ冷却係数一覧表</summary>
        /// <param name="motorCoolCoefs">モータ冷却係数一覧表</param>
        public MotorCoolCoefInfo(IEnumerable<MotorCoolCoef> motorCoolCoefs)
        {
            // Stored as the given reference and serialized through the private MotorCoolCoefs
            // member. The lookup is deferred, so it reads this sequence whenever its result is
            // enumerated.
            this.MotorCoolCoefs = motorCoolCoefs;
        }

        /// <summary>モータ冷却係数一覧表</summary>
        [DataMember]
        private IEnumerable<MotorCoolCoef> MotorCoolCoefs { get; set; }

        /// <summary>Return an enumerator that iterates through the collection.</summary>
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<MotorCoolCoef> GetEnumerator() => this.MotorCoolCoefs.GetEnumerator();

        /// <summary>Returns an enumerator that iterates through a collection.</summary>
        /// <returns>An System.Collections.IEnumerator object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>モータ冷却係数一覧リストを取得します。</summary>
        /// <param name="coolId">検索値モータ冷却係数IDを指定します。</param>
        public IEnumerable<SpeedConditionCoolCoef> GetSpeedConditionCoolCoefList(int coolId)
            => this.MotorCoolCoefs.Where(x => x.CoolCoefId == coolId).SelectMany(x => x.SpeedConditionCoolCoefs);
    }

    /// <summary>モータ冷却係数一覧</summary>
    [DataContract(Namespace = "")]
    public class MotorCoolCoef
    {
        /// <summary>モータ冷却係数</summary>
        /// <param name="coolCoefId">モータ冷却係数IDを指定します。</param>
        /// <param name="speedConditionCoolCoefs">速度条件冷却係数情報を指定します。</param>
        public MotorCoolCoef(int coolCoefId, IEnumerable<SpeedConditionCoolCoef> speedConditionCoolCoefs)
        {
            // CoolCoefId is the only key the id lookup compares. Ids need not be unique, since
            // every matching row contributes its entries.
            this.CoolCoefId = coolCoefId;
            this.SpeedConditionCoolCoefs = speedConditionCoolCoefs;
        }

        /// <summary>冷却係数ID</summary>
        [DataMember(Order = 1)]
        public int CoolCoefId { get; private set; }

        /// <summary>速度条件冷却係数情報</summary>
        [DataMember(Order = 2)]
        public IEnumerable<SpeedConditionCoolCoef> SpeedConditionCoolCoefs { get; private set; }

        /// <summary>データメンバーの直列化完了後に呼ばれるメソッド</summary>
        /// <param name="context">直列化のコンテキスト</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }
    }

    /// <summary>モータ冷却係数</summary>
    [DataContract(Namespace = "")]
    public class SpeedConditionCoolCoef
    {
        /// <summary>モータ冷却係数コンストラクタです。</summary>
        /// <param name="frequencyRanges">検索条件値の周波数値域範囲</param>
        /// <param name="speedRanges">検索条件値の速度値域範囲</param>
        /// <param name="coolCoef">定数の場合のモータ冷却係数の値</param>
        /// <param name="conversionFormula">速度に応じて変換式から算出する場合の変換式</param>
        public SpeedConditionCoolCoef(RangeConditionList frequencyRanges, RangeConditionList speedRanges, decimal coolCoef, string conversionFormula)
        {
            this.FrequencyRanges = frequencyRanges;
            this.SpeedRanges = speedRanges;
            // CoolCoef is private, so it is reachable only through GetCoolCoef, which returns it
            // when ConversionFormula is null or empty.
            this.CoolCoef = coolCoef;
            this.ConversionFormula = conversionFormula;
        }

        /// <summary>運転周波数範囲</summary>
        [DataMember(Order = 1)]
        public RangeConditionList FrequencyRanges { get; private set; }

        /// <summary>運転速度幅</summary>
        [DataMember(Order = 2)]
        public RangeConditionList SpeedRanges { get; private set; }

        /// <summary>定数の場合のモータ冷却係数</summary>
        [DataMember(Order = 3)]
        private decimal CoolCoef { set; get; }

        /// <summary>速度に応じて算出する場合の冷却係数の式</summary>
        [DataMember(Order = 4)]
        public string ConversionFormula { get; private set; }

        /// <summary>データメンバーの直列化完了後に呼ばれるメソッド</summary>
        /// <param name="context">直列化のコンテキスト</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }

        /// <summary>速度に応じたモータ冷却係数を取得します。</summary>
        /// <param name="speed">速度</param>
        /// <param name="coolId">モータ冷却係数を取得するためのモータ冷却係数IDを指定します。</param>
        public decimal GetCoolCoef(decimal speed, int coolId)
        {
            // A null or empty formula selects the constant and ignores speed. Any other text, even
            // whitespace, goes to the parser.
            if (string.IsNullOrEmpty(this.ConversionFormula))
            {
                return this.CoolCoef;
            }
            else
            {
                return getCalcCoolFormula(this.ConversionFormula, speed);
            }
        }

        /// <summary>
        /// Parses "num,pow" and returns the larger of 0.4 and (speed / num) raised to pow. Fewer
        /// than two comma-separated parts makes args[1] throw IndexOutOfRangeException, and a num
        /// of zero makes the decimal division throw DivideByZeroException.
        /// </summary>
        private static decimal getCalcCoolFormula(string formula, decimal speed)
        {
            var args = formula.Split(',');
            var num = args[0].ParseToInvariantDecimal(NumberStyles.Number);
            var pow = args[1].ParseToInvariantDecimal(NumberStyles.Number);
            // With "1800,2", speed 1800 gives 1 ^ 2 = 1. Speed 900 gives 0.5 ^ 2 = 0.25, which the
            // 0.4 floor raises to 0.4, so all low speeds share one value.
            return Math.Max(0.4M, MathEx.Pow(speed / num, pow));
        }
    }
}
