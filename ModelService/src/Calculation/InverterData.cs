/*
 * Copies an inverter candidate's motor, brake, reducer and drive figures into CalcValue<V, VA>
 * quantities behind IDriveData. Every value is read once in the constructor and exposed read-only.
 * The only derived value is ReducerLossTorque, which is computed from two properties set earlier.
 * The mode flags are fixed: IsInverterCalc is true, while IsLinear, IsServoCalc and
 * IsSensorlessServoCalc are false, so motor tags use their non-linear variants.
 */
namespace ModelService.Calculation
{
    using SyneRia.Core;
    using SyneRia.Extensions;
    using ModelService.Component;
    using MModel = ModelService.Component.MModel;
    using global::Calculation;

    public struct InverterData<V, VA> : IDriveData<V, VA> where VA : IValueAdapter<V>, new()
    {
        public InverterData(MotorizeKeyInverter candidate)
        {
            MotorReverseEfficiency = candidate.GetReverseMotorEfficiency().ToCalcValue<V, VA>(CalcItemProperties.MotorReverseEfficiency);
            MotorRatedType = candidate.MotorRatedType;
            // False is passed as the linear flag, matching IsLinear; the second flag is true here,
            // whereas ServoData passes false.
            MotorMaxSpeed = new CalcValue<V, VA>((CalcValue<V, VA>)candidate.GetMotorMaxSpeed(),
                CalcItemProperties.MotorMaxSpeed(false, true));
            // The candidate's minimum speed is kept as an Option tagged CanUseMotorMinSpeed;
            // ServoData always sets None.
            MotorMinSpeed = new CalcValue<V, VA>((CalcValue<V, VA>)candidate.MotorMinSpeed,
                CalcItemProperties.CanUseMotorMinSpeed).AsOption();
            MotorInertia = candidate.GetMotorInertiaOrMoverMass().ToCalcValue<V, VA>(CalcItemProperties.MotorInertiaOrWeight(false));
            MotorRatedTorque = candidate.GetRatedTorqueOrThrust()
                .ToCalcValue<V, VA>(CalcItemProperties.MotorRatedTorqueOrThrust(false));
            MotorMaxTorque = candidate.GetMaxTorqueOrThrust().ToCalcValue<V, VA>(CalcItemProperties.MotorMaxTorqueOrThrust(false));
            MotorRatedOutput = candidate.MotorRatedOutputWattUnit.ToCalcValue<V, VA>(CalcItemProperties.MotorRatedOutput);
            MotorRatedSpeed = candidate.GetMotorRatedSpeed().ToCalcValue<V, VA>(CalcItemProperties.MotorRatedSpeed(false));
            // Only cast, with no item properties attached, whereas ServoData tags rated current.
            MotorRatedCurrent = (CalcValue<V, VA>)candidate.GetMotorRatedCurrent();
            // Brake inertia comes from the candidate only when UseBrake is set; otherwise Zero
            // carries the same BrakeInertia tag.
            BrakeInertia = (candidate.UseBrake ? (CalcValue<V, VA>)candidate.GetBrakeInertia() : CalcValue<V, VA>.Zero)
                .ToCalcValue<V, VA>(CalcItemProperties.BrakeInertia);
            ReducerRatio = candidate.GetReducerRatio().ToCalcValue<V, VA>(CalcItemProperties.ReducerRatio);
            // IsInv() == false decides whether an inertia value is produced, and the read is
            // handed over as a lambda rather than done eagerly.
            ReducerInertia = Option.AsOption<CalcValue<V, VA>>(candidate.IsInv() == false,
                () => candidate.GetReducerInertia().ToCalcValue<V, VA>(CalcItemProperties.ReducerInertia));
            ReducerEfficiency = candidate.GetReducerEfficiency().ToCalcValue<V, VA>(CalcItemProperties.ReducerEfficiency);
            // Loss torque is (1 - efficiency) × rated torque; for example, efficiency 0.9 and
            // rated torque 2.0 give 0.2. ReducerEfficiency and MotorRatedTorque must be assigned
            // above this line.
            ReducerLossTorque = ((CalcValue<V, VA>.One - ReducerEfficiency) * MotorRatedTorque)
                .ToCalcValue<V, VA>(CalcItemProperties.ReducerLossTorque);
            DriveRatedOutput = (CalcValue<V, VA>)candidate.DriveRatedCapacityWattUnit;
            // A DriveInfo of another class type makes this cast throw InvalidCastException.
            DriveRatedCurrent = (CalcValue<V, VA>)((MModel.InvDriveInfo)candidate.DriveInfo).RatedCurrent;
            AmpCapacitorCharging = candidate.GetCapacitorCharging()
                .ToCalcValue<V, VA>(CalcItemProperties.CapacitorChargingEnergy);
            DriveCapacitance = candidate.DriveCapacitance.ToCalcValue<V, VA>(CalcItemProperties.DriveCapacitance);
            DriveLoss = candidate.DriveLossWattUnit.ToCalcValue<V, VA>(CalcItemProperties.DriveLoss);
            MotorEfficiency = candidate.MotorEfficiency.ToCalcValue<V, VA>(CalcItemProperties.MotorEfficiency);
        }

        public bool IsLinear => false;

        public MModel.MotorRatedType MotorRatedType { get; }

        public CalcValue<V, VA> MotorMaxSpeed { get; }

        public Option<CalcValue<V, VA>> MotorMinSpeed { get; }

        public CalcValue<V, VA> MotorInertia { get; }

        public CalcValue<V, VA> MotorRatedTorque { get; }

        public CalcValue<V, VA> MotorMaxTorque { get; }

        public CalcValue<V, VA> MotorRatedOutput { get; }

        public CalcValue<V, VA> MotorRatedSpeed { get; }

        public CalcValue<V, VA> MotorRatedCurrent { get; }

        public CalcValue<V, VA> MotorReverseEfficiency { get; }

        public CalcValue<V, VA> BrakeInertia { get; }

        public CalcValue<V, VA> ReducerEfficiency { get; }

        public Option<CalcValue<V, VA>> ReducerInertia { get; }

        public CalcValue<V, VA> ReducerRatio { get; }

        public CalcValue<V, VA> ReducerLossTorque { get; }

        public CalcValue<V, VA> DriveRatedOutput { get; }

        public CalcValue<V, VA> DriveRatedCurrent { get; }

        public CalcValue<V, VA> AmpCapacitorCharging { get; }

        public CalcValue<V, VA> DriveCapacitance { get; }

        public CalcValue<V, VA> DriveLoss { get; }

        public CalcValue<V, VA> MotorEfficiency { get; }

        public bool IsServoCalc => false;

        public bool IsInverterCalc => true;

        public bool IsSensorlessServoCalc => false;
    }
}
