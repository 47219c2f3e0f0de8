using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    #region IO全シミュレーションモデル

    #region 扇風機0.4kW系モータ及び小型高性能モータ 熱定数　（IO全）

    /// <summary>全シミュレーションモデル用 モータ熱定数（扇風機0.4kW系モータ及び小型高性能モータ）</summary>
    [DataContract(Namespace = "")]
    public class MotorHotCoefInfo : IEnumerable<MotorHotCoef>
    {
        /// <summary>全シミュレーションモデル用 モータ熱定数（扇風機0.4kW系モータ及び小型高性能モータ）</summary>
        /// <param name="motorHotCoefs">モータ熱定数</param>
        public MotorHotCoefInfo(IEnumerable<MotorHotCoef> motorHotCoefs)
        {
            this.MotorHotCoefs = motorHotCoefs;
        }

        /// <summary>モータ熱定数一覧表</summary>
        [DataMember]
        private IEnumerable<MotorHotCoef> MotorHotCoefs { get; set; }

        /// <summary>Return an enumerator that iterates through the collection.</summary>
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<MotorHotCoef> GetEnumerator() => this.MotorHotCoefs.GetEnumerator();

        /// <summary>Returns an enumerator that iterates through a collection.</summary>
        /// <returns>An System.Collections.IEnumerator object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>モータ熱定数係数を取得します。</summary>
        /// <param name="motorSeries">モータ熱定数情報に利用するモータシリーズの名称を指定します。</param>
        /// <param name="motorCapa">モータ熱定数情報からモータ出力で絞り込むためのモータ容量を指定します。</param>
        /// <param name="running">ベクトル制御の場合は運転速度を、V/f制御の場合は出力周波数を指定します。</param>
        /// <param name="pole">極数を指定します。</param>
        public decimal GetHotCoef(string motorSeries, decimal motorCapa, decimal running, int pole)
        {
            // The series must appear in MotorSeriesNames and the capacity must fit
            // MotorCapacityRanges; the query is lazy and is re-run by each Count and Single below.
            var candidates = this.MotorHotCoefs.Where(x => x.MotorSeriesNames.Contains(motorSeries) && x.MotorCapacityRanges.FittingRange(motorCapa));
            // With exactly one candidate, its coefficient is used without checking frequency or
            // speed, so such rows may leave both ranges null.
            if (candidates.Count() == 1)
            {
                return candidates.Single().HotCoef;
            }
            else if (ApplicationInfo.MotorSeriesInfo.GetMotorRatedType(motorSeries) == MotorRatedType.Hz)
            {
                // Single throws when no candidate's frequency range fits, or when more than one
                // does; if no candidate matches at all this branch or the next one throws.
                return candidates.Single(x => x.FrequencyRange.FittingRange(running)).HotCoef;
            }
            else
            {
                // Converts frequency to synchronous speed, 120 × f / poles: 50 Hz on a 4-pole
                // motor gives 50 × 120 / 4 = 1500. A pole value of zero throws
                // DivideByZeroException.
                return candidates.Single(x => x.SpeedRange.FittingRange(running * 120M / pole)).HotCoef;
            }
        }

        /// <summary>データメンバーの直列化完了後に呼ばれるメソッド</summary>
        /// <param name="context">直列化のコンテキスト</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // Rows are grouped by their series list joined with commas, so the same series in a
            // different order forms a separate group.
            var motorGroups = this.MotorHotCoefs.GroupBy(mh => string.Join(",", mh.MotorSeriesNames));
            foreach (var motorGroup in motorGroups)
            {
                // Seeds the map with the first row of the group, keyed by its capacity range list.
                var dict = new Dictionary<RangeConditionList, List<MotorHotCoef>>()
                {
                    { motorGroup.First().MotorCapacityRanges, new List<MotorHotCoef>() { motorGroup.First() } }
                };

                foreach (var item in motorGroup.Skip(1))
                {
                    // A row joins an existing key when every range of that key (same value
                    // and condition) is also in the row.
                    if (dict.Keys.Any(v => v.All(k => item.MotorCapacityRanges.Any(l => l.Value == k.Value && l.Condition == k.Condition))))
                    {
                        // The key chosen must have every one of its ranges in the row, the same
                        // test as above, so at least one key meets it.
                        var result = dict.Where(w => w.Key.All(k => item.MotorCapacityRanges.Any(l => l.Value == k.Value && l.Condition == k.Condition))).Select(b => b.Key).First();
                        dict[result].Add(item);
                    }
                    else
                    {
                        dict.Add(item.MotorCapacityRanges, new List<MotorHotCoef>() { item });
                    }
                }
                foreach (var d in dict)
                {
                    // Frequency keys are built only when every row in the capacity bucket has a
                    // frequency range.
                    if (d.Value.All(a => a.FrequencyRange != null))
                    {
                        var key = d.Value.Select(z => new RangeConditionList(new List<RangeCondition>() { z.FrequencyRange }));
                    }
                    // Speed keys follow the same all-rows rule with SpeedRange.
                    if (d.Value.All(a => a.SpeedRange != null))
                    {
                        var key = d.Value.Select(z => new RangeConditionList(new List<RangeCondition>() { z.SpeedRange }));
                    }
                }
            }
        }
    }

    /// <summary>全シミュレーションモデル用 モータ熱定数（扇風機0.4kW系モータ及び小型高性能モータ）</summary>
    [DataContract(Namespace = "")]
    public class MotorHotCoef
    {
        /// <summary>全シミュレーションモデル用 モータ熱定数（扇風機0.4kW系モータ及び小型高性能モータ）</summary>
        /// <param name="motorSeriesNames">モータシリーズ列挙可能名称を指定します。</param>
        /// <param name="motorCapacityRanges">検索条件値のモータ定格出力範囲を指定します。</param>
        /// <param name="frequencyRange">検索条件値の運転周波数値域を指定します。</param>
        /// <param name="speedRange">検索条件値の運転速度値域を指定します。</param>
        /// <param name="hotCoef">検索値モータ熱定数を指定します。</param>
        public MotorHotCoef(IEnumerable<string> motorSeriesNames, RangeConditionList motorCapacityRanges, RangeCondition frequencyRange, RangeCondition speedRange, decimal hotCoef)
        {
            this.MotorSeriesNames = motorSeriesNames;
            this.MotorCapacityRanges = motorCapacityRanges;
            this.FrequencyRange = frequencyRange;
            this.SpeedRange = speedRange;
            this.HotCoef = hotCoef;
        }

        /// <summary>モータシリーズ列挙型名</summary>
        [DataMember(Order = 1)]
        public IEnumerable<string> MotorSeriesNames { get; private set; }

        /// <summary>モータ定格出力の値域範囲</summary>
        [DataMember(Order = 2)]
        public RangeConditionList MotorCapacityRanges { get; private set; }

        /// <summary>運転周波数の値域範囲</summary>
        [DataMember(Order = 3)]
        public RangeCondition FrequencyRange { get; private set; }

        /// <summary>運転速度の値域範囲</summary>
        [DataMember(Order = 4)]
        public RangeCondition SpeedRange { get; private set; }

        /// <summary>モータ熱定数(%)</summary>
        [DataMember(Order = 5)]
        public decimal HotCoef { get; private set; }

        /// <summary>データメンバーの直列化完了後に呼ばれるメソッド</summary>
        /// <param name="context">直列化のコンテキスト</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }
    }
    #endregion
    #endregion

}
