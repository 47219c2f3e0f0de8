using SyneRia;

namespace Calculation
{
    /// <summary>
    /// The named quantities of the sizing calculation. A caption is the quantity's resource key
    /// and the item name the calculation-process definitions (Result/HeadlineDefinitions.xml,
    /// Result/SymbolOrderDefinitions.xml) refer to; it is the member's name. Units are the
    /// standard units the calculation works in. The formula libraries add the quantities of their
    /// intermediate results in their own part of this class.
    /// </summary>
    public static partial class CalcItemProperties
    {
        /// <summary>No name: a value with it reads as its number.</summary>
        public static CalcItemProperty None { get; } = new CalcItemProperty(MString.Empty, string.Empty, "-", HistoricalDefaultScale);

        /// <summary>Reference time of the converter's electronic thermal accumulation.</summary>
        public static CalcItemProperty AccumlationReferenceTime { get; } = Create("t", "AR", nameof(AccumlationReferenceTime), "s", 4);

        /// <summary>Allowable continuous power of a regenerative resistor.</summary>
        public static CalcItemProperty AllowableContinuousPower { get; } = Create("P", "RA", nameof(AllowableContinuousPower), "W", 1);

        /// <summary>Energy the drive unit's capacitor can charge.</summary>
        public static CalcItemProperty AmpCapacitorChargingEnergy { get; } = Create("E", "CA", nameof(AmpCapacitorChargingEnergy), "J", 2);

        /// <summary>Capacity of a drive unit.</summary>
        public static CalcItemProperty AmpCapacity { get; } = Create("P", "A", nameof(AmpCapacity), "W", 1);

        /// <summary>Standby power of a drive unit.</summary>
        public static CalcItemProperty AmpStandbyPower { get; } = Create("P", "S", nameof(AmpStandbyPower), "W", 1);

        /// <summary>Number of axes.</summary>
        public static CalcItemProperty AxisTotalCount { get; } = Create("n", "Ax", nameof(AxisTotalCount), "-", 0);

        /// <summary>Instantaneous power at the start of each segment.</summary>
        public static CalcItemProperty BeginningInstantaneousPower { get; } = Create("P", "B", nameof(BeginningInstantaneousPower), "W", 1);

        /// <summary>Motor-side torque at the start of pressing over the torque available at zero speed.</summary>
        public static CalcItemProperty BeginningTorqueRate { get; } = Create("α", "TB", nameof(BeginningTorqueRate), "%", 2);

        /// <summary>Inertia of the motor's brake.</summary>
        public static CalcItemProperty BrakeInertia { get; } = Create("J", "B", nameof(BrakeInertia), "kg・m²", 9);

        /// <summary>Capacitor charging energy of a drive unit used for the energy calculation.</summary>
        public static CalcItemProperty CalculatedAmpCapacitorChargingEnergy { get; } = Create("E", "CAc", nameof(CalculatedAmpCapacitorChargingEnergy), "J", 2);

        /// <summary>Capacitor charging energy of the converter used for the energy calculation.</summary>
        public static CalcItemProperty CalculatedSimpleConverterCapacitorChargingEnergy { get; } = Create("E", "CCc", nameof(CalculatedSimpleConverterCapacitorChargingEnergy), "J", 2);

        /// <summary>Lowest speed the motor can be used at.</summary>
        public static CalcItemProperty CanUseMotorMinSpeed { get; } = Create("N", "Min", nameof(CanUseMotorMinSpeed), "rad/s", 3);

        /// <summary>Energy the drive's capacitor can charge.</summary>
        public static CalcItemProperty CapacitorChargingEnergy { get; } = Create("E", "C", nameof(CapacitorChargingEnergy), "J", 2);

        /// <summary>Capacitance that can be connected to the converter.</summary>
        public static CalcItemProperty ConnectableCapacitance { get; } = Create("C", "Cn", nameof(ConnectableCapacitance), "μF", 0);

        /// <summary>Rated capacity of the converter.</summary>
        public static CalcItemProperty ConverterCapacity { get; } = Create("P", "Cnv", nameof(ConverterCapacity), "W", 1);

        /// <summary>Continuous rating of the converter.</summary>
        public static CalcItemProperty ConverterContinuousRating { get; } = Create("P", "CR", nameof(ConverterContinuousRating), "W", 1);

        /// <summary>Loss of the converter.</summary>
        public static CalcItemProperty ConverterLoss { get; } = Create("P", "LC", nameof(ConverterLoss), "W", 1);

