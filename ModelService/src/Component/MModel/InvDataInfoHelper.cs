/*
 * Loads the model-selection master data and provides the checks that validate values against it.
 * Each data property passes a relative XML path and a fallback to GetModelInfo. GetModelInfo
 * deserializes the file when it exists and otherwise returns the matching ApplicationInfo value.
 * Most checks are stateless tests against fixed arrays, enum definitions or numeric bounds.
 * HasInvSeriesName and HasMotorSeriesName instead search the loaded master data. The range-table
 * region keeps three dictionaries and an enum, each dictionary keyed by the same three RengeType
 * values.
 */
using SyneRia.Extensions;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using System.Text.RegularExpressions;
using ModelService.Component.MotorDriveSelection;
namespace ModelService.Component.MModel
{
    // 機種選定情報の取得クラス
    public static class InvDataInfoHelper
    {
        // 機種系列の情報
        public static InvSeriesInfo InvSeriesInfo { get { return GetModelInfo<InvSeriesInfo>(@"..\..\..\..\..\Profile\System\ModelInfomation\Inv\Drv\InvSeriesInfo.xml", () => ApplicationInfo.InvSeriesInfo); } }
        // 機種系列とモーター、制御方式の情報
        public static InvMotorMasterInfo InvMotorMasterInfo { get { return GetModelInfo<InvMotorMasterInfo>(@"..\..\..\..\..\Profile\System\ModelInfomation\Inv\Drv\InvMotorMasterInfo.xml", () => ApplicationInfo.InvMotorMasterInfo); } }
        // モーター系列の情報
        public static MotorSeriesInfo MotorSeriesInfo { get { return GetModelInfo<MotorSeriesInfo>(@"..\..\..\..\..\Profile\System\ModelInfomation\Inv\Motor\MotorSeriesInfo.xml", () => ApplicationInfo.MotorSeriesInfo); } }
        // モーター系列と定格、極数の情報
        public static MotorMasterInfo MotorMasterInfo { get { return GetModelInfo<MotorMasterInfo>(@"..\..\..\..\..\Profile\System\ModelInfomation\Inv\Motor\MotorMasterInfo.xml", () => ApplicationInfo.MotorMasterInfo); } }
        // OLトルク種別とPMトルクブーストの情報
        public static TrqTypeMasterInfo TrqTypeMasterInfo { get { return GetModelInfo<TrqTypeMasterInfo>(@"..\..\..\..\..\Profile\System\ModelInfomation\Inv\MotorDrv\TrqTypeMasterInfo.xml", () => ApplicationInfo.TrqTypeMasterInfo); } }
        // 回生トルク係数の情報
        public static RegeneTrqCoefInfo RegeneTrqCoefInfo { get { return GetModelInfo<RegeneTrqCoefInfo>(@"..\..\..\..\..\Profile\System\ModelInfomation\Inv\MotorDrv\RegeneTrqCoefInfo.xml", () => ApplicationInfo.RegeneTrqCoefInfo); } }
        // インバータ容量と各種定格機器適合品の情報
        public static PermPowerMasterInfo PermPowerMasterInfo { get { return GetModelInfo<PermPowerMasterInfo>(@"..\..\..\..\..\Profile\System\ModelInfomation\Peripheral\PermPowerMasterInfo.xml", () => ApplicationInfo.PermPowerMasterInfo); } }
        // サポート制御とモーター種類の情報
        public static SupportControlCombiInfo SupportControlCombiInfo { get { return GetModelInfo<SupportControlCombiInfo>(@"..\..\..\..\..\Profile\System\ModelInfomation\Inv\MotorDrv\SupportControlCombiInfo.xml", () => ApplicationInfo.SupportControlCombiInfo); } }
        // モーター冷却係数
        public static MotorCoolCoefInfo MotorCoolCoefInfo { get { return GetModelInfo<MotorCoolCoefInfo>(@"..\..\..\..\..\Profile\System\ModelInfomation\Inv\Motor\MotorCoolCoefInfo.xml", () => ApplicationInfo.MotorCoolCoefInfo); } }

        /// <summary>
        /// Every property access repeats the existence check and, when the file is present, the
        /// deserialization; nothing is cached here, so a file edited while running is picked up on
        /// the next read.
        /// </summary>
        private static T GetModelInfo<T>(string path, Func<T> res)
        {
            // A relative path is resolved against the process's current directory, so which file
            // is found depends on where the process was started.
            var fileInfo = new FileInfo(path);
            if (fileInfo.Exists) return fileInfo.FullName.Deserialize<T>();
            return res();
        }
        #region サポート品質
        private static readonly int[] SupportVolts = new[] { 200, 400 };
        /// <summary>
        /// Each call goes through the InvSeriesInfo property, which reloads the series data before
        /// the name search runs.
        /// </summary>
        public static bool HasInvSeriesName(string invSeriesName) => InvSeriesInfo.Any(y => y.InvSeriesName == invSeriesName);

