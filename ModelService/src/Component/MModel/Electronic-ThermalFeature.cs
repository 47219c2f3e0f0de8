/*
 * Holds deserialized electronic thermal tables and turns a motor query into a thermal value in two
 * steps. ElectThrmFeatureInfo.GetThermalFeatures keeps the ElectThrmFeature rows whose
 * MotorSeriesNames contain the series name and whose MotorCapacityRanges accept the rated output
 * through FittingRange. It flattens their SpeedConditionElectThrmFeature entries and keeps those
 * that list the control method or list none. The caller then takes an entry and calls
 * GetElectThermalFeature with an average speed, which returns the stored constant or evaluates the
 * entry's linear formula. The query is a deferred LINQ chain, so it reads the stored sequences
 * each time its result is enumerated.
 */
using SyneRia.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>モータ電子サーマル特性一覧</summary>
    [DataContract(Namespace = "")]
    public class ElectThrmFeatureInfo : IEnumerable<ElectThrmFeature>
    {
        /// <summary>モータ電子サーマル特性一覧</summary>
        /// <param name="electThrmFeatures">モータ電子サーマル特性一覧</param>
        public ElectThrmFeatureInfo(IEnumerable<ElectThrmFeature> electThrmFeatures)
        {
            // The sequence is kept as the given reference and serialized through the private
            // ElectThrmFeatures member. GetThermalFeatures and the enumerators read it on each
            // call, so a null argument makes them throw.
            this.ElectThrmFeatures = electThrmFeatures;
        }

        /// <summary>モータ電子サーマル特性一覧</summary>
        [DataMember]
        private IEnumerable<ElectThrmFeature> ElectThrmFeatures { get; set; }

        /// <summary>Return an enumerator that iterates through the collection.</summary>
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<ElectThrmFeature> GetEnumerator() => this.ElectThrmFeatures.GetEnumerator();

        /// <summary>Returns an enumerator that iterates through a collection.</summary>
        /// <returns>An System.Collections.IEnumerator object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>モータシリーズ、モータ定格出力及び制御方式で絞り込んだ電子サーマル特性リストを返します。</summary>
        /// <param name="motorSeriesName">検索情報モータシリーズ名称を指定します。</param>
        /// <param name="motorRatedOutput">検索情報モータ定格出力を指定します。</param>
        /// <param name="controlMethod">検索情報制御方式を指定します。</param>
        public IEnumerable<SpeedConditionElectThrmFeature> GetThermalFeatures(string motorSeriesName, decimal motorRatedOutput, ControlMethod controlMethod)
            => this.ElectThrmFeatures.Where(x => x.MotorSeriesNames.Contains(motorSeriesName)
                                            && x.MotorCapacityRanges.FittingRange(motorRatedOutput))
                                     .SelectMany(x => x.SpeedConditionElectThrmFeatures)
                                     .Where(x => x.ControlMethods.Contains(controlMethod) || !x.ControlMethods.Any());

        /// <summary>データメンバーの直列化完了後に呼ばれるメソッド</summary>
        /// <param name="context">直列化のコンテキスト</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }
    }

    /// <summary>モータ電子サーマル特性</summary>
    [DataContract(Namespace = "")]
    public class ElectThrmFeature
    {
        /// <summary>モータ電子サーマル特性</summary>
        /// <param name="motorSeriesNames">検索値モータシリーズ列挙可能を指定します。</param>
        /// <param name="motorCapacityRanges">検索値モータ定格出力を指定します。</param>
        /// <param name="speedConditionElectThrmFeatures">速度条件モータ電子サーマル特性クラスを指定します。</param>
        public ElectThrmFeature(IEnumerable<string> motorSeriesNames,
                                RangeConditionList motorCapacityRanges,
                                IEnumerable<SpeedConditionElectThrmFeature> speedConditionElectThrmFeatures)
        {
            // Stored as given. GetThermalFeatures checks the queried series name against
            // MotorSeriesNames with Contains and tests the rated output against
            // MotorCapacityRanges with FittingRange.
            this.MotorSeriesNames = motorSeriesNames;
            this.MotorCapacityRanges = motorCapacityRanges;
            // These entries are flattened into the query result. Any of them can be returned,
            // subject to the control-method filter, for every series and output this row accepts.
            this.SpeedConditionElectThrmFeatures = speedConditionElectThrmFeatures;
        }

        /// <summary>モータシリーズ列挙型名</summary>
        [DataMember(Order = 1)]
        public IEnumerable<string> MotorSeriesNames { get; private set; }

        /// <summary>モータ定格出力の値域範囲</summary>
        [DataMember(Order = 2)]
        public RangeConditionList MotorCapacityRanges { get; private set; }

        /// <summary>速度条件モータ電子サーマル特性クラス一覧</summary>
        [DataMember(Order = 3)]
        public IEnumerable<SpeedConditionElectThrmFeature> SpeedConditionElectThrmFeatures { get; private set; }

        /// <summary>データメンバーの直列化完了後に呼ばれるメソッド</summary>
        /// <param name="context">直列化のコンテキスト</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            var controlMethods = this.SpeedConditionElectThrmFeatures.SelectMany(etf => etf.ControlMethods).Distinct();
            if (controlMethods.Any())
            {
                foreach (var controlMethod in controlMethods)
                {
                    var toleranceSpeedConditionElect = this.SpeedConditionElectThrmFeatures.Where(etf => !etf.ControlMethods.Any() || etf.ControlMethods.Contains(controlMethod));
                }
            }
            else
            {
            }
        }
    }

    /// <summary>モータ電子サーマル特性クラス</summary>
    [DataContract(Namespace = "")]
    public class SpeedConditionElectThrmFeature
    {
        /// <summary>モータ電子サーマル特性クラス</summary>
        /// <param name="frequencyRanges">検索値周波数の値域範囲</param>
        /// <param name="speedRanges">検索値速度の値域範囲</param>
        /// <param name="controls">検索値制御方式</param>
        /// <param name="feature">定数の場合の特性値を指定します。</param>
        /// <param name="conversionFormula">速度に応じた変換置き換え式を指定します。</param>
        public SpeedConditionElectThrmFeature(RangeConditionList frequencyRanges,
                                              RangeConditionList speedRanges,
                                              IEnumerable<ControlMethod> controls,
                                              decimal feature,
                                              string conversionFormula)
        {
            this.FrequencyRanges = frequencyRanges;
            this.SpeedRanges = speedRanges;
            // An empty ControlMethods sequence makes this entry pass the GetThermalFeatures filter
            // for every control method.
            this.ControlMethods = controls;
            // Feature and ConversionFormula are alternatives. When ConversionFormula is null or
            // empty, GetElectThermalFeature returns Feature; otherwise Feature is not read there.
            this.Feature = feature;
            this.ConversionFormula = conversionFormula;
        }

        /// <summary>運転周波数範囲</summary>
        [DataMember(Order = 1)]
        public RangeConditionList FrequencyRanges { get; private set; }

        /// <summary>運転速度幅</summary>
        [DataMember(Order = 2)]
        public RangeConditionList SpeedRanges { get; private set; }

        /// <summary>制御方式情報</summary>
        [DataMember(Order = 3)]
        public IEnumerable<ControlMethod> ControlMethods { get; private set; }

        /// <summary>特性</summary>
        [DataMember(Order = 4)]
        public decimal Feature { get; private set; }

        /// <summary>変換式</summary>
        [DataMember(Order = 5)]
        public string ConversionFormula { get; private set; }

        /// <summary>データメンバーの直列化完了後に呼ばれるメソッド</summary>
        /// <param name="context">直列化のコンテキスト</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }

        /// <summary>平均速度に応じた電子サーマル特性を取得します。</summary>
        /// <param name="aveSpeed">平均速度</param>
        public decimal GetElectThermalFeature(decimal aveSpeed)
        {
            // A null or empty formula selects the constant. Any other text, including whitespace
            // only, is handed to the formula parser.
            if (string.IsNullOrEmpty(this.ConversionFormula))
            {
                return this.Feature;
            }
            else
            {
                // aveSpeed is used only on this branch; the constant path ignores it.
                return getCalcFeatureFormula(this.ConversionFormula, aveSpeed);
            }
        }

        /// <summary>速度に応じた特性の値を変換式から計算します。</summary>
        /// <param name="formula">変換式</param>
        /// <param name="speed">速度</param>
        private static decimal getCalcFeatureFormula(string formula, decimal speed)
        {
            // The formula is two comma-separated numbers, a and b. Fewer than two parts makes
            // args[1] throw IndexOutOfRangeException, and any parts after the second are ignored.
            var args = formula.Split(',');
            var num1 = args[0].ParseToInvariantDecimal(NumberStyles.Number);
            var num2 = args[1].ParseToInvariantDecimal(NumberStyles.Number);
            // Computes a × 0.0001 × speed + b. For "50,80" and speed 1800: 50 × 0.0001 = 0.005,
            // which times 1800 is 9, and adding 80 gives 89.
            return num1 * SyneRia.Math.MathEx.Pow(10M, -4) * speed + num2;
        }
    }

}
