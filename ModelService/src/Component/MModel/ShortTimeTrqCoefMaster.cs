using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// 短時間トルク係数マスタクラス
    /// </summary>
    [DataContract(Namespace = "")]
    public class ShortTimeTrqCoefMaster
    {
        /// <summary>
        /// Sequences are kept by reference. MotorSeriesNames must hold at least one name, because
        /// the post-serialization step calls First on it.
        /// </summary>
        public ShortTimeTrqCoefMaster(IEnumerable<string> motorSeriesNames, IEnumerable<string> trqTypes, IEnumerable<MotorConditionShortTimeTrqCoef> motorConditionShortTimeTrqCoefs)
        {
            this.MotorSeriesNames = motorSeriesNames;
            this.TrqTypes = trqTypes;
            this.MotorConditionShortTimeTrqCoefs = motorConditionShortTimeTrqCoefs;
        }

        /// <summary>
        /// 電動機シリーズ名
        /// </summary>
        [DataMember(Order = 1)]
        public IEnumerable<string> MotorSeriesNames { get; private set; }

        /// <summary>
        /// トルク種別
        /// </summary>
        [DataMember(Order = 2)]
        public IEnumerable<string> TrqTypes { get; private set; }

        /// <summary>
        /// 始動等フリークエンシ別トルク
        /// </summary>
        [DataMember(Order = 3)]
        public IEnumerable<MotorConditionShortTimeTrqCoef> MotorConditionShortTimeTrqCoefs { get; private set; }

        /// <summary>
        /// データコントラクトをシリアライズした後の動作を管理
        /// </summary>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // 極数ごとの条件を抜き出す

            var Value = MotorConditionShortTimeTrqCoefs
            .SelectMany(
                // インデックスの抜き出し
                    a => a.Poles.DefaultIfEmpty(), (a, b) => new
                    {
                        BoostType = a.BoostType,
                        Pole = b,
                        MotorCapacityRanges = a.MotorCapacityRanges
                    }
                ).GroupBy(
                    // V/Fブースト種別と極数でグループ化
                    a => new
                    {
                        BoostType = a.BoostType,
                        Pole = a.Pole
                    }
                );

            // Each group holds the capacity ranges sharing one boost type and pole; a condition
            // with no poles forms a group with pole 0 from DefaultIfEmpty.
            foreach (var poleRange in Value)
            {
            }

            // Only the first series decides whether ratings are by frequency or speed, so every
            // series in one entry is expected to share the same rated type.
            if (InvDataInfoHelper.MotorSeriesInfo.GetMotorRatedType(MotorSeriesNames.First()) == MotorRatedType.Hz)
            {
            }
            else
            {
            }

            if (InvDataInfoHelper.MotorSeriesInfo.GetMotorRatedType(MotorSeriesNames.First()) == MotorRatedType.Hz)
            {
                // Highest usable frequency over all matching motors, taking the larger of the
                // with-brake and without-brake values and using 0 for a missing one; for example
                // 60 and null give 60. The value is 0 if no motor master entry matches a listed
                // series.
                decimal maxFreq = InvDataInfoHelper.MotorMasterInfo
                    // 電動機シリーズ選択
                    .Where(x => MotorSeriesNames.Contains(x.MotorSeriesName))
                    .SelectMany(x => x.VoltConditionMotorDetails, (y, z) => z.CapacityConditionMotorDetails)
                    // 容量条件最大周波数取得
                    .SelectMany(x => x, (y, z) => Math.Max(z.WithBrake?.AvailableMaxFrequency ?? decimal.Zero, z.WithoutBrake?.AvailableMaxFrequency ?? decimal.Zero)).DefaultIfEmpty().Max();
            }
            else
            {
                // Same as the frequency case but with usable speed in min-1; it is also 0 when
                // no motor matches.
                decimal maxMormalSpeed = InvDataInfoHelper.MotorMasterInfo
                    // 電動機シリーズ選択
                    .Where(x => MotorSeriesNames.Contains(x.MotorSeriesName))
                    .SelectMany(x => x.VoltConditionMotorDetails, (y, z) => z.CapacityConditionMotorDetails)
                    // 容量条件最大回転速度取得
                    .SelectMany(x => x, (y, z) => Math.Max(z.WithBrake?.AvailableMaxSpeed ?? decimal.Zero, z.WithoutBrake?.AvailableMaxSpeed ?? decimal.Zero)).DefaultIfEmpty().Max();
            }
        }
    }
}