        /// <summary>Maximum rating of the converter.</summary>
        public static CalcItemProperty ConverterMaximumRating { get; } = Create("P", "CM", nameof(ConverterMaximumRating), "W", 1);

        /// <summary>Margin on the converter's maximum rating.</summary>
        public static CalcItemProperty ConverterMaximumRatingMargin { get; } = Create("k", "CM", nameof(ConverterMaximumRatingMargin), "-", 3);

        /// <summary>Cycle time.</summary>
        public static CalcItemProperty CycleTime { get; } = Create("t", "f", nameof(CycleTime), "s", 4);

        /// <summary>Capacitance of the drive.</summary>
        public static CalcItemProperty DriveCapacitance { get; } = Create("C", "D", nameof(DriveCapacitance), "μF", 0);

        /// <summary>Loss of the drive.</summary>
        public static CalcItemProperty DriveLoss { get; } = Create("P", "LD", nameof(DriveLoss), "W", 1);

        /// <summary>Total capacity of the drives.</summary>
        public static CalcItemProperty DriveTotalCapacity { get; } = Create("P", "DT", nameof(DriveTotalCapacity), "W", 1);

        /// <summary>Number of drives.</summary>
        public static CalcItemProperty DriveTotalCount { get; } = Create("n", "D", nameof(DriveTotalCount), "-", 0);

        /// <summary>Capacity of a drive unit.</summary>
        public static CalcItemProperty DriveUnitCapacity { get; } = Create("P", "DU", nameof(DriveUnitCapacity), "W", 1);

        /// <summary>Total width of the drive units.</summary>
        public static CalcItemProperty DriveUnitTotalWidth { get; } = Create("W", "DT", nameof(DriveUnitTotalWidth), "mm", 1);

        /// <summary>Width of a drive unit.</summary>
        public static CalcItemProperty DriveUnitWidth { get; } = Create("W", "DU", nameof(DriveUnitWidth), "mm", 1);

        /// <summary>Electronic thermal load rate.</summary>
        public static CalcItemProperty ElectricRate { get; } = Create("α", "ET", nameof(ElectricRate), "%", 2);

        /// <summary>Instantaneous power at the end of each segment.</summary>
        public static CalcItemProperty EndInstantaneousPower { get; } = Create("P", "E", nameof(EndInstantaneousPower), "W", 1);

        /// <summary>Instantaneous input current of the converter.</summary>
        public static CalcItemProperty InstantaneousInverterInputCurrent { get; } = Create("I", "Ii", nameof(InstantaneousInverterInputCurrent), "A", 2);

        /// <summary>Instantaneous input power of each inverter.</summary>
        public static CalcItemProperty InstantaneousInverterInputPower { get; } = Create("P", "Ii", nameof(InstantaneousInverterInputPower), "W", 1);

        /// <summary>Instantaneous output of each motor.</summary>
        public static CalcItemProperty InstantaneousMotorOutput { get; } = Create("P", "Mi", nameof(InstantaneousMotorOutput), "W", 1);

        /// <summary>Instantaneous total input power of the inverters.</summary>
        public static CalcItemProperty InstantaneousTotalInverterInputPower { get; } = Create("P", "ITi", nameof(InstantaneousTotalInverterInputPower), "W", 1);

        /// <summary>Input power of each inverter.</summary>
        public static CalcItemProperty InverterInputPower { get; } = Create("P", "I", nameof(InverterInputPower), "W", 1);

        /// <summary>Largest capacity of the drive units.</summary>
        public static CalcItemProperty MaxDriveUnitCapacity { get; } = Create("P", "DUmax", nameof(MaxDriveUnitCapacity), "W", 1);

        /// <summary>Maximum regenerative power.</summary>
        public static CalcItemProperty MaxRegenerativePower { get; } = Create("P", "Rmax", nameof(MaxRegenerativePower), "W", 1);

        /// <summary>Minimum power supply voltage.</summary>
        public static CalcItemProperty MinimumVoltage { get; } = Create("V", "min", nameof(MinimumVoltage), "V", 1);

        /// <summary>Torque the motor gives at zero speed.</summary>
        public static CalcItemProperty MotorBeginningTorque { get; } = Create("T", "MB", nameof(MotorBeginningTorque), "N・m", 3);

        /// <summary>Coil resistance of the motor.</summary>
        public static CalcItemProperty MotorCoilResistance { get; } = Create("R", "M", nameof(MotorCoilResistance), "Ω", 3);

