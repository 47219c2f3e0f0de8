/*
 * Wraps a sequence of TrqCoef entries so it can be enumerated, and serializes the sequence as a
 * private data member. After serialization, the hook pairs each motor series name with its entry's
 * capacity conditions and takes the start torque peak frequency and speed for each pair, keeping
 * repeats. It also walks the torque type master into distinct series and torque type pairs with no
 * motor master filter, unlike ShortTimeTrqCoefMasterInfo, which keeps only combinations found in
 * the motor master. Finally it builds distinct series and torque type pairs from its own entries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    [DataContract(Namespace = "")]
    public class TrqCoefInfo : IEnumerable<TrqCoef>
    {
        /// <summary>
        /// Keeps the passed sequence by reference, so a null value makes enumeration throw.
        /// </summary>
        public TrqCoefInfo(IEnumerable<TrqCoef> trqCoefs)
        {
            TrqCoefs = trqCoefs;
        }

        /// <summary>
        /// Serialized under the property name; because it is private, the entries can be read only
        /// by enumerating this object.
        /// </summary>
        [DataMember]
        private IEnumerable<TrqCoef> TrqCoefs { get; set; }

        public IEnumerator<TrqCoef> GetEnumerator()
        {
            // Returns a new enumerator over the stored sequence on every call, so a lazy sequence
            // is run again each time.
            return TrqCoefs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Forwards to the generic enumerator so that both forms yield the same entries.
            return GetEnumerator();
        }

        /// <summary>
        /// データコントラクトをシリアライズした後の動作を管理
        /// </summary>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            /*
             * トルク係数用
             * ①トルク係数の電動機シリーズの取得
             * ・トルク係数→電動機シリーズ
             * ②トルク係数のインバータ定格最大周波数の取得
             * ・トルク係数(容量条件)→インバータ定格最大周波数
             * ③トルク係数の定トルク種別の取得
             * ・トルク係数(制御条件)→定トルク種別
             */

            var motorSeriesInfo = InvDataInfoHelper.MotorSeriesInfo;

            // 電動機シリーズ選択
            var source = TrqCoefs.SelectMany(
                    TCS => TCS.MotorSeriesNames.Select(
                        MSN => new { MotorSeriesName = MSN, CapacityConditionTrqCoefs = TCS.CapacityConditionTrqCoefs }));

            // インバータ定格最大周波数、インバータ定格最大回転速度を取得
            var maxFreqAndMaxSpeed = source.SelectMany(TC =>
                    TC.CapacityConditionTrqCoefs.Select(CC =>
                        new
                        {
                            MotorSeriesName = TC.MotorSeriesName,
                            StartTrqMaxFrequency = CC.StartTrqMaxFrequency,
                            StartTrqMaxSpeed = CC.StartTrqMaxSpeed
                        }));

            // 定トルク種別取得
            var typeMasterInfo = InvDataInfoHelper.TrqTypeMasterInfo
                .SelectMany(              // 定トルク種別マスタ
                    ttm => ttm.MotorSeriesNames,
                    (ttm, name) => new
                    {
                        InvMotorConditionTrqTypes = ttm.InvMotorConditionTrqTypes,
                        Name = name
                    })                   //　電動機シリーズ
                .SelectMany(
                    all => all.InvMotorConditionTrqTypes,
                    (b, imctt) => new
                    {
                        Name = b.Name,
                        CapacityConditionTrqTypes = imctt.CapacityConditionTrqTypes
                    })             // 定トルク種別(容量条件)
                .SelectMany(
                    all => all.CapacityConditionTrqTypes,
                    (c, cctt) => new
                    {
                        Name = c.Name,
                        ControlConditionTrqTypes = cctt.ControlConditionTrqTypes
                    })          // 定トルク種別(制御条件)
                .SelectMany(
                    all =>
                        all.ControlConditionTrqTypes,
                    (all, cctt) =>
                        new
                        {
                            Name = all.Name,
                            TrqType = cctt.TrqType
                        })       // 定トルク種別
                .Distinct();

            // 電動機シリーズ選択
            var trqSource = TrqCoefs.SelectMany(
                tcf => tcf.MotorSeriesNames,
                (li, na) => new
                {
                    Name = na,
                    TrqtypeLink = li.TrqTypes
                });

            // Distinct relies on anonymous type value equality: if two TrqCoef entries both list
            // series A with type T1, only one A and T1 pair remains.
            var trqCtrlType = trqSource.SelectMany(
                type => type.TrqtypeLink,
                (motornew, type) => new
                {
                    Name = motornew.Name,
                    TrqType = type
                }).Distinct();
        }
    }
}
