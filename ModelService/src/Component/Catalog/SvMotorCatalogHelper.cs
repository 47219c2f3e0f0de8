/*
 * Builds the display text for a servo motor catalog table and lays it out in a DataTable.
 * CreateSvMotorDataTable makes one row per catalog template. Each row starts with that template's
 * header cells, followed by one cell per motor group from the template's GetDisplayData. The
 * public GetDisplay* methods each reduce a group of motor records to one cell string. Most of them
 * take the first non-torque-up record and the first torque-up record through GetStandardSpec and
 * GetTorqueUpSpec, then merge the two values with GetStandardAndTorqueUpString. Many return "-"
 * when the group's first motor has GearReducer.OnlyGeared. The only shared state is the read-only
 * TypeList suffix table that CreateDriveNameSymbol walks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SyneRia.Core;
using SyneRia.Math;

using ModelService.Component.MModel;

namespace ModelService.Component.Catalog {
    public static class SvMotorCatalogHelper {
        /// <summary>
        /// The table has one row per template and one column per header cell plus one per motor
        /// group. Only the first template's header count sizes the columns, and First() throws if
        /// catalogTemplateList is empty. Example: 3 templates with 2 headers each and 4 groups give
        /// a 3×6 table, where cell [1][4] holds
        /// catalogTemplateList[1].GetDisplayData(groupedMotorList[2]).
        /// </summary>
        public static DataTable CreateSvMotorDataTable<T1, T2>(IList<T1> catalogTemplateList, IList<IEnumerable<T2>> groupedMotorList)
            where T1 : SvMotorCatalogTemplateAbs<T2>
            where T2 : MotorInfoAbs {
            var dataTable = new DataTable();

            var rowCount = catalogTemplateList.Count();
            var columnCountStandardSpec = groupedMotorList.Count();
            var columnCountHeader = catalogTemplateList.First().Headers.Count();

            // Rows and columns are all created before any cell is written, so the fill loop can
            // index every cell directly. The DataColumns are added without names, so DataTable
            // gives them default names.
            for (var i = 0; i < rowCount; ++i) {
                dataTable.Rows.Add(dataTable.NewRow());
            }

            for (var i = 0; i < columnCountHeader + columnCountStandardSpec; ++i) {
                dataTable.Columns.Add(new DataColumn());
            }

            for (var row = 0; row < rowCount; ++row) {
                var catalogTemplate = catalogTemplateList[row];
                for (var column = 0; column < (columnCountHeader + columnCountStandardSpec); ++column) {
                    // Columns below columnCountHeader hold header text, and the rest map to motor
                    // groups at offset column - columnCountHeader.
                    if (column < columnCountHeader) {
                        dataTable.Rows[row][column] = catalogTemplate.Headers[column];
                    } else {
                        dataTable.Rows[row][column] = catalogTemplate.GetDisplayData(groupedMotorList[column - columnCountHeader]);
                    }
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Merges a standard value with a torque-up value. A torque-up value appears only in
        /// parentheses, and a shared value appears once. Examples: ("200", "") gives "200", ("",
        /// "400") gives "(400)", ("200", "200") gives "200", and ("200", "400") gives "200\n(400)".
        /// When both are empty they are equal, so the empty stdVal is returned.
        /// </summary>
        private static string GetStandardAndTorqueUpString(string stdVal, string trqUpVal) {
            if ((!string.IsNullOrEmpty(stdVal) && string.IsNullOrEmpty(trqUpVal))) {
                return stdVal;
            } else if ((string.IsNullOrEmpty(stdVal) && !string.IsNullOrEmpty(trqUpVal))) {
                return "(" + trqUpVal + ")";
            } else if (stdVal == trqUpVal) {
                return stdVal;
            } else {
                return stdVal + "\n" + "(" + trqUpVal + ")";
            }
        }

        /// <summary>
        /// Picks the first record with IsTorqUp false and projects it with func. defaultValue is
        /// called only when no such record exists, so callers can pass string.Empty, null or an
        /// empty sequence as the fallback.
        /// </summary>
        private static TR GetStandardSpec<T, TR>(
               IEnumerable<T> groupedMotor,
               Func<T, TR> func,
               Func<TR> defaultValue
           ) where T : MotorInfoAbs {
            var motor = groupedMotor.FirstOrDefault(p => !p.IsTorqUp);
            if (motor != null) {
                return func(motor);
            }

            return defaultValue();
        }

        /// <summary>
        /// Mirror of GetStandardSpec for the first record with IsTorqUp true. It also takes the
        /// default when the group has no torque-up variant.
        /// </summary>
        private static TR GetTorqueUpSpec<T, TR>(
                IEnumerable<T> groupedMotor,
                Func<T, TR> func,
                Func<TR> defaultValue
           ) where T : MotorInfoAbs {
            var motor = groupedMotor.FirstOrDefault(p => p.IsTorqUp);
            if (motor != null) {
                return func(motor);
            }

            return defaultValue();
        }

        /// <summary>
        /// Uses the first motor of the group only, and First() throws on an empty group. Replace
        /// removes every occurrence of seriesName from the name, not just a leading one.
        /// </summary>
        public static string GetDisplayName(IEnumerable<IMotorInfo> groupedMotor, string seriesName) {
            var first = groupedMotor.First();

            return first.Name.Replace(seriesName, string.Empty);
        }

        /// <summary>
        /// Shows the drive list of the standard variant, then the torque-up drive list in
        /// parentheses on a new line. Returns "-" when neither yields any matching drive.
        /// </summary>
        public static string GetDisplayDrives(IEnumerable<MotorInfoAbs> groupedMotor, string driveSeries) {
            var driveComboStandard = GetStandardSpec(groupedMotor, motor => motor.ValidDriveNames, () => Enumerable.Empty<string>());
            var driveComboTorqueUp = GetTorqueUpSpec(groupedMotor, motor => motor.ValidDriveNames, () => Enumerable.Empty<string>());

            var standardSpecString = GetDisplayDriveNames(driveComboStandard, driveSeries);

            var torqueUpSpecString = string.Empty;
            // SequenceEqual compares in order, so the torque-up line is skipped only when both
            // variants list the same drives in the same order. A torque-up list that yields no
            // matching names is also dropped.
            if (!driveComboStandard.SequenceEqual(driveComboTorqueUp)) {
                var torqueUpSpecTempString = GetDisplayDriveNames(driveComboTorqueUp, driveSeries);
                if (!string.IsNullOrEmpty(torqueUpSpecTempString)) {
                    torqueUpSpecString = "(" + torqueUpSpecTempString + ")";
                }
            }

            if (string.IsNullOrEmpty(standardSpecString) && string.IsNullOrEmpty(torqueUpSpecString)) {
                return "-";
            } else if (string.IsNullOrEmpty(standardSpecString)) {
                return torqueUpSpecString;
            } else if (string.IsNullOrEmpty(torqueUpSpecString)) {
                return standardSpecString;
            } else {
                return standardSpecString + "\n" + torqueUpSpecString;
            }
        }

        /// <summary>
        /// Keeps only drives that start with driveSeries, strips that prefix text, then splits each
        /// remainder into capacity and model symbol. Model symbols that share a capacity are joined
        /// with "/", and each capacity gets its own line. Example with driveSeries "X-": "X-10A",
        /// "X-10B" and "X-20A" become "10A/B\n20A". GroupBy keeps the order in which each capacity
        /// first appears.
        /// </summary>
        private static string GetDisplayDriveNames(IEnumerable<string> driveList, string driveSeries) {
            var displayDriveNames = driveList
                    .Where(d => d.StartsWith(driveSeries))
                    .Select(d => d.Replace(driveSeries, string.Empty))
                    .Select(d => CreateDriveNameSymbol(d))
                    .GroupBy(s => s.CapacitySymbol)
                    .Select(g => g.Key + string.Join("/", g.Select(s => s.ModelSymbol)));

            return string.Join("\n", displayDriveNames);
        }

        /// <summary>
        /// Model-symbol suffixes, tried in this order by CreateDriveNameSymbol, where the first
        /// suffix that matches wins.
        /// </summary>
        private static string[] TypeList = new[] { "A", "B", "GF", "TM", "G", "G-N1", "AS", "BF", "C", "A1", "B1", "GF1", "TM1", "G1", "A4", "B4", "GF4", "TM4", "G4", "G4-N1", "A6", "B6" };

        /// <summary>
        /// Returns the capacity part (the name without the matched suffix text) and the suffix.
        /// Example: "10A1" fails every entry before "A1", which gives capacity "10" and model "A1".
        /// A name that matches no entry keeps its whole text as capacity with an empty model
        /// symbol.
        /// </summary>
        private static DriveNameSymbol CreateDriveNameSymbol(string modelName) {
            foreach (var type in TypeList) {
                if (modelName.EndsWith(type)) {
                    return new DriveNameSymbol(
                        modelName.Replace(type, string.Empty),
                        type);
                }
            }

            return new DriveNameSymbol(modelName, string.Empty);
        }

        /// <summary>
        /// Output is formatted with its default ToString, with no unit conversion.
        /// </summary>
        public static string GetDisplayRatedOutput(IEnumerable<RotateMotorInfo> groupedMotor) {
            var stdVal = GetStandardSpec(groupedMotor, motor => motor.Output.ToString(), () => string.Empty);
            var trqUpVal = GetTorqueUpSpec(groupedMotor, motor => motor.Output.ToString(), () => string.Empty);

            return GetStandardAndTorqueUpString(stdVal, trqUpVal);
        }

        /// <summary>
        /// Torque text comes from CommonMotorCatalogHelper.ToTorqueFormattedString, applied to each
        /// variant separately before merging.
        /// </summary>
        public static string GetDisplayRatedTorque(IEnumerable<RotateMotorInfo> groupedMotor) {
            var stdVal = GetStandardSpec(groupedMotor, motor => CommonMotorCatalogHelper.ToTorqueFormattedString(motor.RatedTorque), () => string.Empty);
            var trqUpVal = GetTorqueUpSpec(groupedMotor, motor => CommonMotorCatalogHelper.ToTorqueFormattedString(motor.RatedTorque), () => string.Empty);

            return GetStandardAndTorqueUpString(stdVal, trqUpVal);
        }

        /// <summary>
        /// The geared check uses the group's first record, which may be either variant, and not the
        /// standard record.
        /// </summary>
        public static string GetDisplayMaxTorque(IEnumerable<RotateMotorInfo> groupedMotor) {
            var first = groupedMotor.First();
            if (first.GearReducer == GearReducer.OnlyGeared) {
                return "-";
            } else {
                var stdVal = GetStandardSpec(groupedMotor, motor => CommonMotorCatalogHelper.ToTorqueFormattedString(motor.MaxTorque), () => string.Empty);
                var trqUpVal = GetTorqueUpSpec(groupedMotor, motor => CommonMotorCatalogHelper.ToTorqueFormattedString(motor.MaxTorque), () => string.Empty);

                return GetStandardAndTorqueUpString(stdVal, trqUpVal);
            }
        }

        /// <summary>
        /// RatedSpeed goes through UnitConvert.ConvertRadsToRpm and is then rounded to a whole
        /// number by "F0". For example, 2999.6 shows as "3000".
        /// </summary>
        public static string GetDisplayRatedRotateSpeed(IEnumerable<MotorInfoAbs> groupedMotor) {
            var format = "F0";
            var stdVal = GetStandardSpec(groupedMotor, motor => UnitConvert.ConvertRadsToRpm(motor.RatedSpeed).ToString(format), () => string.Empty);
            var trqUpVal = GetTorqueUpSpec(groupedMotor, motor => UnitConvert.ConvertRadsToRpm(motor.RatedSpeed).ToString(format), () => string.Empty);

            return GetStandardAndTorqueUpString(stdVal, trqUpVal);
        }

        /// <summary>
        /// Both strings are built before the geared check and are thrown away when the first motor
        /// is only geared.
        /// </summary>
        public static string GetDisplayMaxRotateSpeed(IEnumerable<RotateMotorInfo> groupedMotor) {
            var format = "F0";
            var grType = groupedMotor.First().GearReducer;
            var stdVal = GetStandardSpec(groupedMotor, motor => UnitConvert.ConvertRadsToRpm(motor.MaxSpeed).ToString(format), () => string.Empty);
            var trqUpVal = GetTorqueUpSpec(groupedMotor, motor => UnitConvert.ConvertRadsToRpm(motor.MaxSpeed).ToString(format), () => string.Empty);

            if (grType == GearReducer.OnlyGeared) {
                return "-";
            } else {
                return GetStandardAndTorqueUpString(stdVal, trqUpVal);
            }
        }

        /// <summary>
        /// Inertia comes from the first record only, with no standard/torque-up split. It is
        /// converted with ConvertKgm2ToKgcm2 before formatting.
        /// </summary>
        public static string GetDisplayMotorInertia(IEnumerable<RotateMotorInfo> groupedMotor) {
            var first = groupedMotor.First();
            if (first.GearReducer == GearReducer.OnlyGeared) {
                return "-";
            } else {
                return CommonMotorCatalogHelper.ToInertiaFormattedString(
                    UnitConvert.ConvertKgm2ToKgcm2(first.MotorInertia));
            }
        }

        /// <summary>
        /// Returns "-" for motors without a brake and for only-geared motors. Otherwise it formats
        /// InertiaWithBrake the same way as GetDisplayMotorInertia.
        /// </summary>
        public static string GetDisplayMotorInertiaWithBrake(IEnumerable<RotateMotorInfo> groupedMotor) {
            var first = groupedMotor.First();
            if (first.HasBrake) {
                if (first.GearReducer == GearReducer.OnlyGeared) {
                    return "-";
                } else {
                    return CommonMotorCatalogHelper.ToInertiaFormattedString(
                       UnitConvert.ConvertKgm2ToKgcm2(first.InertiaWithBrake));
                }
            } else {
                return "-";
            }
        }

        /// <summary>
        /// Branches are tried in priority order. First, a standard record that is only geared gives
        /// "-". Next come the drive-model ratios of the standard record, then those of the
        /// torque-up record. After that come the drive-unit ratios, standard then torque-up, but
        /// only when some drive-unit model lacks "MR-J5D". The geared test applies only when a
        /// standard record exists.
        /// </summary>
        public static string GetDisplayRecommendedMaxInertiaRatio(IEnumerable<RotateMotorInfo> groupedMotor) {
            var stdSpec = GetStandardSpec(groupedMotor, motor => motor, () => null);
            var trqUpSpec = GetTorqueUpSpec(groupedMotor, motor => motor, () => null);

            if (stdSpec != null && stdSpec.GearReducer == GearReducer.OnlyGeared) {
                return "-";
            } else if (stdSpec != null && stdSpec.ApplicableDriveModels.Any()) {
                return CreateDisplayRecommendedInertiaRatio(
                    stdSpec.RecommendedMaxInertiaRatio,
                    stdSpec.OtherRecommendedInertiaRatios).ToString();
            } else if (trqUpSpec != null && trqUpSpec.ApplicableDriveModels.Any()) {
                return CreateDisplayRecommendedInertiaRatio(
                    trqUpSpec.RecommendedMaxInertiaRatio,
                    trqUpSpec.OtherRecommendedInertiaRatios).ToString();
            } else if (stdSpec != null && stdSpec.ApplicableDriveUnitModels.Any(du => !du.Contains("MR-J5D"))) {
                return CreateDisplayRecommendedInertiaRatio(
                    stdSpec.RecommendedMaxInertiaRatioForDriveUnit,
                    stdSpec.OtherRecommendedInertiaRatiosForDriveUnit).ToString();
            } else if (trqUpSpec != null && trqUpSpec.ApplicableDriveUnitModels.Any(du => !du.Contains("MR-J5D"))) {
                return CreateDisplayRecommendedInertiaRatio(
                    trqUpSpec.RecommendedMaxInertiaRatioForDriveUnit,
                    trqUpSpec.OtherRecommendedInertiaRatiosForDriveUnit).ToString();
            } else return "-";
        }

        /// <summary>
        /// Complements GetDisplayRecommendedMaxInertiaRatio. It shows drive-unit ratios only when
        /// some applicable drive-unit model contains "MR-J5D", and otherwise gives "-". The
        /// standard record is checked before the torque-up record. If the standard record has any
        /// drive-unit models but none contain "MR-J5D", the result is "-" and the torque-up record
        /// is never consulted.
        /// </summary>
        public static string GetDisplayRecommendedMaxInertiaRatioWithDriveUnit(IEnumerable<RotateMotorInfo> groupedMotor) {
            var stdSpec = GetStandardSpec(groupedMotor, motor => motor, () => null);
            var trqUpSpec = GetTorqueUpSpec(groupedMotor, motor => motor, () => null);

            if (stdSpec != null && stdSpec.GearReducer == GearReducer.OnlyGeared) {
                return "-";
            } else if (stdSpec != null && stdSpec.ApplicableDriveUnitModels.Any()) {
                if (!stdSpec.ApplicableDriveUnitModels.Any(du => du.Contains("MR-J5D"))) {
                    return "-";
                }

                return CreateDisplayRecommendedInertiaRatio(
                    stdSpec.RecommendedMaxInertiaRatioForDriveUnit,
                    stdSpec.OtherRecommendedInertiaRatiosForDriveUnit).ToString();
            } else if (trqUpSpec != null && trqUpSpec.ApplicableDriveUnitModels.Any()) {
                if (!trqUpSpec.ApplicableDriveUnitModels.Any(du => du.Contains("MR-J5D"))) {
                    return "-";
                }

                return CreateDisplayRecommendedInertiaRatio(
                    trqUpSpec.RecommendedMaxInertiaRatioForDriveUnit,
                    trqUpSpec.OtherRecommendedInertiaRatiosForDriveUnit).ToString();
            } else {
                return "-";
            }
        }

        /// <summary>
        /// Starts with a literal token followed by the maximum ratio. Each optional extra ratio
        /// then adds a line of its speed in rpm ("F0"), another literal token and its ratio, with
        /// the fastest speed first. Example: a maximum of 10 and extra ratios at speeds converting
        /// to 2000 and 3000 rpm give the 3000 line before the 2000 line. An empty Option adds
        /// nothing.
        /// </summary>
        private static string CreateDisplayRecommendedInertiaRatio(
            decimal recommendedMaxInertiaRatio,
            SyneRia.Core.Option<IEnumerable<OtherInertiaRatioOrMassRatio>> otherRecommendedInertiaRatios) {
            var recommendedInertiaRatioString = @"`\@MaxRotationSpeedOrLess@Colon`" + recommendedMaxInertiaRatio;
            otherRecommendedInertiaRatios.Match(
                () => { },
                v => {
                    foreach (var item in v.OrderByDescending(x => x.Speed)) {
                        recommendedInertiaRatioString += "\n" + UnitConvert.ConvertRadsToRpm(item.Speed).ToString("F0") + @"`\@RpmOrLess@Colon`" + item.Ratio;
                    }
                });

            return recommendedInertiaRatioString;
        }

        /// <summary>
        /// Reads the first record only and maps the flag to fixed text keys.
        /// </summary>
        public static string GetDisplayAbsoluteEncoder(IEnumerable<RotateMotorInfo> groupedMotor) {
            var first = groupedMotor.First();
            return first.AbsoluteEncoder ? "Supported" : "Unsupported";
        }

        public static string GetDisplayEncoderResolution(IEnumerable<RotateMotorInfo> groupedMotor) {
            var first = groupedMotor.First();
            return first.EncoderResolution.ToString();
        }

        /// <summary>
        /// Maps Option to "Available", Standard or Standard2 to "OptionYes", and any other value to
        /// "OptionNo".
        /// </summary>
        public static string GetDisplayOilSeal(IEnumerable<RotateMotorInfo> groupedMotor) {
            var first = groupedMotor.First();

            return first.OilSeal == OilSeal.Option ? "Available"
                : first.OilSeal == OilSeal.Standard || first.OilSeal == OilSeal.Standard2 ? "OptionYes"
                : "OptionNo";
        }

        public static string GetDisplayBrake(IEnumerable<RotateMotorInfo> groupedMotor) {
            var first = groupedMotor.First();
            return first.HasBrake ? "Available" : "OptionNo";
        }

        /// <summary>
        /// Any GearReducer value other than the three listed throws NotSupportedException.
        /// </summary>
        public static string GetDisplayReducer(IEnumerable<RotateMotorInfo> groupedMotor) {
            var first = groupedMotor.First();
            switch (first.GearReducer) {
                case GearReducer.Option:
                    return "Available";

                case GearReducer.OnlyGeared:
                    return "OptionYes";

                case GearReducer.Unsupport:
                    return "OptionNo";

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Only-geared rotary motors give "-". Other motors, including non-rotary ones, get "IP"
        /// followed by the two values. For example, Dustproof 6 and Waterproof 5 give "IP65".
        /// </summary>
        public static string GetDisplayIPRating(IEnumerable<MotorInfoAbs> groupedMotor) {
            var first = groupedMotor.First();

            if (first is RotateMotorInfo rotateMotor) {
                if (rotateMotor.GearReducer == GearReducer.OnlyGeared) return "-";
            }

            return @"IP" + first.Dustproof + first.Waterproof;
        }

        /// <summary>
        /// The leading "{0}…{1}…{2}" text and the backquoted tokens are emitted literally, followed
        /// by the lower value, a token, and the upper value. No formatting call fills the
        /// placeholders here.
        /// </summary>
        public static string GetDisplayTemperature(IEnumerable<IMotorInfo> groupedMotor) {
            var first = groupedMotor.First();

            if (first is RotateMotorInfo rotateMotor) {
                if (rotateMotor.GearReducer == GearReducer.OnlyGeared) return "-";
            }

            return @"{0}℃ {1} {2}℃`" + first.Temperature.LowerValue + @"`@WaveDash`" + first.Temperature.UpperValue;
        }

        public static string GetDisplayAltitude(IEnumerable<MotorInfoAbs> groupedMotor) {
            var first = groupedMotor.First();

            if (first is RotateMotorInfo rotateMotor) {
                if (rotateMotor.GearReducer == GearReducer.OnlyGeared) return "-";
            }

            // Unlike the temperature text, the altitude value comes first, followed by the literal
            // placeholder and token.
            return first.Altitude + @"{0}`@MOrLess";
        }

        public static string GetDisplayInstallation(IEnumerable<RotateMotorInfo> groupedMotor) {
            var first = groupedMotor.First();
            if (first.GearReducer == GearReducer.OnlyGeared) {
                return "-";
            } else {
                return first.Installation;
            }
        }

        /// <summary>
        /// Appends "Type" to the enum member name. A value with no defined member makes
        /// Enum.GetName return null, which leaves just "Type".
        /// </summary>
        public static string GetDisplayStructureSpec(IEnumerable<RotateMotorInfo> groupedMotor) {
            var first = groupedMotor.First();
            return Enum.GetName(typeof(StructureSpec), first.StructureSpec) + "Type";
        }

        /// <summary>
        /// The self-cooling token is always present. The liquid-cooling token is added when any
        /// record in the group uses "LiquidCooling".
        /// </summary>
        public static string GetDisplayCoolingMethod(IEnumerable<LinearMotorInfo> groupedMotor) {
            var self = @"`@SelfCooling";
            var liquid = @"`@LiquidCooling";
            if (groupedMotor.Any(motor => motor.CoolingMethod == "LiquidCooling")) {
                return @"{0}/{1}" + self + liquid;
            }

            return @"{0}" + self;
        }

        /// <summary>
        /// Only "SelfCooling" records take part. If there are none, both values are empty and the
        /// merge returns an empty string, not "-".
        /// </summary>
        public static string GetDisplayRatedThrustSelfCooling(IEnumerable<LinearMotorInfo> groupedMotor) {
            var selfGroupedMotor = groupedMotor.Where(motor => motor.CoolingMethod == "SelfCooling");

            var stdVal = GetStandardSpec(selfGroupedMotor, motor => CommonMotorCatalogHelper.ToForceFormattedString(motor.RatedThrust), () => string.Empty);
            var trqUpVal = GetTorqueUpSpec(selfGroupedMotor, motor => CommonMotorCatalogHelper.ToForceFormattedString(motor.RatedThrust), () => string.Empty);

            return GetStandardAndTorqueUpString(stdVal, trqUpVal);
        }

        /// <summary>
        /// Returns "-" when the group has no "LiquidCooling" record, and otherwise merges the
        /// liquid-cooled standard and torque-up thrust.
        /// </summary>
        public static string GetDisplayRatedThrustLiquidCooling(IEnumerable<LinearMotorInfo> groupedMotor) {
            var liquidGroupedMotor = groupedMotor.Where(motor => motor.CoolingMethod == "LiquidCooling");

            if (!liquidGroupedMotor.Any()) return "-";

            var stdVal = GetStandardSpec(liquidGroupedMotor, motor => CommonMotorCatalogHelper.ToForceFormattedString(motor.RatedThrust), () => string.Empty);
            var trqUpVal = GetTorqueUpSpec(liquidGroupedMotor, motor => CommonMotorCatalogHelper.ToForceFormattedString(motor.RatedThrust), () => string.Empty);

            return GetStandardAndTorqueUpString(stdVal, trqUpVal);
        }

        /// <summary>
        /// Uses self-cooled records only, in the same way as the self-cooling rated thrust.
        /// </summary>
        public static string GetDisplayMaxThrust(IEnumerable<LinearMotorInfo> groupedMotor) {
            var selfGroupedMotor = groupedMotor.Where(motor => motor.CoolingMethod == "SelfCooling");

            var stdVal = GetStandardSpec(selfGroupedMotor, motor => CommonMotorCatalogHelper.ToForceFormattedString(motor.MaxThrust), () => string.Empty);
            var trqUpVal = GetTorqueUpSpec(selfGroupedMotor, motor => CommonMotorCatalogHelper.ToForceFormattedString(motor.MaxThrust), () => string.Empty);

            return GetStandardAndTorqueUpString(stdVal, trqUpVal);
        }

        /// <summary>
        /// Speed text comes from ToSpeedFormattedString, with no rad/s conversion here.
        /// </summary>
        public static string GetDisplayMaxSpeed(IEnumerable<LinearMotorInfo> groupedMotor) {
            var selfGroupedMotor = groupedMotor.Where(motor => motor.CoolingMethod == "SelfCooling");
            var stdVal = GetStandardSpec(selfGroupedMotor, motor => CommonMotorCatalogHelper.ToSpeedFormattedString(motor.MaxSpeed), () => string.Empty);
            var trqUpVal = GetTorqueUpSpec(selfGroupedMotor, motor => CommonMotorCatalogHelper.ToSpeedFormattedString(motor.MaxSpeed), () => string.Empty);

            return GetStandardAndTorqueUpString(stdVal, trqUpVal);
        }

        /// <summary>
        /// Uses the first self-cooled record regardless of torque-up, and First() throws if the
        /// group has none.
        /// </summary>
        public static string GetDisplayMagneticAttractiveForce(IEnumerable<LinearMotorInfo> groupedMotor) {
            var selfGroupedMotor = groupedMotor.First(motor => motor.CoolingMethod == "SelfCooling");
            return CommonMotorCatalogHelper.ToForceFormattedString(selfGroupedMotor.MagneticAttractiveForce);
        }

        /// <summary>
        /// Mass ratios are built only from self-cooled records.
        /// </summary>
        public static string GetDisplayRecommendedMaxMassRatio(IEnumerable<LinearMotorInfo> groupedMotor) {
            var selfGroupedMotor = groupedMotor.Where(motor => motor.CoolingMethod == "SelfCooling");
            return CreateDisplayRecommendedMassRatio(selfGroupedMotor);
        }

        /// <summary>
        /// SingleOrDefault throws if the group holds more than one standard or more than one
        /// torque-up record. The text starts with a literal token followed by the maximum mass
        /// ratio.
        /// </summary>
        private static string CreateDisplayRecommendedMassRatio(IEnumerable<LinearMotorInfo> groupedMotor) {
            var recommendadMsasRatioString = @"`\@MaxSpeedOrLess@Colon`";
            var standardSpec = groupedMotor.SingleOrDefault(motor => !motor.IsTorqUp);
            var torqueUpSpec = groupedMotor.SingleOrDefault(motor => motor.IsTorqUp);

            // With both variants present, the torque-up value is added in parentheses only when it
            // differs. For example, 10 and 15 give "10(15)", while 10 and 10 give "10".
            if (standardSpec != null && torqueUpSpec != null) {
                recommendadMsasRatioString += $"{standardSpec.RecommendedMaxMassRatio}";
                if (standardSpec.RecommendedMaxMassRatio != torqueUpSpec.RecommendedMaxMassRatio) {
                    recommendadMsasRatioString += $"({torqueUpSpec.RecommendedMaxMassRatio})";
                }

                var stdRatios = standardSpec.OtherRecommendedMassRatios.GetOr(() => Enumerable.Empty<OtherInertiaRatioOrMassRatio>());
                var trustRatios = torqueUpSpec.OtherRecommendedMassRatios.GetOr(() => Enumerable.Empty<OtherInertiaRatioOrMassRatio>());

                // Both lists are sorted fastest first and paired by position. Zip stops at the
                // shorter list, so extra speeds on either side are not shown. Each line takes its
                // speed from the standard entry, and the torque-up ratio is appended in
                // parentheses only when it differs.
                foreach (var item in stdRatios.OrderByDescending(x => x.Speed).Zip(trustRatios.OrderByDescending(x => x.Speed), (std, thrust) => new { std, thrust })) {
                    recommendadMsasRatioString += $"\n{CommonMotorCatalogHelper.ToSpeedFormattedString(item.std.Speed)}" + @"`\@MsOrLess@Colon`" + $"{item.std.Ratio}";
                    if (item.std.Ratio != item.thrust.Ratio) {
                        recommendadMsasRatioString += $"({item.thrust.Ratio})";
                    }
                }
            } else if (standardSpec != null && torqueUpSpec == null) {
                recommendadMsasRatioString += $"{standardSpec.RecommendedMaxMassRatio}";

                var ratios = standardSpec.OtherRecommendedMassRatios.GetOr(() => Enumerable.Empty<OtherInertiaRatioOrMassRatio>());
                foreach (var item in ratios.OrderByDescending(x => x.Speed)) {
                    recommendadMsasRatioString += $"\n{CommonMotorCatalogHelper.ToSpeedFormattedString(item.Speed)}" + @"`\@MsOrLess@Colon`" + $"{item.Ratio}";
                }
            } else {
                // In this branch only torque-up data is shown, so the maximum ratio and every
                // per-speed ratio are put in parentheses.
                recommendadMsasRatioString += $"({torqueUpSpec.RecommendedMaxMassRatio})";

                var ratios = torqueUpSpec.OtherRecommendedMassRatios.GetOr(() => Enumerable.Empty<OtherInertiaRatioOrMassRatio>());
                foreach (var item in ratios.OrderByDescending(x => x.Speed)) {
                    recommendadMsasRatioString += $"\n{CommonMotorCatalogHelper.ToSpeedFormattedString(item.Speed)}" + @"`\@MsOrLess@Colon`" + $"({item.Ratio})";
                }
            }

            return recommendadMsasRatioString;
        }

        /// <summary>
        /// Like the magnetic attractive force, this uses the first self-cooled record and throws
        /// when there is none.
        /// </summary>
        public static string GetDisplayMoverMass(IEnumerable<LinearMotorInfo> groupedMotor) {
            var selfGroupedMotor = groupedMotor.First(motor => motor.CoolingMethod == "SelfCooling");
            return CommonMotorCatalogHelper.ToMassFormattedString(selfGroupedMotor.MoverMass);
        }
    }
}