        /// <summary>Efficiency of the motor.</summary>
        public static CalcItemProperty MotorEfficiency { get; } = Create("η", "M", nameof(MotorEfficiency), "-", 3);

        /// <summary>Magnetic attractive force of the linear motor.</summary>
        public static CalcItemProperty MotorMagneticAttractiveForce { get; } = Create("F", "a", nameof(MotorMagneticAttractiveForce), "N", 2);

        /// <summary>Output torque (thrust) of the motor in each segment.</summary>
        public static CalcItemProperty MotorOutputTorque { get; } = Create("T", "M", nameof(MotorOutputTorque), "N・m", 3);

        /// <summary>Rated current of the motor.</summary>
        public static CalcItemProperty MotorRatedCurrent { get; } = Create("I", "R", nameof(MotorRatedCurrent), "A", 2);

        /// <summary>Rated output of the motor.</summary>
        public static CalcItemProperty MotorRatedOutput { get; } = Create("P", "R", nameof(MotorRatedOutput), "W", 1);

        /// <summary>Reverse efficiency of the motor.</summary>
        public static CalcItemProperty MotorReverseEfficiency { get; } = Create("η", "Rev", nameof(MotorReverseEfficiency), "-", 3);

        /// <summary>Motor-side average velocity of each segment.</summary>
        public static CalcItemProperty MotorSideAverageVelocity { get; } = Create("ω", "MA", nameof(MotorSideAverageVelocity), "rad/s", 3);

        /// <summary>Motor-side velocity at the start of each segment.</summary>
        public static CalcItemProperty MotorSideBeginningVelocity { get; } = Create("ω", "MB", nameof(MotorSideBeginningVelocity), "rad/s", 3);

        /// <summary>Motor-side velocity at the end of each segment.</summary>
        public static CalcItemProperty MotorSideEndVelocity { get; } = Create("ω", "ME", nameof(MotorSideEndVelocity), "rad/s", 3);

        /// <summary>Total instantaneous power at the start of each segment without a common bus.</summary>
        public static CalcItemProperty NotCommonTotalBeginningInstantaneousPower { get; } = Create("P", "BTn", nameof(NotCommonTotalBeginningInstantaneousPower), "W", 1);

        /// <summary>Total instantaneous power at the end of each segment without a common bus.</summary>
        public static CalcItemProperty NotCommonTotalEndInstantaneousPower { get; } = Create("P", "ETn", nameof(NotCommonTotalEndInstantaneousPower), "W", 1);

        /// <summary>Power factor of the converter in power running.</summary>
        public static CalcItemProperty PowerFactorPowerRunning { get; } = Create("cosφ", "P", nameof(PowerFactorPowerRunning), "-", 3);

        /// <summary>Power factor of the converter in regeneration.</summary>
        public static CalcItemProperty PowerFactorRegeneration { get; } = Create("cosφ", "R", nameof(PowerFactorRegeneration), "-", 3);

        /// <summary>Rated current of the converter in power running.</summary>
        public static CalcItemProperty RatedCurrentPowerRunning { get; } = Create("I", "CP", nameof(RatedCurrentPowerRunning), "A", 2);

        /// <summary>Rated current of the converter in regeneration.</summary>
        public static CalcItemProperty RatedCurrentRegeneration { get; } = Create("I", "CR", nameof(RatedCurrentRegeneration), "A", 2);

        /// <summary>Loss of the reactor.</summary>
        public static CalcItemProperty ReactorLoss { get; } = Create("P", "LR", nameof(ReactorLoss), "W", 1);

        /// <summary>Efficiency of the reducer.</summary>
        public static CalcItemProperty ReducerEfficiency { get; } = Create("η", "G", nameof(ReducerEfficiency), "-", 3);

        /// <summary>Inertia of the reducer.</summary>
        public static CalcItemProperty ReducerInertia { get; } = Create("J", "G", nameof(ReducerInertia), "kg・m²", 9);

        /// <summary>Loss torque of the reducer.</summary>
        public static CalcItemProperty ReducerLossTorque { get; } = Create("T", "LG", nameof(ReducerLossTorque), "N・m", 3);

        /// <summary>Reduction ratio of the reducer.</summary>
        public static CalcItemProperty ReducerRatio { get; } = Create("i", "G", nameof(ReducerRatio), "-", 3);

