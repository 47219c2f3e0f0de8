/*
 * Maps a motor series, control method and rated output to a cooling coefficient id through a
 * three-level deserialized table. GetCoolCoefId keeps the MotorCoolCoefId rows whose
 * MotorSeriesNames contain the series name and flattens their ControlConditionCoolCoef entries. It
 * keeps the entries that list the control method, flattens their CapacityConditionCoolCoef
 * entries, and requires exactly one whose CapacityRanges accept the output. The resulting id is
 * the key that MotorCoolCoefInfo.GetSpeedConditionCoolCoefList matches on. Single throws
 * InvalidOperationException when no entry fits or more than one does, so the table must give each
 * series, method and output a single answer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>モータ冷却係数IDクラス一覧表</summary>
    [DataContract(Namespace = "")]
    public class MotorCoolCoefIdInfo : IEnumerable<MotorCoolCoefId>
    {
        /// <summary>モータ冷却係数IDクラス一覧表</summary>
        /// <param name="motorCoolCoefIds">モータ冷却係数IDクラス一覧表</param>
        public MotorCoolCoefIdInfo(IEnumerable<MotorCoolCoefId> motorCoolCoefIds)
        {
            // Stored as the given reference and serialized through the private MotorCoolCoefIds
            // member. GetCoolCoefId enumerates it on every call.
            this.MotorCoolCoefIds = motorCoolCoefIds;
        }

        /// <summary>モータ冷却係数IDクラス一覧表</summary>
        [DataMember]
        private IEnumerable<MotorCoolCoefId> MotorCoolCoefIds { get; set; }

        /// <summary>Return an enumerator that iterates through the collection.</summary>
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<MotorCoolCoefId> GetEnumerator() => this.MotorCoolCoefIds.GetEnumerator();

        /// <summary>Returns an enumerator that iterates through a collection.</summary>
        /// <returns>An System.Collections.IEnumerator object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>モータ冷却係数IDクラスを取得します。</summary>
        /// <param name="typeName">検索値モータ型名を指定します。</param>
        /// <param name="ctrlMethod">検索値制御方式を指定します。</param>
        /// <param name="motorCapa">検索値モータ定格出力を指定します。</param>
        public int GetCoolCoefId(string typeName, ControlMethod ctrlMethod, decimal motorCapa)
            => this.MotorCoolCoefIds.Where(x => x.MotorSeriesNames.Contains(typeName))
                                    .SelectMany(x => x.ControlConditionCoolCoefs)
                                    .Where(x => x.ControlMethods.Contains(ctrlMethod))
                                    .SelectMany(x => x.CapacityConditionCoolCoefs)
                                    .Single(x => x.CapacityRanges.FittingRange(motorCapa)).CoolCoefId;
    }

    /// <summary>モータ冷却係数IDクラス</summary>
    [DataContract(Namespace = "")]
    public class MotorCoolCoefId
    {
        /// <summary>モータ冷却係数IDクラス</summary>
        /// <param name="motorSeriesNames">モータシリーズ列挙可能名称を指定します。</param>
        /// <param name="controlConditionCoolCoefs">制御方式と冷却係数IDクラス一覧を指定します。</param>
        public MotorCoolCoefId(IEnumerable<string> motorSeriesNames, IEnumerable<ControlConditionCoolCoef> controlConditionCoolCoefs)
        {
            // A series may appear in several rows. Their control entries are all pooled before the
            // capacity match, so together the rows must still leave exactly one fitting capacity
            // entry.
            this.MotorSeriesNames = motorSeriesNames;
            this.ControlConditionCoolCoefs = controlConditionCoolCoefs;
        }

        /// <summary>モータシリーズ列挙型名</summary>
        [DataMember(Order = 1)]
        public IEnumerable<string> MotorSeriesNames { get; private set; }

        /// <summary>制御コンディション情報</summary>
        [DataMember(Order = 2)]
        public IEnumerable<ControlConditionCoolCoef> ControlConditionCoolCoefs { get; private set; }

        /// <summary>データメンバーの直列化完了後に呼ばれるメソッド</summary>
        /// <param name="context">直列化のコンテキスト</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            var controlConditionCoolCoefControls = this.ControlConditionCoolCoefs.SelectMany(controls => controls.ControlMethods);
            var motorSupports = InvDataInfoHelper.SupportControlCombiInfo.SelectMany(SCC => SCC.MotorConditionSupportInfos)
                                                .SelectMany(MCS => MCS.MotorSeriesNames, (link, name) => new { MotorName = name, Controls = link.SupportControl })
                                                .GroupBy(grouping => grouping.MotorName);
            foreach (var name in this.MotorSeriesNames)
            {
                if (motorSupports.Any(support => support.Key == name))
                {
                    var motorSupport = motorSupports.Single(support => support.Key == name);
                    var motorSupportControls = motorSupport.SelectMany(sCN => sCN.Controls).Distinct();
                }
            }
        }
    }

    /// <summary>制御コンディション情報</summary>
    [DataContract(Namespace = "")]
    public class ControlConditionCoolCoef
    {
        /// <summary>制御コンディション情報</summary>
        /// <param name="controlMethods">制御方式</param>
        /// <param name="capacityConditionCoolCoefs">モータ定格出力コンディション情報</param>
        public ControlConditionCoolCoef(IEnumerable<ControlMethod> controlMethods
                                      , IEnumerable<CapacityConditionCoolCoef> capacityConditionCoolCoefs)
        {
            // Unlike the thermal feature lookup, an empty ControlMethods sequence matches no
            // control method here, so such an entry never contributes capacity entries.
            this.ControlMethods = controlMethods;
            // These capacity entries are pooled with those of every other entry that lists the
            // same control method for the series before Single runs.
            this.CapacityConditionCoolCoefs = capacityConditionCoolCoefs;
        }

        /// <summary>制御方式</summary>
        [DataMember(Order = 1)]
        public IEnumerable<ControlMethod> ControlMethods { get; private set; }

        /// <summary>モータ定格出力コンディション情報</summary>
        [DataMember(Order = 2)]
        public IEnumerable<CapacityConditionCoolCoef> CapacityConditionCoolCoefs { get; private set; }

        /// <summary>データメンバーの直列化完了後に呼ばれるメソッド</summary>
        /// <param name="context">直列化のコンテキスト</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }
    }

    /// <summary>モータ定格出力コンディション情報</summary>
    [DataContract(Namespace = "")]
    public class CapacityConditionCoolCoef
    {
        /// <summary>モータ定格出力コンディション情報</summary>
        /// <param name="capacityRanges">検索条件値のモータ定格出力値域範囲を指定します。</param>
        /// <param name="coolCoefId">検索値の冷却係数IDを指定します。</param>
        public CapacityConditionCoolCoef(RangeConditionList capacityRanges, int coolCoefId)
        {
            // The ranges are tested with FittingRange against the rated output. If two entries in
            // the same pool both have ranges that accept an output, GetCoolCoefId throws for that
            // output.
            this.CapacityRanges = capacityRanges;
            // Returned unchanged as the result of GetCoolCoefId. For example, an output accepted
            // only by an entry holding 3 yields 3, which then selects the MotorCoolCoef rows whose
            // CoolCoefId is 3.
            this.CoolCoefId = coolCoefId;
        }

        /// <summary>モータ定格出力の値域範囲</summary>
        [DataMember(Order = 1)]
        public RangeConditionList CapacityRanges { get; private set; }

        /// <summary>冷却係数ID</summary>
        [DataMember(Order = 2)]
        public int CoolCoefId { get; private set; }

        /// <summary>データメンバーの直列化完了後に呼ばれるメソッド</summary>
        /// <param name="context">直列化のコンテキスト</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }
    }
}
