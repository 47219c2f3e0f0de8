/*
 * Copies a servo-family candidate's motor, reducer and brake figures into CalcValue<V, VA>
 * quantities behind IDriveData, and answers the recommended inertia or mass ratio for a speed. The
 * constructor sets IsLinear first, because several tags depend on it. For linear motors it then
 * fills fixed neutral reducer values, and for rotary motors it reads the real ones.
 * GetRecommendedInertiaOrMassRatio combines the stored ratio with the optional speed table
 * captured here.
 */
namespace ModelService.Calculation
{
    using SyneRia.Core;
    using SyneRia.Extensions;
    using ModelService.Component;
    using MModel = ModelService.Component.MModel;
    using global::Calculation;

    public struct ServoData<V, VA> : IDriveData<V, VA> where VA : IValueAdapter<V>, new()
    {
        public ServoData(MotorizeAxisKeyAbs candidate)
        {
            // Assigned first because the speed, ratio, torque and inertia tags below are built
            // from it.
            IsLinear = candidate.IsLinearSv();
            // The candidate's runtime type sets the mode: a MotorizeKeyServo is servo calc and a
            // MotorizeKeyInverter is sensorless servo; IsInverterCalc stays false either way.
            IsServoCalc = candidate is MotorizeKeyServo;
            IsSensorlessServoCalc = candidate is MotorizeKeyInverter;
            MotorReverseEfficiency = candidate.GetReverseMotorEfficiency().ToCalcValue<V, VA>(CalcItemProperties.MotorReverseEfficiency);
            AmpCapacitorCharging = candidate.GetCapacitorCharging().ToCalcValue<V, VA>(CalcItemProperties.CapacitorChargingEnergy);
            MotorRatedOutput = candidate.MotorRatedOutputWattUnit.ToCalcValue<V, VA>(CalcItemProperties.MotorRatedOutput);
            MotorRatedCurrent = candidate.GetMotorRatedCurrent().ToCalcValue<V, VA>(CalcItemProperties.MotorRatedCurrent);
            MotorRatedSpeed = candidate.GetMotorRatedSpeed().ToCalcValue<V, VA>(CalcItemProperties.MotorRatedSpeed(IsLinear));
            MotorMaxSpeed = candidate.GetMotorMaxSpeed().ToCalcValue<V, VA>(CalcItemProperties.MotorMaxSpeed(IsLinear, false));
            MotorMinSpeed = Option<CalcValue<V, VA>>.None;
            OtherRecommendedInertiaOrMassRatios = candidate.GetOtherRecommendedInertiaOrMassRatios();
            RecommendedInertiaRatio = candidate.GetRecommendedMaxInertiaOrMassRatio()
                .ToCalcValue<V, VA>(CalcItemProperties.RecommendedInertiaRatio(IsLinear, candidate.IsSelectedPartnerGearBox));
            MotorRatedTorque = candidate.GetRatedTorqueOrThrust()
                .ToCalcValue<V, VA>(CalcItemProperties.MotorRatedTorqueOrThrust(IsLinear));
            MotorMaxTorque = candidate.GetMaxTorqueOrThrust()
                .ToCalcValue<V, VA>(CalcItemProperties.MotorMaxTorqueOrThrust(IsLinear));
            MotorInertia = candidate.GetMotorInertiaOrMoverMass()
                .ToCalcValue<V, VA>(CalcItemProperties.MotorInertiaOrWeight(IsLinear));

            // Linear motors get untagged neutral values: ratio and efficiency are One, inertia and
            // loss torque are Zero, and brake inertia is Zero whatever UseBrake says.
            if (IsLinear)
            {
                MagneticAttractiveForce = candidate.GetMagneticAttractiveForce()
                    .ToCalcValue<V, VA>(CalcItemProperties.MotorMagneticAttractiveForce);
                BrakeInertia = CalcValue<V, VA>.Zero;
                ReducerRatio = CalcValue<V, VA>.One;
                ReducerInertia = CalcValue<V, VA>.Zero.AsOption();
                ReducerEfficiency = CalcValue<V, VA>.One;
                ReducerLossTorque = CalcValue<V, VA>.Zero;
                UseReducer = false;
                IsSelectedPartnerGear = false;
            }
            else
            {
                MagneticAttractiveForce = CalcValue<V, VA>.Zero;
                BrakeInertia = (candidate.UseBrake ? (CalcValue<V, VA>)candidate.GetBrakeInertia() : CalcValue<V, VA>.Zero)
                    .ToCalcValue<V, VA>(CalcItemProperties.BrakeInertia);
                ReducerRatio = candidate.GetReducerRatio().ToCalcValue<V, VA>(CalcItemProperties.ReducerRatio);
                ReducerInertia = candidate.GetReducerInertia().ToCalcValue<V, VA>(CalcItemProperties.ReducerInertia)
                    .AsOption();
                ReducerEfficiency = candidate.GetReducerEfficiency().ToCalcValue<V, VA>(CalcItemProperties.ReducerEfficiency);
                // The same loss formula as InverterData applies; for example, efficiency 0.95 and
                // rated torque 4 give 0.2. MotorRatedTorque is set before the branch, so it is
                // available here.
                ReducerLossTorque = ((CalcValue<V, VA>.One - ReducerEfficiency) * MotorRatedTorque)
                    .ToCalcValue<V, VA>(CalcItemProperties.ReducerLossTorque);
                UseReducer = candidate.HasReducerKey;
                IsSelectedPartnerGear = candidate.IsSelectedPartnerGearBox;
            }
        }