        /// <summary>Largest rate of regenerative power to the continuously permissible power.</summary>
        public static CalcItemProperty RegenerativeContPermPowerRate { get; } = Create("α", "RC", nameof(RegenerativeContPermPowerRate), "%", 2);

        /// <summary>Regenerative load rate.</summary>
        public static CalcItemProperty RegenerativeLoadRate { get; } = Create("α", "R", nameof(RegenerativeLoadRate), "%", 2);

        /// <summary>Largest rate of regenerative power to the permissible power.</summary>
        public static CalcItemProperty RegenerativePermPowerRate { get; } = Create("α", "RP", nameof(RegenerativePermPowerRate), "%", 2);

        /// <summary>Output energy of a drive unit in each segment.</summary>
        public static CalcItemProperty SectionAmpEnergy { get; } = Create("E", "A", nameof(SectionAmpEnergy), "J", 2);

        /// <summary>Output energy of a drive unit in each segment after its capacitor.</summary>
        public static CalcItemProperty SectionAmpEnergyConsideredCapacitor { get; } = Create("E", "AC", nameof(SectionAmpEnergyConsideredCapacitor), "J", 2);

        /// <summary>Power in each segment.</summary>
        public static CalcItemProperty SectionPower { get; } = Create("P", "", nameof(SectionPower), "W", 1);

        /// <summary>Duration of each segment.</summary>
        public static CalcItemProperty SectionTime { get; } = Create("t", "", nameof(SectionTime), "s", 4);

        /// <summary>Margin on the converter's average regenerative power.</summary>
        public static CalcItemProperty SimpleConverterAveMargin { get; } = Create("k", "A", nameof(SimpleConverterAveMargin), "-", 3);

        /// <summary>Energy the converter's capacitor can charge.</summary>
        public static CalcItemProperty SimpleConverterCapacitorChargingEnergy { get; } = Create("E", "CC", nameof(SimpleConverterCapacitorChargingEnergy), "J", 2);

        /// <summary>Margin on the converter's peak regenerative power.</summary>
        public static CalcItemProperty SimpleConverterMaxMargin { get; } = Create("k", "M", nameof(SimpleConverterMaxMargin), "-", 3);

        /// <summary>Electronic thermal accumulation time at a load current.</summary>
        public static CalcItemProperty ThermalCoefficientPerCurrent { get; } = Create("t", "Th", nameof(ThermalCoefficientPerCurrent), "s", 4);

        /// <summary>Total instantaneous power at the start of each segment.</summary>
        public static CalcItemProperty TotalBeginningInstantaneousPower { get; } = Create("P", "BT", nameof(TotalBeginningInstantaneousPower), "W", 1);

        /// <summary>Total energy the capacitors can charge.</summary>
        public static CalcItemProperty TotalCapacitorChargeableEnergy { get; } = Create("E", "CT", nameof(TotalCapacitorChargeableEnergy), "J", 2);

        /// <summary>Total input current of the converter.</summary>
        public static CalcItemProperty TotalConverterInputCurrent { get; } = Create("I", "CT", nameof(TotalConverterInputCurrent), "A", 2);

        /// <summary>Total instantaneous power at the end of each segment.</summary>
        public static CalcItemProperty TotalEndInstantaneousPower { get; } = Create("P", "ET", nameof(TotalEndInstantaneousPower), "W", 1);

        /// <summary>Total input power of the inverters.</summary>
        public static CalcItemProperty TotalInverterInputPower { get; } = Create("P", "IT", nameof(TotalInverterInputPower), "W", 1);

        /// <summary>Permissible load rate of the transistor protection.</summary>
        public static CalcItemProperty TransistorProtectionThermal { get; } = Create("α", "Tr", nameof(TransistorProtectionThermal), "%", 2);

        /// <summary>Reduction ratio of each transmission stage.</summary>
        public static CalcItemProperty TransmissionReductionRatio { get; } = Create("i", "T", nameof(TransmissionReductionRatio), "-", 3);

        /// <summary>Inertia of each transmission stage.</summary>
        public static CalcItemProperty TransmissionInertia { get; } = Create("J", "T", nameof(TransmissionInertia), "kg・m²", 9);

        /// <summary>Efficiency of each transmission stage.</summary>
        public static CalcItemProperty TransmissionEfficiency { get; } = Create("η", "T", nameof(TransmissionEfficiency), "-", 3);

        /// <summary>Loss torque of each transmission stage.</summary>
        public static CalcItemProperty TransmissionLossTorque { get; } = Create("T", "LT", nameof(TransmissionLossTorque), "N・m", 3);

