/*
 * Builds the selected result candidate for the imported project from the parsed motor and drive
 * unit names. The motor name is matched to a series by regex, the drive name to a drive series,
 * and the pole count comes from the series. Capacities are parsed from the captured text, and the
 * project's brake unit and control method texts are looked up in fixed tables. These values drive
 * searches of the motor and drive collections in ApplicationInfo, and the found records are
 * combined into a MotorizeKeyInverter. Names missing from the tables make the conversion throw.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using ModelService;
using ModelService.Component;
using ModelService.Component.MModel;
using Views.Result.ViewModel;
using SyneRia.Extensions;
using MModel = ModelService.Component.MModel;

namespace Views.Project.Converter.Sw2SelSsv
{
    public static class MZResult
    {
        #region Private Static Field
        /// <summary>
        /// Keys are unanchored regex patterns tried in enumeration order, and the first match wins;
        /// "MM-GKR1234B" maps to "MM-GKR".
        /// </summary>
        private static readonly IDictionary<string, string> MotorSeriesMap =
            new Dictionary<string, string>
            {
                { @"MM-GKR.*", "MM-GKR" },
                { @"MM-CF.*", "MM-CF" },
            };

        /// <summary>
        /// Keys must equal the values of MotorSeriesMap, because GetMotorSeries's result is looked
        /// up here directly; MM-CF gives 8.
        /// </summary>
        private static readonly IDictionary<string, int> PoleMap =
            new Dictionary<string, int>
            {
                { "MM-GKR", 10 },
                { "MM-CF", 8},
            };

        /// <summary>
        /// GetDriveSeries also uses these keys as regex patterns, so any model name containing
        /// "FR-E720EX" maps to "FR-E700EX".
        /// </summary>
        private static readonly IDictionary<string, string> DriveSeriesMap =
            new Dictionary<string, string>
            {
                { "FR-A820", "FR-A800" },
                { "FR-E720EX", "FR-E700EX" },
            };

        /// <summary>
        /// The key must equal the project's ControlMethod text exactly, including its half-width
        /// katakana; any other text throws KeyNotFoundException in CreateMotorizeKey.
        /// </summary>
        public static readonly IDictionary<string, ControlMethod> ControlMethodMap =
            new Dictionary<string, ControlMethod>
            {
                { "PMｾﾝｻﾚｽﾍﾞｸﾄﾙ制御(高周波重畳制御)", ControlMethod.PMSensorlessVectorControlHigh },
            };

        private static IDictionary<string, MModel.RegenerativeOption> _regenerativeOptionMap;
        /// <summary>
        /// Built on first read and reused afterwards.
        /// </summary>
        private static IDictionary<string, MModel.RegenerativeOption> RegenerativeOptionMap
        {
            get
            {
                if (_regenerativeOptionMap == null)
                {
                    // Keys must match OptionData.BrakeUnit character for character, including
                    // double spaces and half-width katakana. Each value pairs a group name with an
                    // option name.
                    _regenerativeOptionMap = new Dictionary<string, MModel.RegenerativeOption>
                    {
                        // SEFW2上の名称, MotionPlusモデル内２部の名前
                        { "制動ﾕﾆｯﾄ不要", new MModel.RegenerativeOption("InternalBrake", "CapacitorRegenerative") },
                        { "内蔵ﾌﾞﾚｰｷ  ( 2Aﾀｲﾌﾟ(200Ω) )", new MModel.RegenerativeOption("InternalBrake", "2AType(200Ω)") },
                        { "内蔵ﾌﾞﾚｰｷ  ( 2Bﾀｲﾌﾟ(100Ω) )", new MModel.RegenerativeOption("InternalBrake", "2BType(100Ω)") },
                        { "内蔵ﾌﾞﾚｰｷ  ( 2Cﾀｲﾌﾟ(60Ω) )", new MModel.RegenerativeOption("InternalBrake", "2CType(60Ω)") },
                        { "内蔵ﾌﾞﾚｰｷ  ( 2Dﾀｲﾌﾟ(40Ω) )", new MModel.RegenerativeOption("InternalBrake", "2DType(40Ω)") },
                        { "内蔵ﾌﾞﾚｰｷ  ( 2Eﾀｲﾌﾟ(25Ω) )", new MModel.RegenerativeOption("InternalBrake", "2EType(25Ω)") },
                        { "MRS 120W200Ω", new MModel.RegenerativeOption("MRS/MYS", "MRS 120W200Ω") },
                        { "MRS 120W100Ω", new MModel.RegenerativeOption("MRS/MYS", "MRS 120W100Ω") },
                        { "FR-ABR-0.4K (200Ω)", new MModel.RegenerativeOption("FR-ABR", "FR-ABR-0.4K (200Ω)") },
                        { "FR-ABR-0.75K (100Ω)", new MModel.RegenerativeOption("FR-ABR", "FR-ABR-0.75K (100Ω)") },
                        { "FR-ABR-2.2K (60Ω)", new MModel.RegenerativeOption("FR-ABR", "FR-ABR-2.2K (60Ω)") },
                        { "FR-ABR-3.7K (40Ω)", new MModel.RegenerativeOption("FR-ABR", "FR-ABR-3.7K (40Ω)") },
                        { "FR-ABR-5.5K (25Ω)", new MModel.RegenerativeOption("FR-ABR", "FR-ABR-5.5K (25Ω)") },
                        { "FR-ABR-7.5K (20Ω)", new MModel.RegenerativeOption("FR-ABR", "FR-ABR-7.5K (20Ω)") },
                        { "FR-BU2-1.5K GZG300W50Ω",    new MModel.RegenerativeOption("FR-BU2+GZG/GRZG", "FR-BU2-1.5K + GZG300W50Ω") },
                        { "FR-BU2-3.7K GRZG200-10Ωx3直",    new MModel.RegenerativeOption("FR-BU2+GZG/GRZG", "FR-BU2-3.7K + GRZG200-10Ω *3Set {0}`@Serial") },
                        { "FR-BU2-7.5K GRZG300-5Ωx4直",    new MModel.RegenerativeOption("FR-BU2+GZG/GRZG", "FR-BU2-7.5K + GRZG300-5Ω *4Set {0}`@Serial") },
                        { "FR-BU2-15K GRZG400-2Ωx6直",    new MModel.RegenerativeOption("FR-BU2+GZG/GRZG", "FR-BU2-15K + GRZG400-2Ω *6Set {0}`@Serial") },
                        { "FR-BU2-15K FR-BR-15K",    new MModel.RegenerativeOption("FR-BU2+FR-BR", "FR-BU2-15K + FR-BR-15K") },
                        { "FR-CV-7.5K",    new MModel.RegenerativeOption("FR-XC", "FR-XC-7.5K") },
                        { "FR-HC2-7.5K",    new MModel.RegenerativeOption("FR-HC2", "FR-HC2-7.5K") },
                        { "FR-HC2-15K",    new MModel.RegenerativeOption("FR-HC2", "FR-HC2-15K") }
                    };
                }
                return _regenerativeOptionMap;
            }
        }

        #endregion

        public static void EditParameter(ResultListViewModel vm, Sw2SelSsvProject content, MotorResult motorResult, DriveUnitResult driveUnitResult)
        {
            // Replaces whatever candidate was selected with the one built from the imported names.
            vm.ResultList.SelectedCandidate = CreateMotorizeKey(content, motorResult, driveUnitResult);
        }

        private static MotorizeKeyInverter CreateMotorizeKey(Sw2SelSsvProject content, MotorResult motorResult, DriveUnitResult driveUnitResult)
        {
            //モーターのスペック情報
            var inverterMotorSeriesName = GetMotorSeries(motorResult.ModelName);
            var inverterMotorCapacityStr = motorResult.Capacity;
            // MotorResult captures the capacity with its " kW" suffix, such as "0.75 kW". TrimEx
            // receives that suffix before the invariant-culture parse, so a decimal point is read
            // the same in every locale.
            var inverterMotorCapacity = inverterMotorCapacityStr.TrimEx(" kW").ParseToInvariantDecimal(NumberStyles.Number);
            // Throws KeyNotFoundException if GetMotorSeries returned a series with no pole entry.
            var inverterMotorPole = PoleMap[inverterMotorSeriesName];

            var inverterMotorGearRatio = motorResult.GearRatio;
            // The same fixed axis value is passed to every motor, drive and regenerative lookup
            // below.
            var inverterMotorAxis = 200;

            //駆動ユニットのスペック情報
            var inverterDriverSeriesName = GetDriveSeries(driveUnitResult.ModelName);
            // The drive capacity text from DriveUnitResult ends in K, so "2.2K" becomes "2.2" and
            // then 2.2.
            var basicCapacity = driveUnitResult.Capacity.TrimEnd('K').ParseToInvariantDecimal(NumberStyles.Number);

            // The ND rating is fixed and is passed to both the drive search and the regenerative
            // option helper.
            var multipleRating = MModel.MultipleRating.ND;

            var controlMethod = content.SelectionResultData.OptionData.ControlMethod;
            var vfBoostType = MModel.VfBoostType.Unknown;
            // An unlisted brake unit text throws KeyNotFoundException before any search runs.
            var regetiveOption = RegenerativeOptionMap[content.SelectionResultData.OptionData.BrakeUnit];

            //モーターの検索
            var invMotorSeries = MotorInfoHelper.GetInvMotorSeries(ApplicationInfo.InvMotorCollection, inverterMotorSeriesName, inverterMotorAxis, inverterMotorPole);
            var invMotorSeriesCollection = InvMotorSeriesHelper.GetMotorSeriesCollection(invMotorSeries);
            var invMotorInfo = MotorInfoHelper.GetInvMotorInfo(ApplicationInfo.InvMotorCollection, inverterMotorSeriesName, inverterMotorCapacity, inverterMotorAxis, inverterMotorPole);
            // The detailed series and collection reuse the plain series results; no separate
            // detail search is made.
            var invMotorSeriesDetail = invMotorSeries;
            var invMotorSeriesDetailCollection = invMotorSeriesCollection;

            //ドライバの検索
            var invDriveInfo = DriveInfoHelper.GetInverterInfo(ApplicationInfo.InvDriveCollection,
                        inverterDriverSeriesName,
                        basicCapacity,
                        inverterMotorSeriesName, inverterMotorCapacity, inverterMotorPole, inverterMotorAxis, multipleRating);

            // リデューサー情報があれば、ReducerKeyを生成
            ReducerKey reducerKey = null;

            // A reducer key exists only when MotorResult captured a gear ratio; it carries the
            // motor series' reducer type.
            if (!string.IsNullOrEmpty(inverterMotorGearRatio))
            {
                reducerKey = new ReducerKey(
                inverterMotorGearRatio,
                invMotorSeries.ReducerType);
            }

            // The drive type holds the drive series name and a list with a single empty string.
            var driveType = new ModelService.Component.MotorDriveSelection.DriveType(inverterDriverSeriesName, new System.Collections.Generic.List<string>() { string.Empty });

            var condition = default(MModel.SelectionCondition);

            // The boolean argument is true when the motor model name ends with "B". Only the
            // chosen regenerative option's name is passed in the array, beside the helper's full
            // option result.
            var motorizeKeyInverter = new MotorizeKeyInverter(
                invMotorInfo,
                invMotorSeriesDetail,
                invMotorSeriesDetailCollection,
                invDriveInfo,
                reducerKey,
                MZResult.ControlMethodMap[controlMethod], vfBoostType, driveType,
                0,
                motorResult.ModelName.EndsWith("B"),
                "CapacitykW", "CapacitykW",
                new string[] { regetiveOption.RegenerativeOptionName },
               MZResultHelper.GetRegenerativeOption(inverterDriverSeriesName, inverterMotorSeriesName, inverterMotorAxis, multipleRating, inverterMotorPole, basicCapacity, inverterMotorCapacity, regetiveOption),
               condition);
            
            return motorizeKeyInverter;
        }
				   
        /// <summary>
        /// Returns the first series whose pattern matches anywhere in the name; a name matching
        /// none throws NotSupportedException.
        /// </summary>
        public static string GetMotorSeries(string modelName)
        {
            foreach (var s in MotorSeriesMap.Keys)
            {
                if (Regex.IsMatch(modelName, s))
                {
                    return MotorSeriesMap[s];
                }
            }
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Works like GetMotorSeries over the drive table; an unlisted drive model throws
        /// NotSupportedException.
        /// </summary>
        public static string GetDriveSeries(string modelName)
        {
            foreach (var s in DriveSeriesMap.Keys)
            {
                if (Regex.IsMatch(modelName, s))
                {
                    return DriveSeriesMap[s];
                }
            }
            throw new System.NotSupportedException();
        }
    }
}
