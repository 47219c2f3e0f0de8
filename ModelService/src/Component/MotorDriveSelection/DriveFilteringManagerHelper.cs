/*
 * Narrows each drive selector's product data to the drive series that meet a filter, producing one
 * FilteringDriveResult per selector for rotary servo, inverter, sensorless and linear requests.
 * Rotary requests go through two stages: a shared FilterRotaryDrive pass over the product, then a
 * type-specific pass over the first result's DriveInfos, with the series name carried from the
 * first result into the second. When the axis setting's TargetDriveType does not enable the
 * requested kind, CreateEmptyResult still yields one result per selector, but each has no series.
 * Linear requests skip the enable check and run one combined chain. All results are built with
 * LINQ Select, so the filtering runs only when the caller enumerates them.
 */
using ModelService.Component.MModel;
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Component.MotorDriveSelection
{
    /// <summary>
    /// アンプフィルタリング要求に対してレスポンスを応えるための拡張クラスです。
    /// </summary>
    public static class DriveFilteringManagerHelper
    {
        /// <summary>
        /// 回転型サーボドライブフィルタリングに対して、適合アンプ情報のリストを返します。
        /// </summary>
        /// <param name="selectionManager">本オブジェクトです。</param>
        /// <param name="filter">フィルタリングに使用する条件クラスです。</param>
        /// <returns>フィルタリングで抽出された適合アンプ情報のリストです。</returns>
        public static IEnumerable<FilteringDriveResult> FilterRotaryServoDrive(this DriveSelectionManager selectionManager,
                                                                              RotaryDriveFilter filter)
        {
            // When EnableServo is set, the first Select runs the common rotary checks for each
            // servo selector, and the second Select narrows that output with the servo-only
            // checks. For example, if a product lists series A, B and C and B fails the voltage
            // check, only A and C reach the second stage. When EnableServo is not set, the caller
            // still gets one result per servo selector, each empty, rather than an empty sequence.
            return selectionManager.AxisSetting.TargetDriveType.EnableServo
                    ? selectionManager.ServoDriveSelectors.Select((DriveSelector drive) => new FilteringDriveResult(drive.Product.Series, drive.FilterRotaryDrive(filter)))
                                                          .Select((FilteringDriveResult drive) => new FilteringDriveResult(drive.SeriesName, drive.FilterRotaryServoDrive(filter)))
                    : CreateEmptyResult(selectionManager.ServoDriveSelectors);

        }
        /// <summary>
        /// インバータドライブフィルタリングに対して、適合アンプ情報のリストを返します。
        /// </summary>
        /// <param name="selectionManager">本オブジェクトです。</param>
        /// <param name="filter">フィルタリングに使用する条件クラスです。</param>
        /// <returns>フィルタリングで抽出された適合アンプ情報のリストです。</returns>
        public static IEnumerable<FilteringDriveResult> FilterInverterDrive(this DriveSelectionManager selectionManager,
                                                                           RotaryDriveFilter filter)
        {
            // This has the same two-stage shape as the servo path, gated by EnableInverter and run
            // over InverterDriveSelectors. The first stage is the same FilterRotaryDrive used for
            // servo and sensorless requests, and the second stage applies the inverter-only checks
            // instead of the servo ones.
            return selectionManager.AxisSetting.TargetDriveType.EnableInverter
                    ? selectionManager.InverterDriveSelectors.Select((DriveSelector drive) => new FilteringDriveResult(drive.Product.Series, drive.FilterRotaryDrive(filter)))
                                                             .Select((FilteringDriveResult drive) => new FilteringDriveResult(drive.SeriesName, drive.FilterInverterDrive(filter)))
                    : CreateEmptyResult(selectionManager.InverterDriveSelectors);

        }
        /// <summary>
        /// センサレスモード用アンプ（回転）のフィルタリング要求に対して、適合アンプ情報のリストを返します。
        /// </summary>
        /// <param name="selectionManager">アンプ選定マネージャです。</param>
        /// <param name="filter">フィルタリングに使用する条件クラスです。</param>
        /// <returns>フィルタリングで抽出された適合アンプ情報のリストです。</returns>
        public static IEnumerable<FilteringDriveResult> FilterSensorlessServoDrive(this DriveSelectionManager selectionManager,
                                                                                   RotaryDriveFilter filter)
        {
            // This path is gated by EnableSensorless and runs over SensorlessServoDriveSelectors.
            // Its second stage repeats the inverter checks and adds the PMTrqBoost condition.
            return selectionManager.AxisSetting.TargetDriveType.EnableSensorless
                    ? selectionManager.SensorlessServoDriveSelectors.Select((DriveSelector drive) => new FilteringDriveResult(drive.Product.Series, drive.FilterRotaryDrive(filter)))
                                                                    .Select((FilteringDriveResult drive) => new FilteringDriveResult(drive.SeriesName, drive.FilterSensorlessServoDrive(filter)))
                    : CreateEmptyResult(selectionManager.SensorlessServoDriveSelectors);

        }
        /// <summary>
        /// リニアサーボドライブフィルタリングに対して、適合アンプ情報のリストを返します。
        /// </summary>
        /// <param name="selectionManager">本オブジェクトです。</param>
        /// <param name="filter">フィルタリングに使用する条件クラスです。</param>
        /// <returns>フィルタリングで抽出された適合アンプ情報のリストです。</returns>
        public static IEnumerable<FilteringDriveResult> FilterLinearServoDrive(this DriveSelectionManager selectionManager,
                                                                              LinearDriveFilter filter)
        {
            // Unlike the rotary paths, this checks no TargetDriveType flag and has no second
            // stage. It walks ServoDriveSelectors and applies FilterLinearDrive directly, so every
            // servo selector yields a result whatever the axis setting enables.
            return selectionManager.ServoDriveSelectors.Select((DriveSelector drive) => new FilteringDriveResult(drive.Product.Series, drive.FilterLinearDrive(filter)));
        }

        /// <summary>
        /// アンプフィルタリング要求（回転型ドライブ共通）に対してレスポンスを応えます。
        /// </summary>
        /// <param name="drive">アンプ選定クラスです。</param>
        /// <param name="filter">回転型のアンプ選定条件です。</param>
        /// <returns>適合アンプ仕様情報のリストです。</returns>
        private static IEnumerable<IDriveSeriesInfo> FilterRotaryDrive(this DriveSelector drive,
                                                                       RotaryDriveFilter filter)
        {
            // A multi-axis request needs a product that can connect at least that many motors.
            // With AxisCount 3 and ConnectableMotorCount 2 this selector contributes no series,
            // while AxisCount 2 passes. For a request that is not multi-axis, the counts are not
            // compared at all.
            if (filter.GroupCategory.IsMultiAxisDrive && filter.GroupCategory.AxisCount > drive.Product.ConnectableMotorCount)  // ② モータ軸数
            {
                // This returns an empty sequence, not null, so the result for this selector still
                // exists and simply lists no series.
                return Enumerable.Empty<IDriveSeriesInfo>();
            }

            // Each call takes the previous call's output, so a series survives only if it passes
            // every condition in turn. Temperature and altitude are checked on their own and then
            // once more together. The multifunction converter step is the only one here that also
            // receives the group category. Boost power supply and torque-up are not in this shared
            // chain; for rotary requests only the servo second stage applies them.
            return drive.Product.FilteringControlMethod(filter.CommandIF)
                                .FilteringVoltage(filter.PowerSupplyVoltage)
                                .FilteringRatedOutput(filter.Output)
                                .FilteringRatedCurrent(filter.Current)
                                .FilteringRegenerativeResistor(filter.RegenerativeResistor)
                                .FilteringPowerRegenerativeConverter(filter.PowerRegenerativeConverter)
                                .FilteringSimpleConverter(filter.SimpleConverter)
                                .FilteringMultifunctionConverter(filter.MultifunctionConverter,
                                                                 filter.MultifunctionConverterInfo,
                                                                 groupCategory: filter.GroupCategory)
                                .FilteringWaterproof(filter.Waterproof)
                                .FilteringDustproof(filter.Dustproof)
                                .FilteringTemperature(filter.Temperature)
                                .FilteringAltitude(filter.Altitude)
                                .FilteringTemperatureAndAltitude(filter.Temperature, filter.Altitude);
        }
        /// <summary>
        /// アンプフィルタリング要求（回転型サーボドライブ向け）に対してレスポンスを応えます。
        /// </summary>
        /// <param name="drive">中間結果クラスです。</param>
        /// <param name="filter">回転型のアンプ選定条件です。</param>
        /// <returns>適合アンプ有無情報のリストです。</returns>
        private static IEnumerable<IDriveSeriesInfo> FilterRotaryServoDrive(this FilteringDriveResult drive,
                                                                            RotaryDriveFilter filter)
        {
            // This works on the first-stage output, not on the product, so only series that passed
            // FilterRotaryDrive are checked for boost power supply (by group category) and then
            // torque-up.
            return drive.DriveInfos.FilteringBoostPowerSupply(filter.GroupCategory)
                                    .FilteringTorqueUp(filter.TorqueUp);
        }
        /// <summary>
        /// アンプフィルタリング要求（回転型インバータドライブ向け）に対してレスポンスを応えます。
        /// </summary>
        /// <param name="drive">中間結果クラスです。</param>
        /// <param name="filter">回転型のアンプ選定条件です。</param>
        /// <returns>適合アンプ有無情報のリストです。</returns>
        private static IEnumerable<IDriveSeriesInfo> FilterInverterDrive(this FilteringDriveResult drive,
                                                                         RotaryDriveFilter filter)
        {
            // Inverter-specific narrowing of the first-stage output applies multiple rating first,
            // then the filter's ControlMethod. ControlMethod is a separate condition from the
            // CommandIF used for the product-level FilteringControlMethod in FilterRotaryDrive.
            return drive.DriveInfos.FilteringMultipleRating(filter.MultipleRating)
                                   .FilteringControlMethod(filter.ControlMethod);
        }
        /// <summary>
        /// アンプフィルタリング要求（センサレスサーボドライブ向け）に対してレスポンスを応えます。
        /// </summary>
        /// <param name="drive">中間結果クラスです。</param>
        /// <param name="filter">回転型のアンプ選定条件です。</param>
        /// <returns>適合アンプ有無情報のリストです。</returns>
        private static IEnumerable<IDriveSeriesInfo> FilterSensorlessServoDrive(this FilteringDriveResult drive,
                                                                                RotaryDriveFilter filter)
        {
            // These are the same two checks as FilterInverterDrive, in the same order, followed by
            // the PMTrqBoost condition.
            return drive.DriveInfos.FilteringMultipleRating(filter.MultipleRating)
                                   .FilteringControlMethod(filter.ControlMethod)
                                   .FilteringPMTrqBoost(filter.PMTrqBoost);
        }
        /// <summary>
        /// アンプフィルタリング要求（リニア型サーボドライブ向け）に対してレスポンスを応えます。
        /// </summary>
        /// <param name="drive">アンプ選定クラスです。</param>
        /// <param name="filter">リニア型のアンプ選定条件です。</param>
        /// <returns>適合アンプ仕様情報のリストです。</returns>
        private static IEnumerable<IDriveSeriesInfo> FilterLinearDrive(this DriveSelector drive,
                                                                       LinearDriveFilter filter)
        {
            // The axis-count rule is the same as in FilterRotaryDrive: a multi-axis request whose
            // AxisCount exceeds the product's ConnectableMotorCount yields no series.
            if (filter.GroupCategory.IsMultiAxisDrive && filter.GroupCategory.AxisCount > drive.Product.ConnectableMotorCount)  // ② モータ軸数
            {
                return Enumerable.Empty<IDriveSeriesInfo>();
            }

            // One chain covers everything for linear requests, so boost power supply and torque-up
            // sit here between voltage and rated output. There is no multifunction converter step
            // in this chain.
            return drive.Product.FilteringControlMethod(filter.CommandIF)
                                 .FilteringVoltage(filter.PowerSupplyVoltage)
                                 .FilteringBoostPowerSupply(filter.GroupCategory)
                                 .FilteringTorqueUp(filter.TorqueUp)
                                 .FilteringRatedOutput(filter.Output)
                                 .FilteringRatedCurrent(filter.Current)
                                 .FilteringRegenerativeResistor(filter.RegenerativeResistor)
                                 .FilteringPowerRegenerativeConverter(filter.PowerRegenerativeConverter)
                                 .FilteringSimpleConverter(filter.SimpleConverter)
                                 .FilteringWaterproof(filter.Waterproof)
                                 .FilteringDustproof(filter.Dustproof)
                                 .FilteringTemperature(filter.Temperature)
                                 .FilteringAltitude(filter.Altitude)
                                 .FilteringTemperatureAndAltitude(filter.Temperature, filter.Altitude);
        }

        /// <summary>
        /// 用途選定なしで検索した時のアンプ情報リストです。
        /// </summary>
        /// <param name="drives">用途選定なしで検索結果する前のアンプ情報リストです。</param>
        /// <returns>用途選定なしで検索はので、すべてのアンプ情報が返却できます。</returns>
        private static IEnumerable<FilteringDriveResult> CreateEmptyResult(this IEnumerable<DriveSelector> drives)
        {
            // This keeps one entry per selector, named from the selector's SeriesName, with an
            // empty series list. A caller therefore still sees every series name of a disabled
            // drive kind, each with no matching series.
            return drives.Select((DriveSelector drive) => new FilteringDriveResult(drive.SeriesName, Enumerable.Empty<IDriveSeriesInfo>()));
        }
    }
}