        public bool IsLinear { get; }

        public CalcValue<V, VA> MotorRatedSpeed { get; }

        public CalcValue<V, VA> MotorMaxSpeed { get; }

        public Option<CalcValue<V, VA>> MotorMinSpeed { get; }

        public Option<System.Collections.Generic.IEnumerable<MModel.OtherInertiaRatioOrMassRatio>> OtherRecommendedInertiaOrMassRatios { get; }

        public CalcValue<V, VA> RecommendedInertiaRatio { get; }

        public CalcValue<V, VA> MotorRatedTorque { get; }

        public CalcValue<V, VA> MotorMaxTorque { get; }

        public CalcValue<V, VA> MotorReverseEfficiency { get; }

        public CalcValue<V, VA> AmpCapacitorCharging { get; }

        public CalcValue<V, VA> MotorRatedOutput { get; }

        public CalcValue<V, VA> MotorRatedCurrent { get; }

        public CalcValue<V, VA> MotorInertia { get; }

        public CalcValue<V, VA> MagneticAttractiveForce { get; }

        public CalcValue<V, VA> BrakeInertia { get; }

        public CalcValue<V, VA> ReducerEfficiency { get; }

        public Option<CalcValue<V, VA>> ReducerInertia { get; }

        public CalcValue<V, VA> ReducerRatio { get; }

        public CalcValue<V, VA> ReducerLossTorque { get; }

        public bool IsServoCalc { get; }

        public bool IsInverterCalc => false;

        public bool IsSensorlessServoCalc { get; }

        public bool UseReducer { get; }

        public bool IsSelectedPartnerGear { get; }

        /// <summary>
        /// Returns the ratio of the first table entry whose speed is at or above motionSpeed, with
        /// both sides rounded down to six decimals. With no table, or a speed above every entry, it
        /// returns RecommendedInertiaRatio.
        /// </summary>
        public decimal GetRecommendedInertiaOrMassRatio(decimal motionSpeed)
        {
            // Copied to a local because lambdas inside a struct cannot capture this.
            var recommended = RecommendedInertiaRatio;
            const int scale = 6;
            return OtherRecommendedInertiaOrMassRatios.Match(
                () => recommended.ToDecimal(),
                v =>
                {
                    // Rounding down makes, for example, 1.0000004 and 1.0000009 both 1.000000, so
                    // they compare equal.
                    var ms = motionSpeed.Round(DecimalExtensions.RoundType.RoundDown, scale);
                    // The first match in enumeration order wins. For example, with entries at 100
                    // and 200, a speed of 150 returns the 200 entry's ratio, and 250 falls through
                    // to the recommended ratio.
                    foreach (var item in v)
                    {
                        if (ms <= item.Speed.Round(DecimalExtensions.RoundType.RoundDown, scale)) return item.Ratio;
                    }

                    return recommended.ToDecimal();
                });
        }
    }
}
