/*
 * Builds the tables and numbered footnotes that present one family of motor series as a catalog.
 * The constructor reads the motor type from the first input series and takes one of three paths:
 * rotary or direct-drive servo, linear servo, or inverter-type motors. Each path flattens and
 * orders the series' motor lists, then builds one motor table, the reducer tables that path
 * supports and one footnote list. Every table builder pairs a list of column templates (a lambda
 * for the cell plus header strings) with a helper that turns templates and motors into a
 * DataTable. Reducer kinds a path does not fill get the shared EmptyCatalogTable, and each Has
 * property checks its table for rows.
 */
using ModelService.Component.MModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ModelService.Component.Catalog
{
    /// <summary>
    /// All table and annotation properties are assigned only in the constructor; the Has properties
    /// are recomputed from those tables on every read.
    /// </summary>
    public class MotorCatalog : ICatalog
    {
        /// <summary>
        /// The input must hold at least one series, because First() throws
        /// InvalidOperationException on an empty sequence. The first series alone decides the motor
        /// type. For a motor type outside the three handled groups, no branch runs and every table
        /// and annotation property stays null.
        /// </summary>
        public MotorCatalog(IEnumerable<IMotorSeriesInfo> motorSeriesInfoList)
        {
            var motorType = motorSeriesInfoList.First().MotorType;
            // This name labels the model-name column in the servo paths; the inverter path does
            // not use it and takes the name from its own first series instead.
            var seriesName = motorSeriesInfoList.First().SeriesName;

            if (motorType == MotorType.RotaryServo || motorType == MotorType.DirectDrive)
            {
                // Series flagged as connected to a boost-type simple converter are dropped first,
                // so neither their motors nor their torque-up or voltage flags reach the tables or
                // footnotes.
                var rotateMotorSeriesList = motorSeriesInfoList.OfType<RotateMotorSeries>().Where(series => !series.IsConnectedToBoostTypeSimpleconveter);
                // Every step is order-preserving. OrderBy on a bool puts IsTorqUp false before
                // true. The second OrderBy sorts all motors by Output and keeps that series order
                // among equal outputs. GroupBy keeps keys in order of first appearance and
                // elements in input order. Example: a name offered at 0.4 by a normal series and
                // at 0.4 by a torque-up series forms one group, and the normal series' entry comes
                // first. Groups are listed by their lowest Output.
                var groupedMotorList = rotateMotorSeriesList.OrderBy(ms => ms.IsTorqUp).SelectMany(ms => ms.MotorList).OfType<RotateMotorInfo>().OrderBy(mi => mi.Output).GroupBy(mi => mi.Name);
                // Keeps one representative per motor name, the first element of each group as
                // ordered above. The reducer tables and footnotes use these representatives, while
                // the motor table gets the whole groups. Both variables are deferred LINQ queries,
                // so each helper that enumerates them reruns the filtering, sorting and grouping.
                var motorList = groupedMotorList.Select(g => g.First());
                this.MotorCatalogTable = CreateRotateSvMotorCatalog(seriesName, groupedMotorList);
                // The three servo reducer tables use the same representatives and column layout
                // and differ only in the ReducerType handed on to CreateSvReducerDataTable.
                this.G1ReducerCatalogTable = CreateSvReducerCatalog(seriesName, motorList, ReducerType.G1);
                this.G5ReducerCatalogTable = CreateSvReducerCatalog(seriesName, motorList, ReducerType.G5);
                this.G7ReducerCatalogTable = CreateSvReducerCatalog(seriesName, motorList, ReducerType.G7);
                // Kinds this branch never fills point at the shared empty table instead of staying
                // null, so the Has properties read false rather than failing.
                this.G0ReducerCatalogTable = EmptyCatalogTable;
                this.GeardMotorReducerCatalogTable = EmptyCatalogTable;
                // Footnotes see the filtered series, so flags on boost-connected series never add
                // a note.
                this.MotorCatalogAnnotations = CreateRotateSvMotorCatalogAnnotations(rotateMotorSeriesList, motorList);
            }
            else if(motorType == MotorType.LinearServo)
            {
                // No converter filter is applied on the linear path; every LinearMotorSeries in
                // the input is used.
                var linearMotorSeriesList = motorSeriesInfoList.OfType<LinearMotorSeries>();
                var coolingMethodPriority = new List<string> { "SelfCooling", "LiquidCooling" };// 自冷優先のため昇順
                // Series are ordered by IsTorqUp false first, then by CoolingMethod in descending
                // string order, which under the default comparer puts SelfCooling ahead of
                // LiquidCooling. Motors are then sorted stably by MotorSizePriority and grouped by
                // Name, so each group lists one name's entries in that combined order.
                var groupedMotorList = linearMotorSeriesList.OrderBy(ms => ms.IsTorqUp).ThenByDescending(ms => ms.CoolingMethod).SelectMany(ms => ms.MotorList).OfType<LinearMotorInfo>().OrderBy(mi => mi.MotorSizePriority).GroupBy(mi => mi.Name);
                // True when no linear series reports LiquidCooling, and also when there are no
                // linear series at all. It decides whether the rated-thrust column has a plain
                // heading or is the self-cooling half of a self/liquid pair.
                var supportOnlySelfCooling = !linearMotorSeriesList.Any(motorSeries => motorSeries.CoolingMethod == "LiquidCooling");
                // Unlike the rotary path, the whole groups go only to the motor table; no
                // representatives are taken, because no reducer tables are built here.
                this.MotorCatalogTable = CreateLinearSvMotorCatalog(seriesName, supportOnlySelfCooling, groupedMotorList);
                this.G1ReducerCatalogTable = EmptyCatalogTable;
                this.G5ReducerCatalogTable = EmptyCatalogTable;
                this.G7ReducerCatalogTable = EmptyCatalogTable;
                this.G0ReducerCatalogTable = EmptyCatalogTable;
                this.GeardMotorReducerCatalogTable = EmptyCatalogTable;
                this.MotorCatalogAnnotations = CreateLinearSvMotorCatalogAnnotations(linearMotorSeriesList);
            }
            else if(motorType == MotorType.InductionInv ||motorType == MotorType.IPMInv || motorType == MotorType.SensorlessServo || motorType == MotorType.SynRM)
            {
                // このクラスで着目する情報はMotorInfoの共通フィールドのみであるため、InvMotorSeriesの具体的な型が分からなくても処理ができる。そのため、ISeriesInfoをIList<InvMotorInfo>に変換して動いている。ここをListにして、ModelとしてInduを持たせている理由は今後もっと詳細に情報を持たせて差異化したい機能が出てくる可能性を考えてみただけ
                var invMotorSeriesList = motorSeriesInfoList.OfType<InvMotorSeries>();
                // Unlike the servo paths, inverter-type motors are neither grouped nor
                // deduplicated. Every InvMotorInfo from every InvMotorSeries becomes its own
                // entry, sorted by Output.
                var motorList = (from ms in invMotorSeriesList from mi in ms.MotorList.OfType<InvMotorInfo>() orderby mi.Output select mi);

                // Only this first inverter series supplies the series-level inputs: name trimming,
                // reducer type, torque limit, installation and the footnotes. Other series
                // contribute motors only. First() throws if the input holds no InvMotorSeries even
                // though the motor type matched.
                var invMotorSeries = invMotorSeriesList.First();
                this.MotorCatalogTable = CreateInvSsvMotorCatalog(invMotorSeries, motorList);
                this.G1ReducerCatalogTable = EmptyCatalogTable;
                this.G5ReducerCatalogTable = EmptyCatalogTable;
                this.G7ReducerCatalogTable = EmptyCatalogTable;
                // Both the G0 and geared-motor tables are requested. CreateInvSsvReducerCatalog
                // returns the empty table unless the series' ReducerType equals the kind asked
                // for, so only the matching kind gets rows.
                this.G0ReducerCatalogTable = CreateInvSsvReducerCatalog(invMotorSeries, motorList, ReducerType.G0);
                this.GeardMotorReducerCatalogTable = CreateInvSsvReducerCatalog(invMotorSeries, motorList, ReducerType.GearedMotor);
                this.MotorCatalogAnnotations = CreateInvSsvMotorCatalogAnnotations(invMotorSeries);

            }
        }

        /// <summary>
        /// MR-J5用のモータ・減速機一覧
        /// </summary>
        public DataTable MotorCatalogTable { get; }

        /// <summary>
        /// MR-J5用のG1減速機一覧
        /// </summary>
        public DataTable G1ReducerCatalogTable { get; }

        /// <summary>
        /// MR-J5用のG5減速機一覧
        /// </summary>
        public DataTable G5ReducerCatalogTable { get; }

        /// <summary>
        /// MR-J5用のG7減速機一覧
        /// </summary>
        public DataTable G7ReducerCatalogTable { get; }

        /// <summary>
        /// MR-J5用のG0減速機一覧
        /// </summary>
        public DataTable G0ReducerCatalogTable { get; }

        /// <summary>
        /// MR-J5用の減速機付きモータ減速機一覧
        /// </summary>
        public DataTable GeardMotorReducerCatalogTable { get; }

        /// <summary>
        /// MR-J5用のモータカタログの注釈
        /// </summary>
        public IEnumerable<string> MotorCatalogAnnotations { get; }

        /// <summary>
        /// True when the table holds at least one row; for a kind set to EmptyCatalogTable this is
        /// false.
        /// </summary>
        public bool HasG1Reducer => this.G1ReducerCatalogTable.AsEnumerable().Any();

        public bool HasG5Reducer => this.G5ReducerCatalogTable.AsEnumerable().Any();

        public bool HasG7Reducer => this.G7ReducerCatalogTable.AsEnumerable().Any();

        public bool HasG0Reducer => this.G0ReducerCatalogTable.AsEnumerable().Any();

        public bool HasGeardMotorReducer => this.GeardMotorReducerCatalogTable.AsEnumerable().Any();

        /// <summary>
        /// True when any of the five reducer tables has rows; evaluation stops at the first one
        /// that does.
        /// </summary>
        public bool HasReducer => this.HasG1Reducer || this.HasG5Reducer || this.HasG7Reducer || this.HasG0Reducer || this.HasGeardMotorReducer;

        /// <summary>
        /// Builds the rotary servo motor table, with one template call per name group. The four
        /// values computed first only choose header text, not cell values. groupedMotorList.First()
        /// throws on an empty sequence, so the rotary path needs at least one matching motor after
        /// filtering.
        /// </summary>
        private static DataTable CreateRotateSvMotorCatalog(string seriesName, IEnumerable<IEnumerable<RotateMotorInfo>> groupedMotorList)
        {
            // When true, the standard inertia column is headed Standard so that it pairs with the
            // following WithBrake column under the shared InertiaMoment entry; otherwise it keeps
            // the plain InertiaMoment heading.
            var containsBrakeMotor = MotorInfoHelper.ContainsBrakeMotor(groupedMotorList.First());
            // When any group carries drive-unit inertia data, the recommended inertia ratio column
            // is split. Its second header entry becomes the valid drive series names, and the next
            // column is headed with the valid drive-unit series names.
            var supportsInertiaForDriveUnit = MotorInfoHelper.ContainsInertiaForDriveUnit(groupedMotorList);
            var validDriveSeriesNames = MotorInfoHelper.ValidDriveSeriesNames(groupedMotorList);
            var validDriveUnitSeriesNames = MotorInfoHelper.ValidDriveUnitSeriesNames(groupedMotorList);

            // Each template pairs a lambda that turns one name group into a cell with a
            // three-entry header list. The drive-model templates pass the same prefix both to
            // GetDisplayDrives and as the third header entry, one template per prefix. A third
            // entry is either a bracketed unit, a "[{0}]`@..." pattern, or the same key repeated.
            var catalogTemplate = new List<RotateSvMotorCatalogTemplate>
            {
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayName(motors, seriesName),
                    new List<string>{ "MotorModelName", "MotorModelName", seriesName }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J5-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J5-" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J5W2-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J5W2-" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J5W3-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J5W3-" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J5D1-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J5D1-" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J5D2-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J5D2-" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J5D3-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J5D3-" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-JET-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-JET-" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J4-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J4-" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J4W2-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J4W2-" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J4W3-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J4W3-" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-JE-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-JE-" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-JN-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-JN-" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayRatedOutput(motors),
                    new List<string>{ "RatedOutput", "RatedOutput", "[kW]" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayRatedTorque(motors),
                    new List<string>{ "RatedTorque", "RatedTorque", "[N・m]" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayMaxTorque(motors),
                    new List<string>{ "MaxTorque", "MaxTorque", "[N・m]" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayRatedRotateSpeed(motors),
                    new List<string>{ "RatedRotationSpeed", "RatedRotationSpeed", "[r/min]" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayMaxRotateSpeed(motors),
                    new List<string>{ "MaxRotationSpeed", "MaxRotationSpeed", "[r/min]" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayMotorInertia(motors),
                    new List<string>{ "InertiaMoment", containsBrakeMotor ? "Standard" : "InertiaMoment", "[×10⁻⁴ kg・m²]" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayMotorInertiaWithBrake(motors),
                    new List<string>{ "InertiaMoment", "WithBrake", "[×10⁻⁴ kg・m²]" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayRecommendedMaxInertiaRatio(motors),
                    new List<string>{ "CATALOG_RecommendedMaxInertiaRatio", supportsInertiaForDriveUnit ? validDriveSeriesNames : "CATALOG_RecommendedMaxInertiaRatio", "[{0}]`@TimesOrLess" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayRecommendedMaxInertiaRatioWithDriveUnit(motors),
                    new List<string>{ "CATALOG_RecommendedMaxInertiaRatio", validDriveUnitSeriesNames, "[{0}]`@TimesOrLess" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayAbsoluteEncoder(motors),
                    new List<string>{ "AbsoluteEncoder", "AbsoluteEncoder", "AbsoluteEncoder" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayEncoderResolution(motors),
                    new List<string>{ "EncoderResolution", "EncoderResolution", "[bit]" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayOilSeal(motors),
                    new List<string>{ "OilSeal", "OilSeal", "OilSeal" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayBrake(motors),
                    new List<string>{ "BrakeOption", "BrakeOption", "BrakeOption" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayReducer(motors),
                    new List<string>{ "Gear", "Gear", "Gear" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayIPRating(motors),
                    new List<string>{ "IPRating", "IPRating", "IPRating" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayTemperature(motors),
                    new List<string>{ "CATALOG_AmbientTemperature", "CATALOG_AmbientTemperature", "CATALOG_AmbientTemperature"}),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayAltitude(motors),
                    new List<string>{ "CATALOG_Altitude", "CATALOG_Altitude", "CATALOG_Altitude" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayInstallation(motors),
                    new List<string>{ "Mounting", "Mounting", "Mounting" }),
                new RotateSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayStructureSpec(motors),
                    new List<string>{ "StructureSpec", "StructureSpec", "StructureSpec" }),
            };

            // ToList materialises the deferred grouping once, so the helper gets a fixed list of
            // groups rather than a query it would rerun.
            return SvMotorCatalogHelper.CreateSvMotorDataTable(catalogTemplate, groupedMotorList.ToList());
        }

        /// <summary>
        /// Follows the rotary scheme, but with cooling, thrust, speed, magnetic attractive force
        /// and mass columns in place of torque and inertia. No header depends on brake or
        /// drive-unit data.
        /// </summary>
        private static DataTable CreateLinearSvMotorCatalog(string seriesName, bool supportOnlySelfCooling, IEnumerable<IEnumerable<LinearMotorInfo>> groupedMotorList)
        {
            // When supportOnlySelfCooling is false, the two rated-thrust columns share the
            // RatedThrust entry and are headed SelfCooling and LiquidCooling. When it is true, the
            // first column keeps the plain RatedThrust heading.
            var catalogTemplate = new List<LinearSvMotorCatalogTemplate>
            {
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayName(motors, seriesName),
                    new List<string>{ "MotorModelName", "MotorModelName", seriesName }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J5-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J5-" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J5W2-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J5W2-" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J5W3-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J5W3-" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J5D1-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J5D1-" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J5D2-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J5D2-" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J5D3-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J5D3-" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-JET-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-JET-" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J4-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J4-" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J4W2-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J4W2-" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-J4W3-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-J4W3-" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-JE-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-JE-" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayDrives(motors, "MR-JN-"),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "MR-JN-" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayCoolingMethod(motors),
                    new List<string>{ "CoolingMethod", "CoolingMethod", "CoolingMethod" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayRatedThrustSelfCooling(motors),
                    new List<string>{ "RatedThrust", supportOnlySelfCooling ? "RatedThrust" : "SelfCooling", "[N]" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayRatedThrustLiquidCooling(motors),
                    new List<string>{ "RatedThrust", "LiquidCooling", "[N]" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayMaxThrust(motors),
                    new List<string>{ "MaxThrust", "MaxThrust", "[N]" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayMaxSpeed(motors),
                    new List<string>{ "MaxSpeed", "MaxSpeed", "[m/s]" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayMagneticAttractiveForce(motors),
                    new List<string>{ "MagneticAttractiveForce", "MagneticAttractiveForce", "[N]" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayRecommendedMaxMassRatio(motors),
                    new List<string>{ "RecommendedMaxMassRatio", "RecommendedMaxMassRatio", "[{0}]`@TimesOrLess" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayMoverMass(motors),
                    new List<string>{ "PrimarySideMass", "PrimarySideMass", "[kg]" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayIPRating(motors),
                    new List<string>{ "IPRating", "IPRating", "IPRating" }),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayTemperature(motors),
                    new List<string>{ "CATALOG_AmbientTemperature", "CATALOG_AmbientTemperature", "CATALOG_AmbientTemperature"}),
                new LinearSvMotorCatalogTemplate(
                    motors => SvMotorCatalogHelper.GetDisplayAltitude(motors),
                    new List<string>{ "CATALOG_Altitude", "CATALOG_Altitude", "CATALOG_Altitude" })
            };

            // The grouped query is materialised once here, as in the rotary builder.
            return SvMotorCatalogHelper.CreateSvMotorDataTable(catalogTemplate, groupedMotorList.ToList());
        }

        /// <summary>
        /// Builds one reducer table for rotary servo motors. Lambdas receive the motor, the reducer
        /// series and one reducer. Name and output come from the motor, and inertia comes from the
        /// motor with the reducer. Ratio, permissible inertia ratio, mounting direction and speed
        /// come from the reducer, while installation, torque limit and IP rating come from the
        /// reducer series.
        /// </summary>
        private static DataTable CreateSvReducerCatalog(string seriesName, IEnumerable<RotateMotorInfo> motorList, ReducerType targetReducer)
        {
            // Here the brake check covers every representative, and it only switches the first
            // inertia heading between Standard and InertiaMoment.
            var containsBrakeMotor = MotorInfoHelper.ContainsBrakeMotor(motorList);

            // The torque-limit column's third header entry is the key MaxTorqueUnitWithGear rather
            // than a bracketed unit like the motor table's torque column.
            var catalogTemplate = new List<SvReducerCatalogTemplate>
            {
                new SvReducerCatalogTemplate(
                    (motor, reducerSeries, reducer) => SvReducerCatalogHelper.GetDisplayName(motor, seriesName),
                    new List<string>{ "MotorModelName", "MotorModelName", seriesName }),
                new SvReducerCatalogTemplate(
                    (motor, reducerSeries, reducer) => SvReducerCatalogHelper.GetDisplayRatedOutput(motor),
                    new List<string>{ "RatedOutput", "RatedOutput", "[kW]" }),
                new SvReducerCatalogTemplate(
                    (motor, reducerSeries, reducer) => SvReducerCatalogHelper.GetDisplayReductionRatio(reducer),
                    new List<string>{ "ReductionRatio", "ReductionRatio", "ReductionRatio" }),
                new SvReducerCatalogTemplate(
                    (motor, reducerSeries, reducer) => SvReducerCatalogHelper.GetDisplayActualReductionRatio(reducer),
                    new List<string>{ "ActualReductionRatio", "ActualReductionRatio", "ActualReductionRatio" }),
                new SvReducerCatalogTemplate(
                    (motor, reducerSeries, reducer) => SvReducerCatalogHelper.GetDisplayMotorInertia(motor, reducer),
                    new List<string>{ "InertiaMoment", containsBrakeMotor ? "Standard" : "InertiaMoment", "[×10⁻⁴ kg・m²]" }),
                new SvReducerCatalogTemplate(
                    (motor, reducerSeries, reducer) => SvReducerCatalogHelper.GetDisplayMotorInertiaWithBrake(motor, reducer),
                    new List<string>{ "InertiaMoment", "WithBrake", "[×10⁻⁴ kg・m²]" }),
                new SvReducerCatalogTemplate(
                    (motor, reducerSeries, reducer) => SvReducerCatalogHelper.GetDisplayRecommendedMaxInertiaRatio(reducer),
                    new List<string>{ "PermissibleLoadToMotorInertia", "PermissibleLoadToMotorInertia", "[{0}]`@TimesOrLess" }),
                new SvReducerCatalogTemplate(
                    (motor, reducerSeries, reducer) => SvReducerCatalogHelper.GetDisplayMountDirection(reducer),
                    new List<string>{ "MountingDirection", "MountingDirection", "MountingDirection" }),
                new SvReducerCatalogTemplate(
                    (motor, reducerSeries, reducer) => SvReducerCatalogHelper.GetDisplayInstallation(reducerSeries),
                    new List<string>{ "Mounting", "Mounting", "Mounting" }),
                new SvReducerCatalogTemplate(
                    (motor, reducerSeries, reducer) => SvReducerCatalogHelper.GetDisplayMaxTorqueLimit(reducerSeries),
                    new List<string>{ "MaxTorque", "MaxTorque", "MaxTorqueUnitWithGear" }),
                new SvReducerCatalogTemplate(
                    (motor, reducerSeries, reducer) => SvReducerCatalogHelper.GetDisplayMaxRotateSpeed(reducer),
                    new List<string>{ "MaxRotationSpeed", "MaxRotationSpeed", "[r/min]" }),
                new SvReducerCatalogTemplate(
                    (motor, reducerSeries, reducer) => SvReducerCatalogHelper.GetDisplayIPRating(reducerSeries),
                    new List<string>{ "IPRating", "IPRating", "IPRating" }),
            };

            // targetReducer goes to the helper with the materialised motor list. The templates
            // never read it, so G1, G5 and G7 share this column layout.
            return SvReducerCatalogHelper.CreateSvReducerDataTable(catalogTemplate, motorList.ToList(), targetReducer);
        }

        /// <summary>
        /// Builds the inverter-type motor table with one template call per motor rather than per
        /// name group. Series-level values come from the single series passed in.
        /// </summary>
        private static DataTable CreateInvSsvMotorCatalog(InvMotorSeries motorSeries, IEnumerable<InvMotorInfo> motorList)
        {
            // Series names containing "r/min" are cut at the first space. Example: a name such as
            // "ABC 1800r/min" becomes "ABC". A name without "r/min" is kept whole, and one with
            // "r/min" but no space also comes back whole from Split.
            var seriesName = motorSeries.SeriesName.Contains("r/min") ? motorSeries.SeriesName.Split(' ')[0] : motorSeries.SeriesName;
            var containsBrakeMotor = MotorInfoHelper.ContainsBrakeMotor(motorList);
            // The Standard headings for speed and inertia are used only when the series is a
            // sensorless servo and the list holds a brake motor. Other inverter types keep the
            // plain headings even with brake motors.
            var isSensorlessServo = motorSeries.MotorType == MotorType.SensorlessServo;

            // The model-name column's third header entry is the trimmed series name only when the
            // series reports an output symbol in its motor names; otherwise it is the plain key.
            // GetDisplayDrives takes no arguments here, so that cell does not depend on the motor
            // passed to the lambda.
            var catalogTemplate = new List<InvSsvMotorCatalogTemplate>
            {
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayName(motor, seriesName),
                    new List<string>{ "MotorModelName", "MotorModelName", motorSeries.ContainsOutputSymbolInMotorName ? seriesName : "MotorModelName" }),
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayDrives(),
                    new List<string>{ "ApplicableDriveModelName", "ApplicableDriveModelName", "ApplicableDriveModelName" }),
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayRatedOutput(motor),
                    new List<string>{ "RatedOutput", "RatedOutput", "[kW]" }),
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayRatedTorque(motorSeries, motor),
                    new List<string>{ "RatedTorque", "RatedTorque", "[N・m]" }),
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayMaxTorque(motorSeries, motor),
                    new List<string>{ "MaxTorque", "MaxTorque", "[N・m]" }),
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayRatedRotateSpeed(motorSeries, motor),
                    new List<string>{ "RatedRotationSpeed", "RatedRotationSpeed", "[r/min]" }),
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayMaxRotateSpeed(motorSeries, motor),
                    new List<string>{ "MaxRotationSpeed", containsBrakeMotor && isSensorlessServo ? "Standard" : "MaxRotationSpeed", "[r/min]" }),
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayMaxRotateSpeedWithBrake(motorSeries, motor),
                    new List<string>{ "MaxRotationSpeed", "WithBrake", "[r/min]"}),
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayMotorInertia(motor),
                    new List<string>{ "InertiaMoment", containsBrakeMotor && isSensorlessServo ? "Standard" : "InertiaMoment", "[×10⁻⁴ kg・m²]" }),
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayMotorInertiaWithBrake(motorSeries, motor),
                    new List<string>{ "InertiaMoment", "WithBrake", "[×10⁻⁴ kg・m²]" }),
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayBrake(motor),
                    new List<string>{ "BrakeOption", "BrakeOption", "BrakeOption" }),
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayReducer(motor),
                    new List<string>{ "Gear", "Gear", "Gear" }),
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayIPRating(motor),
                    new List<string>{ "IPRating", "IPRating", "IPRating" }),
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayTemperature(motor),
                    new List<string>{ "CATALOG_AmbientTemperature", "CATALOG_AmbientTemperature", "CATALOG_AmbientTemperature"}),
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayAltitude(motorSeries),
                    new List<string>{ "CATALOG_Altitude", "CATALOG_Altitude", "CATALOG_Altitude" }),
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayInstallation(motorSeries),
                    new List<string>{ "Mounting", "Mounting", "Mounting" }),
                new InvSsvMotorCatalogTemplate(
                    motor => InvSsvMotorCatalogHelper.GetDisplayMotorEfficiency(motor),
                    new List<string>{ "MotorEfficiency", "MotorEfficiency", "MotorEfficiency" }),
            };

            // The ordered motor query is materialised once before the helper builds the rows.
            return InvSsvMotorCatalogHelper.CreateInvSsvMotorDataTable(catalogTemplate, motorList.ToList());
        }

        /// <summary>
        /// Builds the G0 or geared-motor table for the first inverter series. The name trimming and
        /// Standard heading rules match CreateInvSsvMotorCatalog.
        /// </summary>
        private static DataTable CreateInvSsvReducerCatalog(InvMotorSeries motorSeries,  IEnumerable<InvMotorInfo> motorList, ReducerType targetReducer)
        {
            // Returns the shared empty table before any templates are built whenever the series'
            // ReducerType differs from the requested kind.
            if (motorSeries.ReducerType != targetReducer) return EmptyCatalogTable;

            var seriesName = motorSeries.SeriesName.Contains("r/min") ? motorSeries.SeriesName.Split(' ')[0] : motorSeries.SeriesName;
            var containsBrakeMotor = MotorInfoHelper.ContainsBrakeMotor(motorList);
            var isSensorlessServo = motorSeries.MotorType == MotorType.SensorlessServo;

            // Lambdas take the motor and one reducer but no reducer series. Installation and
            // torque limit come from the captured motor series, and mounting direction takes no
            // input at all.
            var catalogTemplate = new List<InvSsvReducerCatalogTemplate>
            {
                new InvSsvReducerCatalogTemplate(
                    (motor, reducer) => InvSsvReducerCatalogHelper.GetDisplayName(motor, seriesName),
                    new List<string>{ "MotorModelName", "MotorModelName", motorSeries.ContainsOutputSymbolInMotorName ? seriesName : "MotorModelName" }),
                new InvSsvReducerCatalogTemplate(
                    (motor, reducer) => InvSsvReducerCatalogHelper.GetDisplayRatedOutput(motor),
                    new List<string>{ "RatedOutput", "RatedOutput", "[kW]" }),
                new InvSsvReducerCatalogTemplate(
                    (motor, reducer) => InvSsvReducerCatalogHelper.GetDisplayReductionRatio(reducer),
                    new List<string>{ "ReductionRatio", "ReductionRatio", "ReductionRatio" }),
                new InvSsvReducerCatalogTemplate(
                    (motor, reducer) => InvSsvReducerCatalogHelper.GetDisplayActualReductionRatio(reducer),
                    new List<string>{ "ActualReductionRatio", "ActualReductionRatio", "ActualReductionRatio" }),
                new InvSsvReducerCatalogTemplate(
                    (motor, reducer) => InvSsvReducerCatalogHelper.GetDisplayMotorInertia(motor, reducer),
                    new List<string>{ "InertiaMoment", containsBrakeMotor && isSensorlessServo ? "Standard" : "InertiaMoment", "[×10⁻⁴ kg・m²]" }),
                new InvSsvReducerCatalogTemplate(
                    (motor, reducer) => InvSsvReducerCatalogHelper.GetDisplayMotorInertiaWithBrake(motorSeries, motor, reducer),
                    new List<string>{ "InertiaMoment", "WithBrake", "[×10⁻⁴ kg・m²]" }),
                new InvSsvReducerCatalogTemplate(
                    (motor, reducer) => InvSsvReducerCatalogHelper.GetDisplayMountDirection(),
                    new List<string>{ "MountingDirection", "MountingDirection", "MountingDirection" }),
                new InvSsvReducerCatalogTemplate(
                    (motor, reducer) => InvSsvReducerCatalogHelper.GetDisplayInstallation(motorSeries),
                    new List<string>{ "Mounting", "Mounting", "Mounting" }),
                new InvSsvReducerCatalogTemplate(
                    (motor, reducer) => InvSsvReducerCatalogHelper.GetDisplayMaxTorqueLimit(motorSeries),
                    new List<string>{ "MaxTorque", "MaxTorque", "MaxTorqueUnitWithGear" }),
            };

            // Unlike the servo reducer helper, this one receives the motor series instead of
            // targetReducer, because the kind was already matched at the top.
            return InvSsvReducerCatalogHelper.CreateInvSsvReducerDataTable(catalogTemplate, motorSeries, motorList.ToList());
        }

        /// <summary>
        /// Builds the footnote list for rotary servo catalogs. Series flags are read from the
        /// filtered series list, and motor checks run over the one-per-name representatives.
        /// </summary>
        private static IEnumerable<string> CreateRotateSvMotorCatalogAnnotations(IEnumerable<RotateMotorSeries> motorSeriesList, IEnumerable<RotateMotorInfo> motorList)
        {
            var annotations = new List<string>();
            // annotationNum counts only notes actually added, so footnotes are numbered 1, 2, 3 in
            // check order with no gaps. Example: with no torque-up series, no geared-only list and
            // no name match, a 400 V match gets number 1.
            var annotationNum = 0;

            // ランク上げモデル
            if (motorSeriesList.Any(motorSeries => motorSeries.IsTorqUp))
            {
                // The torque-up note comes first whenever it applies, so it always carries number
                // 1.
                annotationNum++;
                annotations.Add(GetFormattedAnnotation(annotationNum, "CatalogAnnotation_RankUpCombination"));
            }

            //ギア付モータの最大トルク制限
            if (motorList.Any(motor => motor.HasReducer) && motorSeriesList.Any(motorSeries => motorSeries.IsTorqUp))
            {
                // Requires both a representative with a reducer and a torque-up series, so a
                // geared list without torque-up series adds nothing here.
                annotationNum++;
                annotations.Add(GetFormattedAnnotation(annotationNum, "CatalogAnnotation_MaxTorqueGearLimitation"));
            }

            // 減速機モデルのみ
            if (motorList.All(motor => motor.GearReducer == GearReducer.OnlyGeared))
            {
                // All returns true for an empty motorList, so an empty list also adds this note.
                annotationNum++;
                annotations.Add(GetFormattedAnnotation(annotationNum, "CatalogAnnotation_MRJNConnectionLimitation"));
            }

            // HK-ST152(B)フランジ／HK-ST1524(B/BB)フランジの場合のみ表記
            if (motorList.Any(motor => motor.Name == "HK-ST152"))
            {
                // Name checks use exact equality, so this note appears only when a
                // representative's Name equals the string, not when a name merely starts with it.
                annotationNum++;
                annotations.Add(GetFormattedAnnotation(annotationNum, "CatalogAnnotation_HKST152OnlyWithGear"));
            }
            
            // Independent of the previous check: a list holding both names gets two notes with
            // consecutive numbers.
            if (motorList.Any(motor => motor.Name == "HK-ST1524"))
            {
                annotationNum++;
                annotations.Add(GetFormattedAnnotation(annotationNum, "CatalogAnnotation_HKST1524OnlyWithGear"));
            }

            // HK-SN・HK-KNの400V機種は特殊仕様の場合のみ表記  
            if (motorSeriesList.Any(seriesName => seriesName.MotorSeriesName == "HK-SN" && seriesName.PowerSupplyVoltage == 400) || motorSeriesList.Any(seriesName => seriesName.MotorSeriesName == "HK-KN" && seriesName.PowerSupplyVoltage == 400))
            {
                // A match on either series name at 400 V adds one note, not one per match.
                annotationNum++;
                annotations.Add(GetFormattedAnnotation(annotationNum, "CatalogAnnotation_SpecialSpecification"));
            }

            // Returns the list even when no check passed, so callers receive an empty sequence
            // rather than null.
            return annotations;
        }

        /// <summary>
        /// Only the torque-up note applies to linear catalogs, so the result holds at most one
        /// entry, numbered 1.
        /// </summary>
        private static IEnumerable<string> CreateLinearSvMotorCatalogAnnotations(IEnumerable<LinearMotorSeries> motorSeriesList)
        {
            var annotations = new List<string>();
            var annotationNum = 0;

            // ランク上げモデル
            if (motorSeriesList.Any(motorSeries => motorSeries.IsTorqUp))
            {
                annotationNum++;
                annotations.Add(GetFormattedAnnotation(annotationNum, "CatalogAnnotation_RankUpCombination"));
            }

            return annotations;
        }

        /// <summary>
        /// Checks substrings of the first series' name only. Both checks can match, giving notes
        /// numbered 1 and 2 in the order written.
        /// </summary>
        private static IEnumerable<string> CreateInvSsvMotorCatalogAnnotations(InvMotorSeries motorSeries)
        {
            var annotations = new List<string>();
            var annotationNum = 0;

            // MM-GKR
            if (motorSeries.SeriesName.Contains("MM-GKR"))
            {
                annotationNum++;
                annotations.Add(GetFormattedAnnotation(annotationNum, "CatalogAnnotation_UnsupportBrake"));
            }
            
            // EM-A
            if (motorSeries.SeriesName.Contains("EM-A"))
            {
                annotationNum++;
                annotations.Add(GetFormattedAnnotation(annotationNum, "CatalogAnnotation_UnsupportIP65"));
            }
            // An empty list comes back when neither substring is present.
            return annotations;
        }

        private static String GetFormattedAnnotation(int annotationNum, string annotation)
        {
            return "*{0}:{1}`" + annotationNum + "`@" + annotation;
        }

        /// <summary>
        /// A single DataTable with no columns and no rows, shared by every MotorCatalog for each
        /// reducer kind it does not fill. The Has properties count on it having no rows, and any
        /// row or column added to it would show in every catalog that holds it.
        /// </summary>
        public static DataTable EmptyCatalogTable = new DataTable();
    }
}
