/*
 * Derives motor, reducer, drive and torque-curve figures from a selected axis key, choosing among
 * servo, linear servo, inverter and sensorless-servo sources for each value. The kind tests (IsSv,
 * IsInv, IsSsv, IsLinearSv) come first, and most other methods branch on them before casting the
 * key or its MotorInfo/DriveInfo to a concrete type. Much of the catalog data comes from the
 * global ApplicationInfo collections, so results depend on what those hold when called. Several
 * methods build on one another: the short-time torque lookup uses the generated bending-point
 * curve, and the multi-axis helpers share GetMaxOutputMotorizeKey and GetCommonModelSymbols.
 */
using SyneRia.Collections;
using SyneRia.Core;
using SyneRia.Drawing;
using SyneRia.Extensions;
using SyneRia.Globalization;
using SyneRia.Math;
using ModelService.Component.MModel;
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.SecretFunction;
using ModelService.Component.Unit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ModelService.Component
{
    public static class MotorizeKeyHelper
    {
        public static bool IsSv(this MotorizeAxisKeyAbs motorizeKey)
        {
            // A key counts as servo only by its runtime type; every other key is treated as an
            // inverter by IsInv and IsSsv.
            return motorizeKey is MotorizeKeyServo;
        }

        public static bool IsInv(this MotorizeAxisKeyAbs motorizeKey)
        {
            if (IsSv(motorizeKey))
            {
                return false;
            }
            // Any non-servo key is cast to MotorizeKeyInverter, so another subtype would throw
            // InvalidCastException; for inverter keys IsInv and IsSsv are exact opposites.
            return !((MotorizeKeyInverter)motorizeKey).IsSsvSelect;
        }

        public static bool IsSsv(this MotorizeAxisKeyAbs motorizeKey)
        {
            if (IsSv(motorizeKey))
            {
                return false;
            }
            return ((MotorizeKeyInverter)motorizeKey).IsSsvSelect;
        }

        public static bool IsLinearSv(this MotorizeAxisKeyAbs motorizeKey)
        {
            // Decided by the key's MotorType alone, so it drives the unit choices below (mass,
            // force and speed instead of inertia, torque and angular speed).
            return motorizeKey.MotorType == MotorType.LinearServo;
        }

        //マルチマックス（1機種の最大定格出力のモータが選択されているか）
        public static bool IsAvailableMaxMotorInMultiAxisAmp(this MotorizeAxisKeyAbs motorizeKey)
        {
            // The cast throws InvalidCastException for inverter keys, so only servo keys may be
            // passed.
            var key = (MotorizeKeyServo)motorizeKey;
            // Single-axis amps never qualify and return false.
            if (key.IsMultiAxisAmp)
            {
                //モータリストを定格出力でソートする
                IOrderedEnumerable<MotorInfoAbs> motors = ApplicationInfo.SvMotorCollection
                    .SelectMany(product => product.MotorSerieses)
                    .First(series => series.MotorList.Contains(key.MotorInfo)).MotorInfos
                    .OrderBy(motor => motor.Output);
                // Deferred query: the amp names of the key's drive series are re-evaluated for
                // each motor tested in the Where below.
                IEnumerable<string> ampNames = ApplicationInfo.AmpCollection
                    .SelectMany(product => product.DriveSeries)
                    .First(series => series.AmpInfos.Contains(key.DriveInfo)).AmpInfos.Select(amp => amp.Name);
                //該当アンプに適用可能なモータをソートしたモータリストから抜き出して、そのうちの最大出力のモータを取得する
                MotorInfoAbs maxMotor = motors.Last();
                // Example: series outputs 100, 200 and 400 where only motors up to 200 accept an
                // amp of this series; maxMotor is 400, maxAvailableMotor is 200, so the result is
                // true only when the key's motor is the 200 one. Last throws
                // InvalidOperationException if no motor of the series accepts any of these amps.
                MotorInfoAbs maxAvailableMotor = motors.Where(motor => motor.ApplicableAmpModels.Any(amp => ampNames.Contains(amp)))
                    .Last();
                // False when the series' largest motor is itself usable, because then the key is
                // not limited by the amp.
                return maxMotor != maxAvailableMotor && maxAvailableMotor == key.MotorInfo;
            }
            return false;
        }

        //Iner or Mass
        public static UnitUtility.UnitType GetInertiaOrMassUnitType(this MotorizeAxisKeyAbs motorizeKey) => motorizeKey.IsLinearSv() ? UnitUtility.UnitType.Mass: UnitUtility.UnitType.InertiaMoment;

        //trqorthrust
        public static UnitUtility.UnitType GetTorqueOrThrustUnitType(this MotorizeAxisKeyAbs motorizeKey) => motorizeKey.IsLinearSv() ? UnitUtility.UnitType.Force : UnitUtility.UnitType.Torque;

        //speed
        public static UnitUtility.UnitType GetSpeedUnitType(this MotorizeAxisKeyAbs motorizeKey) => motorizeKey.IsLinearSv() ? UnitUtility.UnitType.Speed : UnitUtility.UnitType.AngularSpeed;

        //ギアの慣性マスGetReducerInertia
        public static decimal GetReducerInertia(this MotorizeAxisKeyAbs motorizeKey)
        {
            // Servo reducers take partner gearbox data first and the motor's catalog reducers
            // second; sensorless servo uses the mass-gear table; every other case gives 0.
            if (motorizeKey.IsSv())
            {
                if (motorizeKey.HasReducerKey)
                {
                    if (motorizeKey.ReducerKey.HasPartnerGearBoxData)
                    {
                        return motorizeKey.ReducerKey.PartnerGearBoxData.Inertia;
                    }
                    // Single throws unless exactly one reducer series matches the type and exactly
                    // one reducer matches the displayed ratio.
                    return ((RotateMotorInfo)motorizeKey.MotorInfo).ReducerSerieses
                        .Single(x => x.ReducerType == motorizeKey.ReducerKey.ReducerType).Reducers
                        .Single(x => x.NominalGearRatio == motorizeKey.ReducerKey.DisplayRatio).Inertia;
                }
                else { return 0; }
            }
            else if (motorizeKey.MotorSeries.MotorType == MotorType.SensorlessServo)
            {
                if (motorizeKey.HasReducerKey)
                {
                    var key = (MotorizeKeyInverter)motorizeKey;
                    // The gear table is keyed by series name, pole count, capacity and displayed
                    // ratio.
                    return ApplicationInfo.MotorMassGearInfo.GetGearInfo(key.MotorSeriesName, key.Pole, key.MotorCapacity, key.ReducerKey.DisplayRatio).GearInertia;
                }
                else { return 0; }
            }
            else
            {
                return 0;
            }
        }

        //ギア減速比
        public static decimal GetReducerRatio(this MotorizeAxisKeyAbs motorizeKey)
        {
            // 1.0 is the result without a reducer and the fallback whenever a ratio string cannot
            // be parsed, so callers can always multiply by it.
            var ratio = 1.0M;
            if (motorizeKey.HasReducerKey)
            {
                if (motorizeKey.IsSv())
                {
                    // Partner gearbox data overrides the catalog, as in GetReducerInertia; the
                    // ratio stays a string until parsed below.
                    var v = motorizeKey.ReducerKey.HasPartnerGearBoxData
                        ? motorizeKey.ReducerKey.PartnerGearBoxData.ActualGearRatio
                        : ((RotateMotorInfo)motorizeKey.MotorInfo).ReducerSerieses
                            .Single(x => x.ReducerType == motorizeKey.ReducerKey.ReducerType).Reducers
                            .Single(x => x.NominalGearRatio == motorizeKey.ReducerKey.DisplayRatio).ActualGearRatio;
                    ratio = StringExtensions.ParseFraction(v).GetOr(() => ratio);
                }
                else
                {
                    // Every non-servo key reads its ratio from the inverter motor's mass-gear list
                    // matched by the displayed ratio.
                    var massGear = ((InvMotorInfo)motorizeKey.MotorInfo).MassGears
                        .SingleOrDefault(g => g.NominalGearRatio == motorizeKey.ReducerKey.DisplayRatio);
                    // A nominal ratio of "1" returns 1.0 directly without reading the actual ratio
                    // string.
                    ratio = massGear.NominalGearRatio == "1" ? ratio :
                        StringExtensions.ParseFraction(massGear.ActualGearRatio).GetOr(() => ratio);
                }
            }
            return ratio;
        }

        /// <summary>
        /// Returns 1 without a reducer so that multiplying by the efficiency leaves values
        /// unchanged.
        /// </summary>
        public static decimal GetReducerEfficiency(this MotorizeAxisKeyAbs motorizeKey)
        {
            if (motorizeKey.HasReducerKey)
            {
                if (motorizeKey.IsSv())
                {
                    if (motorizeKey.ReducerKey.HasPartnerGearBoxData)
                    {
                        // The partner gearbox efficiency is looked up per motor name.
                        return motorizeKey.ReducerKey.PartnerGearBoxData.GetEfficiency(motorizeKey.MotorInfo.Name);
                    }
                    var gear =
                        ((RotateMotorInfo)motorizeKey.MotorInfo).ReducerSerieses
                            .Single(x => x.ReducerType == motorizeKey.ReducerKey.ReducerType).Reducers
                            .Single(x => x.NominalGearRatio == motorizeKey.ReducerKey.DisplayRatio);
                    // The catalog reducer's Coefficient serves as the efficiency; Single throws
                    // unless exactly one match exists.
                    return ((Reducer)gear).Coefficient;
                }
                else
                {
                    // All non-servo keys, sensorless or not, use the mass-gear table here, keyed
                    // by motor type name rather than the series name used in GetReducerInertia.
                    var key = (MotorizeKeyInverter)motorizeKey;
                    return ApplicationInfo.MotorMassGearInfo.
                        GetGearInfo(key.MotorTypeName, key.Pole, key.MotorCapacity, key.ReducerKey.DisplayRatio).GearEfficient;
                }
            }
            return 1;
        }

        //モータ慣性マス
        public static decimal GetMotorInertiaOrMoverMass(this MotorizeAxisKeyAbs motorizeKey)
        {
            // Linear motors report mover mass, all others rotor inertia, matching
            // GetInertiaOrMassUnitType.
            if (motorizeKey.IsLinearSv())
            {
                return ((LinearMotorInfo)motorizeKey.MotorInfo).MoverMass;
            }
            return motorizeKey.MotorInfo.MotorInertia;
        }

        //メイン 推奨 ratio
        public static decimal GetRecommendedMaxInertiaOrMassRatio(this MotorizeAxisKeyAbs motorizeKey)
        {
            // Checks run in order: linear servo, then sensorless servo via the control-combination
            // table, then the rotary motor with or without a reducer.
            if (motorizeKey.IsLinearSv())
            {
                return ((LinearMotorInfo)motorizeKey.MotorInfo).RecommendedMaxMassRatio;
            }
            if (motorizeKey.IsSsv())
            {
                return ApplicationInfo.SupportControlCombiInfo.GetRecommendInertiaRatio(
                    motorizeKey.DriveSeriesName, motorizeKey.MotorTypeName, motorizeKey.MotorRatedOutput,
                    motorizeKey.ControlMethod);
            }
            // Keys reaching this point are treated as rotary motors; the cast throws if MotorInfo
            // is another type.
            var motorInfo = (RotateMotorInfo)motorizeKey.MotorInfo;
            if (motorizeKey.HasReducerKey)
            {
                if (motorizeKey.ReducerKey.HasPartnerGearBoxData)
                {
                    // The motor's own recommended ratio for this drive type is passed as the base
                    // value from which the gearbox data derives its ratio.
                    return motorizeKey.ReducerKey.PartnerGearBoxData
                        .GetInertiaRatio(motorInfo.Name, motorInfo.HasBrake, motorInfo.GetRecommendedInertiaRatio(motorizeKey.DriveTypeName));
                }
                // Unlike the reducer lookups above, First is used here, so duplicates return the
                // first match instead of throwing.
                return ((Reducer)motorInfo.ReducerSerieses
                    .First(gear => gear.ReducerType == motorizeKey.ReducerKey.ReducerType)
                    .Reducers.First(gear => gear.NominalGearRatio == motorizeKey.ReducerKey.DisplayRatio))
                    .InertiaRatio;
            }
            return motorInfo.GetRecommendedInertiaRatio(motorizeKey.DriveTypeName);
        }

        //推奨値の下に表示する文字列（基本的には空文字） （Other Data：A/F/BB/BRB）
        public static Option<IEnumerable<OtherInertiaRatioOrMassRatio>> GetOtherRecommendedInertiaOrMassRatios(
            this MotorizeAxisKeyAbs motorizeKey)
        {
            // Linear motors always return their own list; sensorless servo and geared rotary keys
            // return None.
            if (motorizeKey.IsLinearSv())
            {
                var motorInfo = (LinearMotorInfo)motorizeKey.MotorInfo;
                return motorInfo.OtherRecommendedMassRatios;
            }
            if (motorizeKey.IsSsv())
            {
                return Option<IEnumerable<OtherInertiaRatioOrMassRatio>>.None;
            }
            var motorInfo2 = (RotateMotorInfo)motorizeKey.MotorInfo;
            if (motorizeKey.HasReducerKey)
            {
                return Option<IEnumerable<OtherInertiaRatioOrMassRatio>>.None;
            }
            // When the drive type is one of the motor's applicable drive-unit models, the
            // drive-unit specific list replaces the plain list.
            if (motorInfo2.ApplicableDriveUnitModels.Contains(motorizeKey.DriveTypeName))
            {
                return motorInfo2.OtherRecommendedInertiaRatiosForDriveUnit;
            }
            return motorInfo2.OtherRecommendedInertiaRatios;
        }

        //定格速度
        public static decimal GetMotorRatedSpeed(this MotorizeAxisKeyAbs motorizeKey)
        {
            return motorizeKey.MotorInfo.RatedSpeed;
        }

        //温度・連続 最大速度
        public static decimal GetMotorMaxSpeed(this MotorizeAxisKeyAbs motorizeKey)
        {
            // Servo with partner gearbox takes the lower of motor and gearbox limits, e.g. motor
            // 6000 and gearbox 4500 give 4500; a catalog reducer gives the reducer's own MaxSpeed;
            // a servo without reducer gives the motor's MaxSpeed.
            if (motorizeKey.IsSv())
            {
                if (motorizeKey.HasReducerKey)
                {
                    if (motorizeKey.ReducerKey.HasPartnerGearBoxData)
                    {
                        var motorSpeed = ((RotateMotorInfo)motorizeKey.MotorInfo).MaxSpeed;
                        var gearSpeed = motorizeKey.ReducerKey.PartnerGearBoxData.MaxSpeed;
                        return (motorSpeed <= gearSpeed) ? motorSpeed : gearSpeed;
                    }
                    var gear =
                        ((RotateMotorInfo)motorizeKey.MotorInfo).ReducerSerieses
                            .First(x => x.ReducerType == motorizeKey.ReducerKey.ReducerType).Reducers
                            .First(x => x.NominalGearRatio == motorizeKey.ReducerKey.DisplayRatio);
                    return ((Reducer)gear).MaxSpeed;
                }
                else
                {
                    return ((MotorInfoAbs)motorizeKey.MotorInfo).MaxSpeed;
                }
            }
            // Non-servo keys choose between the with-brake and without-brake limits by the key's
            // UseBrake flag.
            return motorizeKey.UseBrake
                ? ((InvMotorInfo)motorizeKey.MotorInfo).MaxSpeedWithBrake
                : ((InvMotorInfo)motorizeKey.MotorInfo).MaxSpeedWithoutBrake;
        }

        //定格トルク(力)
        public static decimal GetRatedTorqueOrThrust(this MotorizeAxisKeyAbs motorizeKey)
        {
            return MotorInfoHelper.GetRatedTorqueOrThrust(motorizeKey.MotorInfo);
        }

        //ブレーキ側慣性マス
        public static decimal GetBrakeInertia(this MotorizeAxisKeyAbs motorizeKey)
        {
            // Servo keys read it from the rotary motor info; any other key is read as an inverter
            // motor.
            if (motorizeKey.IsSv())
            {
                return ((RotateMotorInfo)motorizeKey.MotorInfo).BrakeInertia;
            }
            else if (motorizeKey.IsInv() || motorizeKey.IsSsv())
            {
                return ((InvMotorInfo)motorizeKey.MotorInfo).BrakeInertia;
            }
            return 0;
        }

        //磁気吸引力
        public static decimal GetMagneticAttractiveForce(this MotorizeAxisKeyAbs motorizeKey)
        {
            // The cast throws InvalidCastException unless the key has a linear motor, so only
            // linear servo keys may be passed.
            return ((LinearMotorInfo)motorizeKey.MotorInfo).MagneticAttractiveForce;
        }

        //最大トルク(力)
        public static decimal GetMaxTorqueOrThrust(this MotorizeAxisKeyAbs motorizeKey)
        {
            //トルクの場合は最高速度, 負荷率は >> 最大トルク <<
            //力の場合は速度0, 負荷率 0 >> 最大推力 <<
            if (motorizeKey.IsSv())
            {
                // Servo values come straight from the catalog, thrust for linear and torque for
                // rotary motors.
                return motorizeKey.IsLinearSv()
                    ? ((LinearMotorInfo)motorizeKey.MotorInfo).MaxThrust
                    : ((RotateMotorInfo)motorizeKey.MotorInfo).MaxTorque;
            }
            else
            {
                // For inverter keys the Y values of TrqBendingPoints are multipliers of rated
                // torque; Max throws if the list is empty.
                var key = motorizeKey as MotorizeKeyInverter;
                var torque = key.GetRatedTorqueOrThrust();
                if (!key.IsSsvSelect)
                {
                    //Vdcに依存しない
                    var defaultValue = torque * key.TrqBendingPoints.Max(p => p.Y);
                    //再生トルク値によるとBB: ratedTorque*DecelCoefとBRB: ratedTorque*DecelCoefの値の大きいほう
                    var decValue = torque * key.RegenerativeOption.Match(() => 0.0M, v => v.DecelCoef);
                    // Example: rated torque 10, largest multiplier 1.5 and DecelCoef 2 give
                    // max(15, 20) = 20; without a regenerative option the decel value is 0, so the
                    // curve value wins.
                    return Math.Max(defaultValue, decValue);
                }
                else
                {
                    //Vdcに依存しない
                    return torque * key.TrqBendingPoints.Max(p => p.Y);
                }
            }
        }

        //トルク・推力帯域取得
        public static IEnumerable<PointM> GetTorqueOrThrustBendingPoints(this MotorizeAxisKeyAbs motorizeKey)
        {
            // Servo curves are built from catalog fields; inverter keys return their stored points
            // unchanged, whose Y values are multipliers of rated torque, not absolute torque.
            if (motorizeKey.IsSv())
            {
                var maxSpeed = ((MotorInfoAbs)motorizeKey.MotorInfo).MaxSpeed;
                if (motorizeKey.IsLinearSv())
                {
                    var motorInfo = (LinearMotorInfo)motorizeKey.MotorInfo;
                    return GetTorqueOrThrustBendingPoints(maxSpeed, motorInfo.ShortBendingPointSpeed, 
                        motorInfo.ShortBendingPointMaxThrust, motorInfo.ThrustBendingSpeed, 
                        motorInfo.MaxThrust, motorInfo.MaximumMaxThrust);
                }
                else
                {
                    var motorInfo = (RotateMotorInfo)motorizeKey.MotorInfo;
                    return GetTorqueOrThrustBendingPoints(maxSpeed, motorInfo.ShortBendingPointSpeed,
                        motorInfo.ShortBendingPointMaxTorque, motorInfo.TorqueBendingSpeed,
                        motorInfo.MaxTorque, motorInfo.MaximumMaxTorque);
                }
            }
            else
            {
                var key = motorizeKey as MotorizeKeyInverter;
                return key.TrqBendingPoints;
            }
        }

        /// <summary>
        /// Lazy iterator: the sequence is rebuilt on every enumeration. Example: maxSpeed 5000,
        /// bending speed 3000, max 9, short-time speeds {4000} with torques {6} and maximum 3 give
        /// (0,9), (3000,9), (4000,6), (5000,3).
        /// </summary>
        private static IEnumerable<PointM> GetTorqueOrThrustBendingPoints(decimal maxSpeed,
            IEnumerable<decimal> shortBendingPointSpeed, IEnumerable<decimal> shortBendingPointMaxTorqueOrThrust,
            decimal torqueOrThrustBendingSpeed, decimal maxTorqueOrThrust, decimal maximumMaxTorqueOrThrust)
        {
            yield return new PointM(0M, maxTorqueOrThrust);
            // A bending speed of 0 or less adds no corner point, so the curve goes straight from
            // the speed-0 point to the middle points.
            if (torqueOrThrustBendingSpeed > 0)
            {
                yield return new PointM(torqueOrThrustBendingSpeed, maxTorqueOrThrust); //屈折点
            }
            // Zip stops at the shorter list, so unpaired speeds or torques are dropped; points at
            // speed 0 or below are removed and the rest sorted by speed, with no check against the
            // bending speed or maxSpeed.
            var middlePoints = shortBendingPointSpeed.Zip(shortBendingPointMaxTorqueOrThrust,
                (speed, torque) => new PointM(speed, torque)).Where(point => point.X > 0)
                .OrderBy(point => point.X);
            foreach (var point in middlePoints)
            {
                yield return point;
            }
            // The curve always ends at the maximum speed with the maximum torque or thrust.
            yield return new PointM(maxSpeed, maximumMaxTorqueOrThrust);
        }


        /// <summary>
        /// Speeds outside the curve take the end value; inside it, the first segment whose end
        /// speed is at least the given speed is passed to FormulaOfStraightLine.CalculateY. With
        /// the curve above, speed 3500 uses segment (3000,9)-(4000,6). First throws on an empty
        /// list; a single point with speed equal to its X skips the loop and returns 0.
        /// </summary>
        public static decimal GetShortTimeMaxTorqueOrThrust(this IEnumerable<PointM> torqueBendingPoints, decimal speed)
        {
            var ps = torqueBendingPoints.ToArray();
            if (speed < torqueBendingPoints.First().X)
            {
                return torqueBendingPoints.First().Y;
            }
            if (speed > torqueBendingPoints.Last().X)
            {
                return torqueBendingPoints.Last().Y;
            }
            for (int i = 0; i < ps.Length - 1; i++)
            {
                var p1 = ps[i];
                var p2 = ps[i + 1];
                if (speed <= p2.X)
                {
                    return FormulaOfStraightLine.CalculateY(p1, p2, speed);
                }
            }
            return 0;
        }

        //瞬時最大トルク取得
        public static decimal GetShortTimeMaxTorqueOrThrust(this MotorizeAxisKeyAbs motorizeKey, decimal speed, bool isBeginningClamp = false, bool isFirstClamp = false,
             RegenerativeOption option = null, bool isRegenerative = false)
        {
            // Servo keys interpolate their bending-point curve; inverter keys multiply a
            // coefficient from the key by rated torque.
            var maxSpeed = motorizeKey.GetMotorMaxSpeed();
            if (motorizeKey.IsSv())
            {
                var bendingPoints = motorizeKey.GetTorqueOrThrustBendingPoints();
                return GetShortTimeMaxTorqueOrThrust(bendingPoints, speed);
            }
            else
            {
                var key = motorizeKey as MotorizeKeyInverter;
                if (key.IsSsvSelect)
                {
                    // Sensorless servo ignores the regenerative arguments.
                    return key.GetShortTimeMaxTorque(speed, isBeginningClamp, isFirstClamp, key.IsInductionMotor) * key.GetRatedTorqueOrThrust();
                }
                if (isRegenerative)
                {
                    // In regenerative mode the result is 0 when no option is supplied.
                    return option != null ? key.GetRegeneTorque(option, speed) * key.GetRatedTorqueOrThrust() : 0;
                }
                return key.GetShortTimeMaxTorque(speed, isBeginningClamp, isFirstClamp, key.IsInductionMotor) * key.GetRatedTorqueOrThrust();
            }
        }

        /// <summary>
        /// An inverter with a reduction script evaluates that formula at the key's first reduction
        /// bending point; any other key falls back to the short-time maximum at speed 0 with both
        /// clamp flags set.
        /// </summary>
        public static decimal GetShortTimeBeginningTorqueOrThrust(this MotorizeAxisKeyAbs motorizeKey, decimal speed)
        {
            var key = motorizeKey as MotorizeKeyInverter;
            if (key != null && !string.IsNullOrEmpty(key.ReductionTrqScripts))
            {
                var ReductionFirstBendingPoint = key.ShortTimeTorqueCoef.ReductionFirstBendingPoint;
                var val = GetCalcReductionTrqFormula(key.ReductionTrqScripts, ReductionFirstBendingPoint);
                return val * motorizeKey.GetRatedTorqueOrThrust();
            }
            return motorizeKey.GetShortTimeMaxTorqueOrThrust(0, true, true);
        }

        //最大電流
        public static decimal GetCapacitorCharging(this MotorizeAxisKeyAbs motorizeKey)
        {
            if (motorizeKey.IsSv())
            {
                return ((AmpInfo)motorizeKey.DriveInfo).CapacitorCharging;
            }
            // The inverter drive's value is made non-negative with Math.Abs; servo amp values are
            // returned as stored.
            return Math.Abs(((InvDriveInfo)motorizeKey.DriveInfo).CapacitorCharging);
        }

        //定格電流
        public static decimal GetMotorRatedCurrent(this MotorizeAxisKeyAbs motorizeKey)
        {
            if (motorizeKey.IsSv())
            {
                return ((MotorInfoAbs)motorizeKey.MotorInfo).RatedCurrent;
            }
            // Both branches read RatedCurrent, from the servo motor base type or from the inverter
            // motor type.
            return ((InvMotorInfo)motorizeKey.MotorInfo).RatedCurrent;
        }

        //モータ電圧
        public static int GetVoltage(this MotorizeAxisKeyAbs motorizeKey)
        {
            // Only inverter motor infos carry a voltage; other keys throw InvalidCastException on
            // the cast.
            return ((InvMotorInfo)motorizeKey.MotorInfo).Voltage;
        }

        //回転 逆入力効率
        public static decimal GetReverseMotorEfficiency(this MotorizeAxisKeyAbs motorizeKey)
        {
            if (motorizeKey.IsSv())
            {
                // Catalog efficiencies are percentages and are divided by 100 into fractions.
                return ((MotorInfoAbs)motorizeKey.MotorInfo).ReverseMotorEfficiency / 100;
            }
            // Inverter keys also multiply in the drive efficiency, e.g. 90 and 95 give 0.9 × 95 /
            // 100 = 0.855.
            return ((InvMotorInfo)motorizeKey.MotorInfo).ReverseMotorEfficiency / 100 * ((MotorizeKeyInverter)motorizeKey).DriveEfficiency / 100;
        }

        public static string GetCadUrlLink(this MotorizeAxisKeyAbs motorizeKey)
        {
            // Servo keys read the link from their motor series; other keys look up a collection by
            // inverter motor info and read its CadUrlLink.
            return motorizeKey.IsSv() ? 
                ((MotorSeriesAbs)motorizeKey.MotorSeries).CadUrlLinkCollection.CadUrlLink :
                ApplicationInfo.MotorSeriesDetailInfo.GetCadUrlLinkCollection
                ((InvMotorInfo)motorizeKey.MotorInfo).CadUrlLink;
        }

        public static IEnumerable<IRegenerativeOptionInfo> GetSelectionTargetRegenerariveOptions(
            this MotorizeKeyServo motorizeKey, IEnumerable<IRegenerativeOptionInfo> options)
        {
            // An empty target list means no restriction, so all options are returned; otherwise
            // only options whose names appear in it remain.
            if (motorizeKey.SelectionTargetRegenerariveOptions.Any())
            {
                return options.Where(oi => motorizeKey.SelectionTargetRegenerariveOptions.Contains(oi.Name));
            }
            else
            {
                return options;
            }
        }

        // Scriptによるトルク算出 

        public static decimal GetCalcTrqFormula(string formula, decimal speed)
        {
               // The formula is "a,b" and the result is a / speed + b, e.g. "200,1.5" at speed 100
               // gives 3.5; fewer than two items throws IndexOutOfRangeException, speed 0 throws
               // DivideByZeroException, extra items are ignored.
               string[] items = formula.Split(',');
               decimal a = StringExtensions.ParseToInvariantDecimal(items[0]);
               decimal b = StringExtensions.ParseToInvariantDecimal(items[1]);
               return (a / speed + b);
        }

        public static decimal GetCalcReductionTrqFormula(string formula, decimal speed)
        {
            // Same "a,b" format as GetCalcTrqFormula, giving (speed² / a + b) / 100; e.g. "400,50"
            // at 20 gives (1 + 50) / 100 = 0.51, a multiplier that callers apply to rated torque.
            string[] items = formula.Split(',');
            decimal a = StringExtensions.ParseToInvariantDecimal(items[0]);
            decimal b = StringExtensions.ParseToInvariantDecimal(items[1]);
            return ((MathEx.Pow(speed, 2) / a + b) / 100);
        }

        // 選択したキーから最適なアンプとそのエラーを取得する
        public static Either<CombinationError, MotorizeKeyServo> TryGetOptimumAmp(this IEnumerable<MotorizeKeyServo> keys)
        {
            // 定格出力が最大であるモータのキーを取得
            var maxOutput = GetMaxOutputMotorizeKey(keys);

            // keysの要素から共通するDriveのモデルシンボルを取得
            var commonModelSymbols = keys.GetCommonModelSymbols();

            // maxOutputのDriveシリーズのDriveGroupとDriveSeriesを取得 
            var product = ApplicationInfo.AmpCollection.Single(ap =>
                ap.DriveSeries.Any(ds => ds.AmpSeriesName == maxOutput.DriveSeries.AmpSeriesName));

            // Checks run in order and the first failure wins: mixed drive products or missing
            // common symbols, then an amp the motors cannot use, then too many motors. The Single
            // lookup above it runs before these checks and throws if zero or several products hold
            // the series.
            if (!keys.All(key => key.DriveProduct.Name == maxOutput.DriveProduct.Name) ||
                !keys.All(key => key.ValidAmpType.ModelSymbols.Contains(commonModelSymbols)))
            {
                return Either<MotorizeKeyServo>.Left(CombinationError.DifferentSeriesOrModelSymbol);
            }

            // Every key's motor must list the largest drive's name among its applicable amp
            // models, otherwise the combination exceeds what some motor can use.
            if (!keys.Select(key => key.GetApplicableAmpModels())
                .All(amps => amps.Contains(maxOutput.DriveInfo.Name)))
            {
                return Either<MotorizeKeyServo>.Left(CombinationError.OverCapacity);
            }

            // The product's ConnectableMotorCount caps the number of keys, e.g. 3 keys on a
            // product allowing 2 returns OverCount.
            if (product.ConnectableMotorCount < keys.Count())
            {
                return Either<MotorizeKeyServo>.Left(CombinationError.OverCount);
            }
            return Either<CombinationError>.Right(maxOutput);
        }

        // 選択したモーターのキーの中で、定格出力が最大であるモータのキーを取得
        public static MotorizeKeyServo GetMaxOutputMotorizeKey(this IEnumerable<MotorizeKeyServo> keys)
        {
            // Compares the drives' Output values; on a tie the first key in sequence order wins,
            // and an empty sequence throws InvalidOperationException from Max.
            decimal maxOutput = keys.Max(key => key.DriveInfo.Output);
            return keys.First(key => key.DriveInfo.Output == maxOutput);
        }

        // Key.MotorInfoから、それに適合するDriveのモデルシンボルのリストを取得
        private static IEnumerable<string> GetApplicableAmpModels(this MotorizeKeyServo key)
        {
            // Gathers every motor in every product whose name equals the key's motor type name and
            // merges their applicable amp models without duplicates.
            return ApplicationInfo.MotorCollection
                .SelectMany(motorProductInfo => motorProductInfo.SeriesList)
                .SelectMany(motorSeriesInfo => motorSeriesInfo.MotorList)
                .Where(motorInfo => motorInfo.Name == key.MotorTypeName)
                .SelectMany(motorInfo => ((MotorInfoAbs)motorInfo).ApplicableAmpModels).Distinct();
        }

        // keysのDriveのModelSymbolsの中で共通するのものを返す。
        private static IEnumerable<string> GetCommonModelSymbols(this IEnumerable<MotorizeKeyServo> keys)
        {
            // The symbol sets are intersected one by one, e.g. {A,B,C} and {B,C,D} leave {B,C};
            // First throws on an empty key list and Intersect also removes duplicates.
            var modelSymbols = keys.Select(key => key.ValidAmpType.ModelSymbols);
            var commonSymbols = modelSymbols.First();
            foreach (var symbols in modelSymbols.Skip(1)) {
                commonSymbols = commonSymbols.Intersect(symbols);
            }

            return commonSymbols;
        }

        // マルチのアンプの画面表示名を取得する
        public static string GetMultiAxisAmpDisplayName(this IEnumerable<MotorizeKeyServo> keys)
        {
            // 定格出力が最大であるモータのキーを取得
            var maxOutputServo = keys.GetMaxOutputMotorizeKey();
            // The cast assumes the largest-output key has a servo AmpInfo drive.
            var amp = (AmpInfo)maxOutputServo.DriveInfo;

            // 共通部分のアンプシンボルを取得
            var commonSymbols = keys.GetCommonModelSymbols();

            var driveType = new DriveType(amp.SeriesName, commonSymbols);

            // A name ending in an underscore and one digit 1 to 9 passes that digit to
            // CreateInterfaceSymbol; other names use the symbol without a digit.
            if (Regex.IsMatch(amp.NameWithoutModelSymbol, @"_[1-9]$")) {
                // 共通部分の名称を取得
                var name = amp.NameWithoutModelSymbol.Substring(0, amp.NameWithoutModelSymbol.Length - 1);

                // 例外：NameWithoutModelSymbolの最後に数字が辺りの"_[1-9]"を页置換処理する
                var numStr = amp.NameWithoutModelSymbol.Substring(amp.NameWithoutModelSymbol.Length - 1);

                // Dropping the last character leaves the underscore, e.g. "X_2" becomes "X_" with
                // digit "2"; Replace substitutes every underscore in the remaining name, not only
                // the final one.
                return name.Replace("_", driveType.CreateInterfaceSymbol(numStr));

            } else
            {
                // 共通部分の名称を取得
                return amp.NameWithoutModelSymbol.Replace("_", driveType.CreateInterfaceSymbol());
            }

        }

        //引数ToCoolingMethodOrder
        public static int ToCoolingMethodOrder(this string self)
        {
            // An empty string maps to 0 and sorts ahead of self and liquid cooling; any other
            // text, including null, throws NotSupportedException.
            switch (self)
            {
                case "":
                    return 0;
                case "SelfCooling":
                    return 1;
                case "LiquidCooling":
                    return 2;
                default:
                    throw new NotSupportedException();
            }
        }

        public static IEnumerable<Code> GetPrivateLocaleModelCode(this IEnumerable<MotorizeAxisKeyAbs> motorizeKeyList)
        {
            //Code.1~Code.8のモデルコードリスト
            var modelCodes = UserSettingInfo.ValidFuncList.ValidFuncName.Select(vf => vf.SecretFunctionCode).ToArray();

            // The motor and drive lists both come from the secret function codes enabled in the
            // user settings, looked up under the default culture.
            var secretMotors = MotorInfoHelper.GetInvalidatedSecretMotors(
                ApplicationInfo.MotorCollection, CultureData.DefaultCulture, MotorSelectionManager.GetSecretModelNames(modelCodes));

            // Secret drive series names are matched against each key's valid drive types below.
            var secretDrives = DriveInfoHelper.GetInvalidatedSecretDrives(
                ApplicationInfo.DriveCollection, CultureData.DefaultCulture, DriveSelectionManager.GetSecretModelNames(modelCodes));

            //設定対象のモータリストが保持しているモータ機種名から、非表示のモータ機種名を抽出する
            var privateMotorModels = motorizeKeyList.SelectMany(key => secretMotors
                .SelectMany(p => p.SeriesList.Select(m => m.SeriesName))
                .Where(sn => key.MotorSeriesName == sn)).Distinct();

            //設定対象のアンプのドライブタイプから、非表示のアンプドライブタイプを抽出する
            var privateDriveTypeList = motorizeKeyList.SelectMany(key => secretDrives.Select(p => p.Series).Where(type => key.ValidDriveType.Contains(type))).Distinct();

            //モータリストが保持しているドライブタイプが、非表示のアンプドライブタイプリストのいずれか一つを含んでいる場合は、非表示のモデルコードを表示する
            if (privateMotorModels.Any() || privateDriveTypeList.Any())
            {
                // Codes from the motor side and drive side are joined and deduplicated; the
                // deferred queries above are evaluated again here after the Any checks.
                return MotorSelectionManager.GetSecretModelKeys(privateMotorModels)
                    .Concat(DriveSelectionManager.GetSecretModelKeys(privateDriveTypeList)).Distinct();
            }
            else
            {
                // When no key uses a secret motor series or drive type, no codes are returned.
                return Enumerable.Empty<Code>();
            }
        }
    }
}