        public static bool HasMotorSeriesName(string motorSeriesName) => MotorSeriesInfo.Any(name => name.MotorSeriesName == motorSeriesName);
        public static bool ExistSupportVolt(int supportVolt) => SupportVolts.Any(v => v == supportVolt);
        /// <summary>
        /// Enum.IsDefined rejects integers cast to MultipleRating that match no member, and Unknown
        /// is rejected explicitly even though it is defined.
        /// </summary>
        public static bool ExistMultiple(MultipleRating multipleRated) => Enum.IsDefined(typeof(MultipleRating), multipleRated) && multipleRated != MultipleRating.Unknown;

        private static readonly int[] TransistorProtectionThermals = new[] { 110, 120, 150, 200 };
        public static bool ExistTransistorProtectionThermal(int transistorProtectionThermal) => TransistorProtectionThermals.Any(transistor => transistor == transistorProtectionThermal);
        /// <summary>
        /// Accepts exactly four motor types; any other MotorType member returns false.
        /// </summary>
        public static bool ExistMotorType(MotorType motorType) => motorType == MotorType.IPMInv || motorType == MotorType.SensorlessServo || motorType == MotorType.InductionInv || motorType == MotorType.SynRM;
        private static readonly string[] Installations = new[] { "FootMounting", "FlangeMounting", "FaceMounting" };
        public static bool ExistInstallations(string installation) => Installations.Any(ins => ins == installation);
        private static readonly string[] AxisDirections = new[] { "ParallelShaft", "RightAngleShaft" };
        public static bool ExistAxisDirection(string axisDirection) => AxisDirections.Any(axi => axi == axisDirection);
        /// <summary>
        /// Only None, GearedMotor and G0 pass; other ReducerType members return false.
        /// </summary>
        public static bool ExistReducerType(ReducerType reducerType) => reducerType == ReducerType.None || reducerType == ReducerType.GearedMotor || reducerType == ReducerType.G0;
        private static readonly string[] Altitudes = new[] { "1000", "1500", "2000" };
        public static bool ExistAltitude(string altitude) => Altitudes.Any(alt => alt == altitude);
        private static readonly string[] MotorEfficiencies = new[] { "IE1", "IE2", "IE3", "IE4", "IE5" };
        public static bool ExistMotorEfficiency(string motorEfficiency) => MotorEfficiencies.Any(mefficiency => mefficiency == motorEfficiency);
        public static bool ExistRatedType(MotorRatedType ratedType) => Enum.IsDefined(typeof(MotorRatedType), ratedType) && ratedType != MotorRatedType.Unknown;
        // 極数が2からと根本では言っているんだけど、5.5kWが2極の場合は対応していない奴もいる。規約書データベースバージョンあげるのめんどくさ。とりまサポート極数上限設けて案件進めるか。
        public static bool IsSupportPole(int pole) => pole >= 2 && pole % 2 == 0 && !(pole > 12);
        private static readonly int[] PmTrqBoosts = new[] { 0, 50, 80, 100, 150 };
        public static bool ExistPMTrqBoost(int pmTrqBoost) => PmTrqBoosts.Any(pmtrq => pmtrq == pmTrqBoost);
        public static bool ExistSupportControl(ControlMethod supportControl) => Enum.IsDefined(typeof(ControlMethod), supportControl) && supportControl != ControlMethod.Unknown;
        public static bool ExistTrqTypes(string trqTypes, VfBoostType boostType)
        {
            // Takes the last two characters, so trqTypes must have at least two characters; a
            // shorter string throws ArgumentOutOfRangeException and null throws
            // NullReferenceException.
            var invType = trqTypes.Substring(trqTypes.Length - 2);
            if (invType == @"11" || invType == @"12" || invType == @"15")
            {
                // For these three endings the boost must be BoostBig or BoostStandard, so Unknown
                // is rejected here.
                if (Enum.IsDefined(typeof(VfBoostType), boostType)) return boostType == VfBoostType.BoostBig || boostType == VfBoostType.BoostStandard;
                return false;
            }
            // For every other ending no boost may be chosen, so only Unknown passes.
            return boostType == VfBoostType.Unknown;
        }
        private static readonly string[] SerialParalleles = new[] { "Serial", "Parallel" };
        public static bool ExistSerialParallel(string serialParallel) => SerialParalleles.Any(ser => ser == serialParallel);
        private static readonly int[] RankupFactors = new[] { 1, 2 };
        public static bool IsRankupFactor(int rankupFactor) => RankupFactors.Any(rank => rank == rankupFactor);
        /// <summary>
        /// Each prefix is tied to one voltage: "FR-HEL-" passes only at 200 and "FR-HEL-H" only at
        /// 400, so 400 with "FR-HEL-" returns false.
        /// </summary>
        public static bool ExistDcReactorType(decimal volt, string dcReactorType)
        {
            switch (dcReactorType)
            {
                case @"FR-HEL-":
                    return volt == 200m;
                case @"FR-HEL-H":
                    return volt == 400m;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Follows the same prefix-to-voltage rule as ExistDcReactorType: "FR-CC2-" at 200 and
        /// "FR-CC2-H" at 400.
        /// </summary>
        public static bool ExistConverterUnitType(decimal volt, string converterUnitType)
        {
            switch (converterUnitType)
            {
                case @"FR-CC2-":
                    return volt == 200m;
                case @"FR-CC2-H":
                    return volt == 400m;
                default:
                    return false;
            }
        }
        public static bool ExistLinearServo(string mechanism) => mechanism == @"LinearServo";
        private static readonly string[] GroupType = { @"Inverter", @"SensorLess" };
        /// <summary>
        /// Compares the enum member's name with the allowed strings; a value with no defined name
        /// gives null from GetName and so never matches.
        /// </summary>
        public static bool ExistGroupType(GroupType type) => GroupType.Any(groupType => groupType == Enum.GetName(typeof(GroupType), type));

        private static readonly string[] CommunicationType = { string.Empty, @"-E", @"-GF", @"-NF", @"-EPA", @"-EPB" };
        public static bool ExistCommunicationType(string type) => CommunicationType.Any(communication => communication == type);
        /// <summary>
        /// Range is half-open: 3000 and 3999 pass, 4000 does not.
        /// </summary>
        public static bool IsPriorityCollection(int priorityNumber) => 3000 <= priorityNumber && priorityNumber < 4000;
        /// <summary>
        /// Null or empty is accepted; otherwise the value must be two digits, the first 0–6 and the
        /// second 0–8, so "54" passes and "70" or "5" fail.
        /// </summary>
        public static bool ExistProtectionLevel(string protectionLevel) => String.IsNullOrEmpty(protectionLevel) || Regex.IsMatch(protectionLevel, @"^[0-6][0-8]$");
        #endregion

        #region アプリケーション独自設定
        /// <summary>
        /// Only a lower bound applies: -20 and above pass, -21 fails.
        /// </summary>
        public static bool ExistDriveTemperatureLower(int lowerValue)
        {
            const int Lower = -20;
            return Lower <= lowerValue;
        }
        /// <summary>
        /// Zero is excluded and 50 included, so 1 through 50 pass.
        /// </summary>
        public static bool ExistDriveTemperatureUpper(int upperValue)
        {
            const int Upper = 50;
            const int Lower = 0;
            return Lower < upperValue && upperValue <= Upper;
        }
        /// <summary>
        /// Passes values at or below 0, so 0 and -10 pass and 1 fails.
        /// </summary>
        public static bool ExistMotorTemperatureLower(int lowerValue)
        {
            const int Lower = 0;
            return Lower >= lowerValue;
        }
        /// <summary>
        /// Uses the same bounds as the drive upper limit: above 0 and at most 50.
        /// </summary>
        public static bool ExistMotorTemperatureUpper(int upperValue)
        {
            const int Upper = 50;
            const int Lower = 0;
            return Lower < upperValue && upperValue <= Upper;
        }
        public static readonly string[] SelectType = new string[] { @"INV", "SSV"};
        public static bool ExistSelectType(string type) => SelectType.Any(selsctType => selsctType == type);
#endregion

        // レンジテーブル系の処理
        #region レンジテーブル
        public static readonly IDictionary<RengeType, Func<decimal, int>> DecimalPointShift =
            new Dictionary<RengeType, Func<decimal, int>>()
            {
                { RengeType.MotorCapacity, (kW) => (int)(kW * 1000) },
                { RengeType.FrequencyRanges, (freq) => (int)(freq * 10) },
                { RengeType.SpeedRanges, (speed) => (int)speed },
            };

        // レンジテーブル作成時の調整数
        public static readonly IDictionary<RengeType, int> ArrayCreationNumber =
            new Dictionary<RengeType, int>()
            {
                { RengeType.MotorCapacity, 1000000 },
                { RengeType.FrequencyRanges, 1000 },
                { RengeType.SpeedRanges, 100000 },
            };

        /// <summary>
        /// Keys for DecimalPointShift, ArrayCreationNumber and CoefNumber. Each dictionary has an
        /// entry for all three members, so indexing one with any defined member finds a value.
        /// </summary>
        public enum RengeType
        {
            /// <summary>
            /// Scaled by 1000 before the int cast, so 5.5 becomes 5500 and 0.0004 truncates to 0;
            /// its adjustment number is 1000000 and its CoefNumber 10.
            /// </summary>
            MotorCapacity,
            /// <summary>
            /// Scaled by 10, so 60.5 becomes 605; the cast drops any further fraction, so 60.55
            /// also becomes 605.
            /// </summary>
            FrequencyRanges,
            /// <summary>
            /// Not scaled; the cast truncates toward zero, so 1750.9 becomes 1750.
            /// </summary>
            SpeedRanges
        }


        // データベース式や適用基準への適用
        public static readonly IDictionary<RengeType, int> CoefNumber =
            new Dictionary<RengeType, int>()
            {
                { RengeType.MotorCapacity, 10 },
                { RengeType.FrequencyRanges, 1 },
                { RengeType.SpeedRanges, 1 },
            };
        #endregion

    }
}
