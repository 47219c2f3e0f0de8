/*
 * Wraps a sequence of ShortTimeTrqCoefMaster entries so it can be enumerated, and serializes the
 * sequence as a private data member. After serialization, the hook walks the torque type master
 * from series name through motor conditions, poles, voltages and capacity conditions down to
 * control conditions. It keeps only the series, pole, voltage and capacity combinations that some
 * motor master entry also has, and reduces them to distinct series and torque type pairs. It then
 * pairs each series name in these masters with each of that master's torque types and removes
 * duplicates the same way.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// 短時間トルク係数マスタ情報提供クラス
    /// </summary>
    [DataContract(Namespace = "")]
    public class ShortTimeTrqCoefMasterInfo : IEnumerable<ShortTimeTrqCoefMaster>
    {
        /// <summary>
        /// Keeps the passed sequence by reference; enumeration and the serialization hook both read
        /// it, so a null value makes them throw.
        /// </summary>
        public ShortTimeTrqCoefMasterInfo(IEnumerable<ShortTimeTrqCoefMaster> shortTimeTrqCoefMasters)
        {
            ShortTimeTrqCoefMasters = shortTimeTrqCoefMasters;
        }

        /// <summary>
        /// With no Name or Order set, the serializer uses the property name; because it is private,
        /// callers can read the entries only by enumerating this object.
        /// </summary>
        [DataMember]
        private IEnumerable<ShortTimeTrqCoefMaster> ShortTimeTrqCoefMasters { get; set; }

        public IEnumerator<ShortTimeTrqCoefMaster> GetEnumerator()
        {
            // Each call returns a fresh enumerator from the stored sequence, so a lazy sequence is
            // run again each time.
            return ShortTimeTrqCoefMasters.GetEnumerator();
        }

        /// <summary>
        /// The non-generic form forwards to the generic one so that both walk the same entries.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// データコントラクトをシリアライズした後の動作を管理
        /// </summary>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // 定トルク種別マスタから、電動機マスタに存在する電動機シリーズ・極数・電圧・容量の定トルク種別を取得
            var typeMasterInfo = InvDataInfoHelper.TrqTypeMasterInfo
                .SelectMany(              // 定トルク種別マスタ
                    ttm => ttm.MotorSeriesNames,
                    (ttm, name) => new
                    {
                        Link = ttm.InvMotorConditionTrqTypes,
                        Name = name
                    })
                .SelectMany(              // 電動機条件
                    b => b.Link,
                    (all, imctt) => new
                    {
                        Name = all.Name,
                        Poles = imctt.Poles,
                        Volts = imctt.Volts,
                        Link = imctt.CapacityConditionTrqTypes
                    })
                .SelectMany(              // 極数
                    c => c.Poles,
                    (all, pole) => new
                    {
                        Name = all.Name,
                        Pole = pole,
                        Volts = all.Volts,
                        Link = all.Link
                    })
                .SelectMany(              // 電圧
                    d => d.Volts,
                    (all, volt) => new
                    {
                        Name = all.Name,
                        Pole = all.Pole,
                        Volt = volt,
                        Link = all.Link
                    })
                .SelectMany(              // 定トルク種別(容量条件)
                    e => e.Link,
                    (all, cctt) => new
                    {
                        Name = all.Name,
                        Pole = all.Pole,
                        Volt = all.Volt,
                        MotorCapacity = cctt.MotorCapacity,
                        Link = cctt.ControlConditionTrqTypes
                    })
                .Where(f =>
                    InvDataInfoHelper.MotorMasterInfo.Any(
                        mm => mm.MotorSeriesName == f.Name &&
                        mm.VoltConditionMotorDetails.Any(
                            vcmd => vcmd.Volt == f.Volt && vcmd.Pole == f.Pole &&
                            vcmd.CapacityConditionMotorDetails.Any(ccmd => ccmd.MotorCapacity == f.MotorCapacity))))
                .SelectMany(              // 定トルク種別(制御条件)
                    g => g.Link,
                    (all, cctt) => new
                    {
                        Name = all.Name,
                        TrqType = cctt.TrqType
                    })
                .Distinct();

            // 電動機シリーズ選択
            var trqSource = ShortTimeTrqCoefMasters.SelectMany(
                tcf => tcf.MotorSeriesNames,
                (li, na) => new
                {
                    Name = na,
                    TrqtypeLink = li.TrqTypes
                });

            // Anonymous types compare by all property values, so Distinct removes repeated name
            // and type pairs. For example, a master with series A and B and types T1 and T2 gives
            // four pairs, and a second master with A and T1 adds none.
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
