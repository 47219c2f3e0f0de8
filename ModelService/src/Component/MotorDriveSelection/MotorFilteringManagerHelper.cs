/*
 * Narrows each motor selector's SeriesList by a filter into one FilteringMotorResult, named after
 * the selector's Product.Name. Rotary servo, inverter and sensorless requests first pass through
 * the shared FilterRotaryMotor chain, then through a type-specific chain on the intermediate
 * MotorInfos. Each of these returns empty per-selector results when the axis setting's
 * TargetDriveType leaves that kind disabled. Linear requests run over ServoMotorSelectors with a
 * single chain and no enable check. Results come from LINQ Select, so the filtering happens as the
 * caller enumerates them.
 */
using ModelService.Component.MModel;
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Component.MotorDriveSelection
{
    /// <summary>
    /// モータフィルタリング要求に対してレスポンスを応えるための拡張クラスです。
    /// </summary>
    public static class MotorFilteringManagerHelper
    {
        /// <summary>
        /// 回転型サーボモータのフィルタリング要求を適用し、適合モータ情報のリストを返します。
        /// </summary>
        /// <param name="selectionManager">本オブジェクトです。</param>
        /// <param name="filter">フィルタリングに使用する条件クラスです。</param>
        /// <returns>フィルタリングで抽出された適合モータ情報のリストです。</returns>
        public static IEnumerable<FilteringMotorResult> FilterRotaryServoMotor(this MotorSelectionManager selectionManager,
                                                                               RotaryMotorFilter filter)
        {
            // With EnableServo set, each servo selector is narrowed by the common rotary motor
            // checks, and the intermediate result is wrapped again under the same name after the
            // servo-only checks. Otherwise every selector still yields an entry, but with no
            // series.
            return selectionManager.AxisSetting.TargetDriveType.EnableServo
                    ? selectionManager.ServoMotorSelectors.Select((MotorSelector motor) => new FilteringMotorResult(motor.Product.Name, motor.FilterRotaryMotor(filter)))
                                                          .Select((FilteringMotorResult motor) => new FilteringMotorResult(motor.SeriesName, motor.FilterRotaryServoMotor(filter)))
                    : CreateEmptyResult(selectionManager.ServoMotorSelectors);

        }
        /// <summary>
        /// インバータモータのフィルタリング要求を適用し、適合モータ情報のリストを返します。
        /// </summary>
        /// <param name="selectionManager">本オブジェクトです。</param>
        /// <param name="filter">フィルタリングに使用する条件クラスです。</param>
        /// <returns>フィルタリングで抽出された適合モータ情報のリストです。</returns>
        public static IEnumerable<FilteringMotorResult> FilterInveterMotor(this MotorSelectionManager selectionManager,
                                                                           RotaryMotorFilter filter)
        {
            // The inverter path runs over InverterMotorSelectors and is gated by EnableInverter.
            // Its first stage is the same FilterRotaryMotor, so the gear, environment and rating
            // conditions apply to inverter motors as well.
            return selectionManager.AxisSetting.TargetDriveType.EnableInverter
                    ? selectionManager.InverterMotorSelectors.Select((MotorSelector motor) => new FilteringMotorResult(motor.Product.Name, motor.FilterRotaryMotor(filter)))
                                                             .Select((FilteringMotorResult motor) => new FilteringMotorResult(motor.SeriesName, motor.FilterInveterMotor(filter)))
                    : CreateEmptyResult(selectionManager.InverterMotorSelectors);

        }
        /// <summary>
        /// センサレスモータのフィルタリング要求を適用し、適合モータ情報のリストを返します。
        /// </summary>
        /// <param name="selectionManager">本オブジェクトです。</param>
        /// <param name="filter">フィルタリングに使用する条件クラスです。</param>
        /// <returns>フィルタリングで抽出された適合モータ情報のリストです。</returns>
        public static IEnumerable<FilteringMotorResult> FilterSensorlessServoMotor(this MotorSelectionManager selectionManager,
                                                                                   RotaryMotorFilter filter)
        {
            // The sensorless path runs over SensorlessServoMotorSelectors and is gated by
            // EnableSensorless. Its second stage is the inverter one without the pole check.
            return selectionManager.AxisSetting.TargetDriveType.EnableSensorless
                    ? selectionManager.SensorlessServoMotorSelectors.Select((MotorSelector motor) => new FilteringMotorResult(motor.Product.Name, motor.FilterRotaryMotor(filter)))
                                                                    .Select((FilteringMotorResult motor) => new FilteringMotorResult(motor.SeriesName, motor.FilterSensorlessServoMotor(filter)))
                    : CreateEmptyResult(selectionManager.SensorlessServoMotorSelectors);

        }
        /// <summary>
        /// リニアモータのフィルタリング要求を適用し、適合モータ情報のリストを返します。
        /// </summary>
        /// <param name="selectionManager">本オブジェクトです。</param>
        /// <param name="filter">フィルタリングに使用する条件クラスです。</param>
        /// <returns>フィルタリングで抽出された適合モータ情報のリストです。</returns>
        public static IEnumerable<FilteringMotorResult> FilterLinerServoMotor(this MotorSelectionManager selectionManager,
                                                                              LinearMotorFilter filter)
        {
            // There is no TargetDriveType gate and no second stage: every servo motor selector is
            // run through FilterLinearMotor, whatever the axis setting enables.
            return selectionManager.ServoMotorSelectors.Select((MotorSelector motor) => new FilteringMotorResult(motor.Product.Name, motor.FilterLinearMotor(filter)));
        }

        /// <summary>
        /// モータフィルタリング要求（回転型モータ共通）に対してレスポンスを応えます。
        /// </summary>
        /// <param name="motor">モータ選定クラスです。</param>
        /// <param name="filter">回転型のモータ選定条件です。</param>
        /// <returns>適合モータ仕様情報のリストです。</returns>
        private static IEnumerable<IMotorSeriesInfo> FilterRotaryMotor(this MotorSelector motor,
                                                                       RotaryMotorFilter filter)
        {
            // Each step narrows the previous sequence, so a series must pass every condition. The
            // gear-related and environment steps take IsUseGear, so gear conditions apply only
            // when a gear is used. GearRatio also receives the brake value, so the brake choice
            // affects ratio matching.
            return motor.Product.SeriesList.FilteringVoltage(filter.PowerSupplyVoltage)
                                           .FilteringOutput(filter.Output)
                                           .FilteringRatedTorque(filter.Torque)
                                           .FilteringRatedCurrent(filter.Current)
                                           .FilteringHasBrake(filter.Brake)
                                           .FilteringRatedSpeed(filter.RatedSpeed)
                                           .FilteringAltitude(filter.Altitude, withGear: filter.IsUseGear)
                                           .FilteringHasGear(filter.IsUseGear, filter.IsSelectedPartnerGearBox)
                                           .FilteringGearType(filter.GearType, withGear: filter.IsUseGear)
                                           .FilteringAxisDirection(filter.AxisDirection, withGear: filter.IsUseGear)
                                           .FilteringGearRatio(filter.GearRatio, withGear: filter.IsUseGear, brakeFilter: filter.Brake)
                                           .FilteringInstallation(filter.Mounting, withGear: filter.IsUseGear)
                                           .FilteringWaterproof(filter.Waterproof, filter.IsUseGear)
                                           .FilteringDustproof(filter.Dustproof, filter.IsUseGear)
                                           .FilteringTemperature(filter.Temperature, filter.IsUseGear);
        }
        /// <summary>
        /// モータフィルタリング要求（回転型サーボモータ向け）に対してレスポンスを応えます。
        /// </summary>
        /// <param name="motor">中間結果クラスです。</param>
        /// <param name="filter">回転型のモータ選定条件です。</param>
        /// <returns>適合モータ有無情報のリストです。</returns>
        private static IEnumerable<IMotorSeriesInfo> FilterRotaryServoMotor(this FilteringMotorResult motor,
                                                                            RotaryMotorFilter filter)
        {
            // Servo-only narrowing applies to series that already passed FilterRotaryMotor. It
            // checks boost power supply by group category, then torque-up, oil seal, structure
            // spec and the two encoder conditions, each step working on the previous step's
            // output.
            return motor.MotorInfos.FilteringBoostPowerSupply(filter.GroupCategory)
                                   .FilteringIsTorqUp(filter.TorqueUp)
                                   .FilteringOilSeal(filter.OilSeal)
                                   .FilteringStructureSpec(filter.StructureSpec)
                                   .FilteringEncoderResolution(filter.EncoderResolution)
                                   .FilteringAbsoluteEncoder(filter.AbsoluteEncoder);
        }
        /// <summary>
        /// モータフィルタリング要求（インバータモータ向け）に対してレスポンスを応えます。
        /// </summary>
        /// <param name="motor">中間結果クラスです。</param>
        /// <param name="filter">回転型のモータ選定条件です。</param>
        /// <returns>適合モータ有無情報のリストです。</returns>
        private static IEnumerable<IMotorSeriesInfo> FilterInveterMotor(this FilteringMotorResult motor,
                                                                        RotaryMotorFilter filter)
        {
            // Inverter motors are narrowed by motor type, Poles and efficiency. None of the servo
            // encoder or oil seal conditions apply on this path.
            return motor.MotorInfos.FilteringMotorType(filter.MotorType)
                                   .FilteringPole(filter.Poles)
                                   .FilteringMotorEfficiency(filter.MotorEfficiency);
        }
        /// <summary>
        /// モータフィルタリング要求（センサレスモータ向け）に対してレスポンスを応えます。
        /// </summary>
        /// <param name="motor">中間結果クラスです。</param>
        /// <param name="filter">回転型のモータ選定条件です。</param>
        /// <returns>適合モータ有無情報のリストです。</returns>
        private static IEnumerable<IMotorSeriesInfo> FilterSensorlessServoMotor(this FilteringMotorResult motor,
                                                                                RotaryMotorFilter filter)
        {
            // Sensorless motors use the inverter conditions without FilteringPole, so the filter's
            // Poles value has no effect on this path.
            return motor.MotorInfos.FilteringMotorType(filter.MotorType)
                                   .FilteringMotorEfficiency(filter.MotorEfficiency);
        }
        /// <summary>
        /// モータフィルタリング要求（リニア型サーボモータ向け）に対してレスポンスを応えます。
        /// </summary>
        /// <param name="motor">モータ選定クラスです。</param>
        /// <param name="filter">リニア型のモータ選定条件です。</param>
        /// <returns>適合モータ仕様情報のリストです。</returns>
        private static IEnumerable<IMotorSeriesInfo> FilterLinearMotor(this MotorSelector motor,
                                                                       LinearMotorFilter filter)
        {
            // Linear motors are filtered from SeriesList in one chain. The false passed to the
            // waterproof, dustproof, temperature and altitude steps fills the same argument the
            // rotary chain fills with IsUseGear, so these steps get the value a rotary request
            // without a gear would pass. Thrust, cooling method and MaxSpeedLM take the place of
            // the rotary output, torque and speed conditions.
            return motor.Product.SeriesList.FilteringVoltage(filter.PowerSupplyVoltage)
                                           .FilteringBoostPowerSupply(filter.GroupCategory)
                                           .FilteringIsTorqUp(filter.TorqueUp)
                                           .FilteringCoolingMethod(filter.CoolingMethod)
                                           .FilteringRatedThrust(filter.Thrust)
                                           .FilteringWaterproof(filter.Waterproof, false)
                                           .FilteringDustproof(filter.Dustproof, false)
                                           .FilteringMaxSpeed(filter.MaxSpeedLM)
                                           .FilteringTemperature(filter.Temperature, false)
                                           .FilteringAltitude(filter.Altitude, false);
        }

        /// <summary>
        /// 用途選定なしで検索した時のモータ情報リストです。
        /// </summary>
        /// <param name="motors">用途選定なしで検索結果する前のモータ情報リストです。</param>
        /// <returns>用途選定なしで検索はので、すべてのモータ情報が返却できます。</returns>
        private static IEnumerable<FilteringMotorResult> CreateEmptyResult(this IEnumerable<MotorSelector> motors)
        {
            // This produces one entry per selector, named from Product.Name as on the enabled
            // path, with an empty series list. A disabled motor kind therefore keeps its names but
            // reports no matches.
            return motors.Select((MotorSelector motor) => new FilteringMotorResult(motor.Product.Name, Enumerable.Empty<IMotorSeriesInfo>()));
        }
    }
}