        /// <summary>Inertia of the rotary motor [kg・m²], or mass of the linear motor's mover [kg].</summary>
        public static CalcItemProperty MotorInertiaOrWeight(bool isLinear)
            => isLinear ? MotorWeight : MotorInertia;

        /// <summary>Maximum speed of the motor; an inverter's motor is limited by the inverter's setting.</summary>
        public static CalcItemProperty MotorMaxSpeed(bool isLinear, bool isInverter)
            => isLinear ? MotorMaxLinearSpeed : (isInverter ? InverterMotorMaxSpeed : MotorMaxRotationSpeed);

        /// <summary>Maximum torque of the rotary motor, or maximum thrust of the linear motor.</summary>
        public static CalcItemProperty MotorMaxTorqueOrThrust(bool isLinear)
            => isLinear ? MotorMaxThrust : MotorMaxTorque;

        /// <summary>Rated speed of the motor.</summary>
        public static CalcItemProperty MotorRatedSpeed(bool isLinear)
            => isLinear ? MotorRatedLinearSpeed : MotorRatedRotationSpeed;

        /// <summary>Rated torque of the rotary motor, or rated thrust of the linear motor.</summary>
        public static CalcItemProperty MotorRatedTorqueOrThrust(bool isLinear)
            => isLinear ? MotorRatedThrust : MotorRatedTorque;

        /// <summary>
        /// Recommended ratio of load inertia to motor inertia (of load mass to mover mass for a
        /// linear motor); with a partner maker's gear box the gear box maker's ratio applies.
        /// </summary>
        public static CalcItemProperty RecommendedInertiaRatio(bool isLinear, bool isPartnerGear)
            => isLinear ? RecommendedMassRatio : (isPartnerGear ? RecommendedInertiaRatioWithPartnerGear : RecommendedLoadInertiaRatio);

        private static CalcItemProperty MotorInertia { get; } = Create("J", "M", nameof(MotorInertia), "kg・m²", 9);
        private static CalcItemProperty MotorWeight { get; } = Create("W", "M", nameof(MotorWeight), "kg", 3);
        private static CalcItemProperty MotorMaxRotationSpeed { get; } = Create("N", "max", "MotorMaxSpeed", "rad/s", 3);
        private static CalcItemProperty InverterMotorMaxSpeed { get; } = Create("N", "max", nameof(InverterMotorMaxSpeed), "rad/s", 3);
        private static CalcItemProperty MotorMaxLinearSpeed { get; } = Create("V", "max", "MotorMaxLinearSpeed", "m/s", 3);
        private static CalcItemProperty MotorMaxTorque { get; } = Create("T", "max", nameof(MotorMaxTorque), "N・m", 3);
        private static CalcItemProperty MotorMaxThrust { get; } = Create("F", "max", nameof(MotorMaxThrust), "N", 2);
        private static CalcItemProperty MotorRatedRotationSpeed { get; } = Create("N", "R", "MotorRatedSpeed", "rad/s", 3);
        private static CalcItemProperty MotorRatedLinearSpeed { get; } = Create("V", "R", "MotorRatedLinearSpeed", "m/s", 3);
        private static CalcItemProperty MotorRatedTorque { get; } = Create("T", "R", nameof(MotorRatedTorque), "N・m", 3);
        private static CalcItemProperty MotorRatedThrust { get; } = Create("F", "R", nameof(MotorRatedThrust), "N", 2);
        private static CalcItemProperty RecommendedLoadInertiaRatio { get; } = Create("m", "R", "RecommendedInertiaRatio", "-", 2);
        private static CalcItemProperty RecommendedInertiaRatioWithPartnerGear { get; } = Create("m", "RG", nameof(RecommendedInertiaRatioWithPartnerGear), "-", 2);
        private static CalcItemProperty RecommendedMassRatio { get; } = Create("m", "R", nameof(RecommendedMassRatio), "-", 2);

        private const int HistoricalDefaultScale = 6;

        /// <summary>A property whose symbol is <paramref name="main"/> with the subscript <paramref name="subscript"/>.</summary>
        internal static CalcItemProperty Create(string main, string subscript, string caption, string unit, int decimalScale)
            => new CalcItemProperty(
                string.IsNullOrEmpty(subscript) ? new MString(main, 0) : new MString(main + subscript, main.Length),
                caption,
                unit,
                decimalScale);
    }
}
