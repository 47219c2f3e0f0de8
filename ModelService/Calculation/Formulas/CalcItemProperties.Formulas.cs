/*
 * Declares the named quantities that formulas attach to their results and intermediate values.
 * Each is a get-only static property built by one Create call from a symbol, a subscript, the
 * member name as caption, a unit and a trailing integer. Each initializer runs once, during the
 * class's static initialization, so every read returns the same instance. ElectromagnetismCalc
 * chooses among some of them by its inputs: its isTotal flag switches the regenerative, capacitor
 * and resistor energies between a per-axis property and a bus-wide one. Subscripts follow a
 * pattern: B, E and A mark start, end and average, a trailing T marks bus totals, and a trailing n
 * marks not-common values.
 */
namespace Calculation
{
    /// <summary>
    /// The quantities the formula libraries and the load-mechanism calculators give their results
    /// and intermediate steps. Captions are the member names, as in the other part of this class.
    /// </summary>
    public static partial class CalcItemProperties
    {
        #region Constants

        /// <summary>The circle constant.</summary>
        internal static CalcItemProperty Pi { get; } = Create("π", "", nameof(Pi), "-", 6);

        /// <summary>Standard gravity.</summary>
        internal static CalcItemProperty Gravity { get; } = Create("g", "", nameof(Gravity), "m/s²", 5);

        #endregion

        #region Load side (mechanism calculators)

        /// <summary>Load speed at the start of each segment (linear load).</summary>
        internal static CalcItemProperty LoadBeginningSpeed { get; } = Create("v", "B", nameof(LoadBeginningSpeed), "m/s", 4);

        /// <summary>Load speed at the end of each segment (linear load).</summary>
        internal static CalcItemProperty LoadEndSpeed { get; } = Create("v", "E", nameof(LoadEndSpeed), "m/s", 4);

        /// <summary>Average load speed of each segment (linear load).</summary>
        internal static CalcItemProperty LoadAverageSpeed { get; } = Create("v", "A", nameof(LoadAverageSpeed), "m/s", 4);

        /// <summary>Load acceleration of each segment (linear load).</summary>
        internal static CalcItemProperty LoadAcceleration { get; } = Create("a", "", nameof(LoadAcceleration), "m/s²", 4);

        /// <summary>Load angular velocity at the start of each segment (rotary load).</summary>
        internal static CalcItemProperty LoadBeginningAngularVelocity { get; } = Create("ω", "B", nameof(LoadBeginningAngularVelocity), "rad/s", 3);

        /// <summary>Load angular velocity at the end of each segment (rotary load).</summary>
        internal static CalcItemProperty LoadEndAngularVelocity { get; } = Create("ω", "E", nameof(LoadEndAngularVelocity), "rad/s", 3);

        /// <summary>Average load angular velocity of each segment (rotary load).</summary>
        internal static CalcItemProperty LoadAverageAngularVelocity { get; } = Create("ω", "A", nameof(LoadAverageAngularVelocity), "rad/s", 3);

        /// <summary>Load angular acceleration of each segment (rotary load).</summary>
        internal static CalcItemProperty LoadAngularAcceleration { get; } = Create("α", "", nameof(LoadAngularAcceleration), "rad/s²", 3);

        /// <summary>Load mass of each segment as the motion pattern gives it.</summary>
        internal static CalcItemProperty LoadMassOfSegment { get; } = Create("W", "Ls", nameof(LoadMassOfSegment), "kg", 3);

        /// <summary>Load inertia of each segment as the motion pattern gives it.</summary>
        internal static CalcItemProperty LoadInertiaOfSegment { get; } = Create("J", "Ls", nameof(LoadInertiaOfSegment), "kg・m²", 9);

        /// <summary>External force of each segment as the motion pattern gives it.</summary>
        internal static CalcItemProperty ExternalForceOfSegment { get; } = Create("F", "Cs", nameof(ExternalForceOfSegment), "N", 2);

        /// <summary>External torque of each segment as the motion pattern gives it.</summary>
        internal static CalcItemProperty ExternalTorqueOfSegment { get; } = Create("T", "Cs", nameof(ExternalTorqueOfSegment), "N・m", 3);

        /// <summary>Mass moved in each segment.</summary>
        internal static CalcItemProperty MovingMass { get; } = Create("m", "", nameof(MovingMass), "kg", 3);

        /// <summary>Force on the load along its motion in each segment.</summary>
        internal static CalcItemProperty LoadForce { get; } = Create("F", "L", nameof(LoadForce), "N", 2);

        /// <summary>Crank (or drum) angle at the start of each segment.</summary>
        internal static CalcItemProperty CrankAngle { get; } = Create("θ", "C", nameof(CrankAngle), "rad", 4);

        /// <summary>Load travel per crank angle (dx/dθ) in each segment.</summary>
        internal static CalcItemProperty CrankSpeedRatio { get; } = Create("k", "C", nameof(CrankSpeedRatio), "m/rad", 5);

        /// <summary>Winding diameter at the start of each segment.</summary>
        internal static CalcItemProperty WindingBeginningDiameter { get; } = Create("D", "B", nameof(WindingBeginningDiameter), "m", 4);

        /// <summary>Winding diameter at the end of each segment.</summary>
        internal static CalcItemProperty WindingEndDiameter { get; } = Create("D", "E", nameof(WindingEndDiameter), "m", 4);

        /// <summary>Length of material wound (unwound) at the start of each segment.</summary>
        internal static CalcItemProperty WoundLength { get; } = Create("L", "W", nameof(WoundLength), "m", 3);

        /// <summary>Shaft power a fan or pump needs at the highest speed of the pattern.</summary>
        internal static CalcItemProperty FluidPower { get; } = Create("P", "F", nameof(FluidPower), "W", 1);

        /// <summary>Highest load speed of the pattern.</summary>
        internal static CalcItemProperty LoadMaxAngularVelocity { get; } = Create("ω", "max", nameof(LoadMaxAngularVelocity), "rad/s", 3);

        /// <summary>Travel of a linear load per radian of the mechanism's input shaft.</summary>
        internal static CalcItemProperty TravelPerRadian { get; } = Create("r", "", nameof(TravelPerRadian), "m/rad", 8);

        /// <summary>Revolutions of the mechanism's input shaft per revolution of a rotary load.</summary>
        internal static CalcItemProperty TurnsPerLoadRevolution { get; } = Create("n", "", nameof(TurnsPerLoadRevolution), "-", 4);

        /// <summary>Load-side velocity (mechanism input shaft) at the start of each segment.</summary>
        internal static CalcItemProperty LoadSideBeginningVelocity { get; } = Create("ω", "LB", nameof(LoadSideBeginningVelocity), "rad/s", 3);

        /// <summary>Load-side velocity (mechanism input shaft) at the end of each segment.</summary>
        internal static CalcItemProperty LoadSideEndVelocity { get; } = Create("ω", "LE", nameof(LoadSideEndVelocity), "rad/s", 3);

        /// <summary>Load-side average velocity (mechanism input shaft) of each segment.</summary>
        internal static CalcItemProperty LoadSideAverageVelocity { get; } = Create("ω", "LA", nameof(LoadSideAverageVelocity), "rad/s", 3);

        /// <summary>Load-side angular acceleration (mechanism input shaft) of each segment.</summary>
        internal static CalcItemProperty LoadSideAcceleration { get; } = Create("α", "L", nameof(LoadSideAcceleration), "rad/s²", 3);

        /// <summary>Load inertia at the mechanism input shaft in each segment.</summary>
        internal static CalcItemProperty LoadSideInertia { get; } = Create("J", "L", nameof(LoadSideInertia), "kg・m²", 9);

        /// <summary>Torque at the mechanism input shaft in each segment.</summary>
        internal static CalcItemProperty LoadSideTorque { get; } = Create("T", "L", nameof(LoadSideTorque), "N・m", 3);

        #endregion

        #region Transmission side and motor side

        /// <summary>
        /// These follow the load-side velocities with T in place of L in the subscript (TB, TE, TA
        /// against LB, LE, LA), so the two sides stay distinguishable when both appear in one
        /// calculation.
        /// </summary>
        internal static CalcItemProperty TransmissionSideBeginningVelocity { get; } = Create("ω", "TB", nameof(TransmissionSideBeginningVelocity), "rad/s", 3);
        internal static CalcItemProperty TransmissionSideEndVelocity { get; } = Create("ω", "TE", nameof(TransmissionSideEndVelocity), "rad/s", 3);
        internal static CalcItemProperty TransmissionSideAverageVelocity { get; } = Create("ω", "TA", nameof(TransmissionSideAverageVelocity), "rad/s", 3);
        /// <summary>
        /// Like every other acceleration in the class, this is in rad/s² with trailing integer 3;
        /// only the subscript tells the load, transmission and motor sides apart.
        /// </summary>
        internal static CalcItemProperty TransmissionSideAcceleration { get; } = Create("α", "T", nameof(TransmissionSideAcceleration), "rad/s²", 3);
        /// <summary>
        /// The subscript LT places this between the load-side inertia (L) and the motor-side
        /// inertia (LM). Like every inertia here, it takes 9 as its trailing integer, the largest
        /// value in the class.
        /// </summary>
        internal static CalcItemProperty TransmissionSideLoadInertia { get; } = Create("J", "LT", nameof(TransmissionSideLoadInertia), "kg・m²", 9);

        /// <summary>Torque at the input of a transmission stage before its efficiency.</summary>
        internal static CalcItemProperty TransmissionSideTorque { get; } = Create("T", "T", nameof(TransmissionSideTorque), "N・m", 3);

        /// <summary>Torque at the input of a transmission stage with its efficiency.</summary>
        internal static CalcItemProperty TransmissionSideTorqueWithEfficiency { get; } = Create("T", "Tη", nameof(TransmissionSideTorqueWithEfficiency), "N・m", 3);

        internal static CalcItemProperty MotorSideAcceleration { get; } = Create("α", "M", nameof(MotorSideAcceleration), "rad/s²", 3);
        internal static CalcItemProperty MotorSideLoadInertia { get; } = Create("J", "LM", nameof(MotorSideLoadInertia), "kg・m²", 9);
        /// <summary>
        /// Every force and thrust in N in this class takes trailing integer 2, and every torque in
        /// N・m takes 3. A new force or torque quantity should keep to this.
        /// </summary>
        internal static CalcItemProperty MotorFrictionForce { get; } = Create("F", "fM", nameof(MotorFrictionForce), "N", 2);
        internal static CalcItemProperty MotorLoadForce { get; } = Create("F", "LM", nameof(MotorLoadForce), "N", 2);
        internal static CalcItemProperty MotorOutputThrust { get; } = Create("F", "M", nameof(MotorOutputThrust), "N", 2);

        #endregion

        #region Speed, inertia and torque judgements

        /// <summary>
        /// The rotary and linear maxima share the subscript Mmax and differ in symbol and unit: N
        /// in rad/s and V in m/s.
        /// </summary>
        internal static CalcItemProperty MaxMotorSpeed { get; } = Create("N", "Mmax", nameof(MaxMotorSpeed), "rad/s", 3);
        internal static CalcItemProperty MaxMotorLinearSpeed { get; } = Create("V", "Mmax", nameof(MaxMotorLinearSpeed), "m/s", 3);
        internal static CalcItemProperty MinMotorSpeed { get; } = Create("N", "Mmin", nameof(MinMotorSpeed), "rad/s", 3);
        /// <summary>
        /// Each speed rate reuses the symbol of the speed it rates as its subscript (N, V, Nmin).
        /// Like every % quantity in the class, it takes trailing integer 2.
        /// </summary>
        internal static CalcItemProperty MaxSpeedRate { get; } = Create("α", "N", nameof(MaxSpeedRate), "%", 2);
        internal static CalcItemProperty MaxLinearSpeedRate { get; } = Create("α", "V", nameof(MaxLinearSpeedRate), "%", 2);
        internal static CalcItemProperty MinSpeedRate { get; } = Create("α", "Nmin", nameof(MinSpeedRate), "%", 2);
        /// <summary>
        /// The maximum load inertia and weight pair with InertiaRatio and WeightRatio below. The
        /// ratios are dimensionless ("-"), so their unit differs from the quantities they compare.
        /// </summary>
        internal static CalcItemProperty MaxLoadInertia { get; } = Create("J", "Lmax", nameof(MaxLoadInertia), "kg・m²", 9);
        internal static CalcItemProperty MaxLoadWeight { get; } = Create("W", "Lmax", nameof(MaxLoadWeight), "kg", 3);
        internal static CalcItemProperty InertiaRatio { get; } = Create("m", "", nameof(InertiaRatio), "-", 2);
        internal static CalcItemProperty WeightRatio { get; } = Create("m", "W", nameof(WeightRatio), "-", 2);
        /// <summary>
        /// Peak values carry subscript P, effective ones rms and at-stop ones S (Smax for their
        /// maxima). Torque forms are for rotary motors and thrust forms for linear ones.
        /// </summary>
        internal static CalcItemProperty PeakTorque { get; } = Create("T", "P", nameof(PeakTorque), "N・m", 3);
        internal static CalcItemProperty PeakThrust { get; } = Create("F", "P", nameof(PeakThrust), "N", 2);
        internal static CalcItemProperty PeakLoadRate { get; } = Create("α", "P", nameof(PeakLoadRate), "%", 2);
        internal static CalcItemProperty ShortTimeTorqueRate { get; } = Create("α", "ST", nameof(ShortTimeTorqueRate), "%", 2);
        internal static CalcItemProperty EffectiveTorque { get; } = Create("T", "rms", nameof(EffectiveTorque), "N・m", 3);
        internal static CalcItemProperty EffectiveThrust { get; } = Create("F", "rms", nameof(EffectiveThrust), "N", 2);
        internal static CalcItemProperty EffectiveLoadRate { get; } = Create("α", "rms", nameof(EffectiveLoadRate), "%", 2);
        internal static CalcItemProperty EffectiveLoadTorqueAtStop { get; } = Create("T", "S", nameof(EffectiveLoadTorqueAtStop), "N・m", 3);
        internal static CalcItemProperty EffectiveLoadThrustAtStop { get; } = Create("F", "S", nameof(EffectiveLoadThrustAtStop), "N", 2);
        internal static CalcItemProperty MaxEffectiveLoadTorqueAtStop { get; } = Create("T", "Smax", nameof(MaxEffectiveLoadTorqueAtStop), "N・m", 3);
        internal static CalcItemProperty MaxEffectiveLoadThrustAtStop { get; } = Create("F", "Smax", nameof(MaxEffectiveLoadThrustAtStop), "N", 2);
        internal static CalcItemProperty EffectiveLoadTorqueRateAtStop { get; } = Create("α", "S", nameof(EffectiveLoadTorqueRateAtStop), "%", 2);

        #endregion

        #region Power, energy, regeneration

        /// <summary>
        /// ElectromagnetismCalc.OutputPowersOfSegment names each ωA·TM with this property. For
        /// example, 100 rad/s and 2 N·m give 200 W. A negative product marks a segment in which the
        /// motor regenerates.
        /// </summary>
        internal static CalcItemProperty OutputPowerOfSegment { get; } = Create("P", "O", nameof(OutputPowerOfSegment), "W", 1);
        /// <summary>
        /// DrivingEnergies keeps the sign of PO·t, so regenerating segments stay negative.
        /// MotorOutput and AmpOutputEnergies depend on that sign to sort the segments.
        /// </summary>
        internal static CalcItemProperty DrivingEnergy { get; } = Create("E", "D", nameof(DrivingEnergy), "J", 2);
        /// <summary>
        /// MotorOutput sums only the positive driving energies and divides by the cycle time. For
        /// example, 100, −40 and 60 J over tf = 2 s give (100 + 60) / 2 = 80 W.
        /// </summary>
        internal static CalcItemProperty MotorOutput { get; } = Create("P", "M", nameof(MotorOutput), "W", 1);
        /// <summary>
        /// ElectromagnetismCalc.MotorOutputRate names FormulaHelper.Rate of the average output
        /// against the rated output with this property.
        /// </summary>
        internal static CalcItemProperty MotorOutputRate { get; } = Create("α", "PM", nameof(MotorOutputRate), "%", 2);
        /// <summary>
        /// RegenerativeEnergies takes this when isTotal is false and the Total form below when it
        /// is true. An amp energy of −30 J becomes 30 J, and a zero or positive one becomes 0.
        /// </summary>
        internal static CalcItemProperty RegenerativeEnergy { get; } = Create("E", "R", nameof(RegenerativeEnergy), "J", 2);
        internal static CalcItemProperty TotalRegenerativeEnergy { get; } = Create("E", "RT", nameof(TotalRegenerativeEnergy), "J", 2);
        /// <summary>
        /// Worked example: a 50 J capacitor with amp energies −30, −40, +20 and −10 J gives 30, 20
        /// (the room left, 50 − 30), 0 and 10 J. The +20 J empties the run, but a zero entry would
        /// keep it. Entries are named by property.Indexed, counting from 1.
        /// </summary>
        internal static CalcItemProperty AmpCapacitorChargeableEnergy { get; } = Create("E", "Cc", nameof(AmpCapacitorChargeableEnergy), "J", 2);
        internal static CalcItemProperty TotalAmpCapacitorChargeableEnergy { get; } = Create("E", "CcT", nameof(TotalAmpCapacitorChargeableEnergy), "J", 2);
        /// <summary>
        /// Continuing the capacitor example: regenerative energies 30, 40, 0 and 10 J less the
        /// charged 30, 20, 0 and 10 J leave 0, 20, 0 and 0 J for the resistor. Segments with no
        /// regenerative energy are forced to 0.
        /// </summary>
        internal static CalcItemProperty ResistorConsumingEnergy { get; } = Create("E", "RR", nameof(ResistorConsumingEnergy), "J", 2);
        internal static CalcItemProperty TotalResistorConsumingEnergy { get; } = Create("E", "RRT", nameof(TotalResistorConsumingEnergy), "J", 2);
        /// <summary>
        /// ShortTimeRegenerativePowers divides each resistor energy by its segment time: 20 J over
        /// 0.5 s gives 40 W. A zero energy gives 0 without dividing.
        /// </summary>
        internal static CalcItemProperty RegenerativePowerOfSegment { get; } = Create("P", "RS", nameof(RegenerativePowerOfSegment), "W", 1);
        /// <summary>
        /// The sum of resistor energies over the whole cycle time: 20 J in a 2 s cycle gives 10 W.
        /// </summary>
        internal static CalcItemProperty RegenerativePower { get; } = Create("P", "R", nameof(RegenerativePower), "W", 1);
        /// <summary>
        /// The sum of the durations of segments whose resistor energy is above zero. Segments at
        /// zero add nothing.
        /// </summary>
        internal static CalcItemProperty RegenerativeEnergyConsumingTime { get; } = Create("t", "R", nameof(RegenerativeEnergyConsumingTime), "s", 4);
        /// <summary>
        /// For example, with τ = 10 s, t = 2 s, PRS = 500 W and PR = 100 W, the result is (500·2 +
        /// 100·8) / 10 = 180 W. A segment at least τ long, or a τ of zero or below, keeps PRS.
        /// </summary>
        internal static CalcItemProperty RegenerativePowerConsideredWithTimeConst { get; } = Create("P", "Rτ", nameof(RegenerativePowerConsideredWithTimeConst), "W", 1);
        /// <summary>
        /// These are nonzero only where the amp energy is negative and ω·T is below zero, so −ω·T·η
        /// comes out positive for a positive η. For example, ω = 100 rad/s, T = −3 N·m and η = 0.9
        /// give 270 W.
        /// </summary>
        internal static CalcItemProperty BeginningInstantaneousRegenerativePower { get; } = Create("P", "RB", nameof(BeginningInstantaneousRegenerativePower), "W", 1);
        internal static CalcItemProperty EndInstantaneousRegenerativePower { get; } = Create("P", "RE", nameof(EndInstantaneousRegenerativePower), "W", 1);

        #endregion

        #region Current and thermal

        /// <summary>
        /// Three MotorCurrents overloads name their results with this property. In the proportional
        /// one, for example, |T| = 1.5 N·m against TR = 3 N·m at IR = 4 A gives 2 A.
        /// </summary>
        internal static CalcItemProperty MotorCurrent { get; } = Create("I", "M", nameof(MotorCurrent), "A", 3);
        /// <summary>
        /// RootMeanSquareCurrent names √(Σ I²·t / tf) with this property. For example, 3 A for 1 s
        /// and 1 A for 1 s in a 2 s cycle give √5 ≈ 2.24 A.
        /// </summary>
        internal static CalcItemProperty EffectiveCurrent { get; } = Create("I", "rms", nameof(EffectiveCurrent), "A", 3);
        /// <summary>
        /// Both this and the next property rate an effective current against a rated current. This
        /// one names CurrentEffectiveLoadRate, which receives an already computed effective
        /// current. The next names the linear-motor table path, which computes the RMS current
        /// itself.
        /// </summary>
        internal static CalcItemProperty CurrentEffectiveLoadRate { get; } = Create("α", "I", nameof(CurrentEffectiveLoadRate), "%", 2);
        internal static CalcItemProperty EffectiveCurrentLoadRate { get; } = Create("α", "Irms", nameof(EffectiveCurrentLoadRate), "%", 2);
        /// <summary>
        /// For a constant-speed segment above the rated speed, TR 10 N·m, NR 150 rad/s, |ω| 300
        /// rad/s and |T| 4 N·m give 4 / (10·150/300)·100 = 80 %, where 40 % would apply below that
        /// speed.
        /// </summary>
        internal static CalcItemProperty TorqueLoadRate { get; } = Create("α", "T", nameof(TorqueLoadRate), "%", 2);
        /// <summary>
        /// Values are in % of the rated current. For a segment from 100 to 200 rad/s with a rated
        /// speed of 150, the characteristic is read at 100, 150 and 200, and each half of the span
        /// weighs one half of the mean square.
        /// </summary>
        internal static CalcItemProperty MotorCurrentValue { get; } = Create("I", "%", nameof(MotorCurrentValue), "%", 2);
        /// <summary>
        /// The coefficient is read at |ωA| as the function value fk, so it shows in the calculation
        /// process with the speed it came from.
        /// </summary>
        internal static CalcItemProperty MotorCoolCoef { get; } = Create("k", "c", nameof(MotorCoolCoef), "-", 3);
        /// <summary>
        /// The unit is % because the currents are MotorCurrentValue percentages. For example, 100 %
        /// at k = 1 for 3 s and 50 % at k = 0.5 for 1 s give √((30000 + 5000) / 4) ≈ 93.5 %.
        /// </summary>
        internal static CalcItemProperty MotorEquivalentCurrent { get; } = Create("I", "eq", nameof(MotorEquivalentCurrent), "%", 2);
        /// <summary>
        /// ElectricThermalTime multiplies this by 100 to get the permissible current in %, so a
        /// characteristic of 1 allows 100 %.
        /// </summary>
        internal static CalcItemProperty ElectricThermalFeature { get; } = Create("k", "th", nameof(ElectricThermalFeature), "-", 3);
        /// <summary>
        /// For example, at I = 150 % with Ith = 100 %, ln(22500 / 12500) = ln 1.8, so the relay
        /// trips after τ·ln 1.8 = 60 s. A current at or below Ith gives 0.
        /// </summary>
        internal static CalcItemProperty ElectricThermalTime { get; } = Create("t", "th", nameof(ElectricThermalTime), "s", 3);
        /// <summary>
        /// Names the fixed τ = 60 / ln 1.8 ≈ 102.1 s that ElectricThermalTime uses in every
        /// segment.
        /// </summary>
        internal static CalcItemProperty ElectricThermalTimeConstant { get; } = Create("τ", "th", nameof(ElectricThermalTimeConstant), "s", 3);
        /// <summary>
        /// Converts the motor current from percent of the motor's rating to percent of the
        /// inverter's rating. For example, 120 % of a 5 A motor on a 10 A inverter gives 60 %.
        /// </summary>
        internal static CalcItemProperty InvRatedCurrentLoadRate { get; } = Create("α", "Inv", nameof(InvRatedCurrentLoadRate), "%", 2);
        /// <summary>
        /// TransistorRate names FormulaHelper.Rate of the inverter current load rate against the
        /// transistor protection level with this property.
        /// </summary>
        internal static CalcItemProperty TransistorProtectionRate { get; } = Create("α", "TrP", nameof(TransistorProtectionRate), "%", 2);

        #endregion

        #region Multi-axis power and energy

        /// <summary>
        /// The multi-axis power figures are all in W with trailing integer 1, like every power in
        /// the class.
        /// </summary>
        internal static CalcItemProperty TotalSectionPower { get; } = Create("P", "T", nameof(TotalSectionPower), "W", 1);
        internal static CalcItemProperty PeakPower { get; } = Create("P", "peak", nameof(PeakPower), "W", 1);
        internal static CalcItemProperty PeakPowerRunning { get; } = Create("P", "peakP", nameof(PeakPowerRunning), "W", 1);
        internal static CalcItemProperty PeakRegeneration { get; } = Create("P", "peakR", nameof(PeakRegeneration), "W", 1);
        internal static CalcItemProperty RmsPower { get; } = Create("P", "rms", nameof(RmsPower), "W", 1);
        internal static CalcItemProperty AveragePower { get; } = Create("P", "ave", nameof(AveragePower), "W", 1);
        /// <summary>
        /// Each not-common variant appends n to the subscript of its common counterpart (peakP to
        /// peakPn, peakR to peakRn, ave to aven), so the two stay distinguishable side by side.
        /// </summary>
        internal static CalcItemProperty PeakPowerRunningNotCommon { get; } = Create("P", "peakPn", nameof(PeakPowerRunningNotCommon), "W", 1);
        internal static CalcItemProperty PeakRegenerationNotCommon { get; } = Create("P", "peakRn", nameof(PeakRegenerationNotCommon), "W", 1);
        internal static CalcItemProperty AveragePowerNotCommon { get; } = Create("P", "aven", nameof(AveragePowerNotCommon), "W", 1);
        internal static CalcItemProperty TotalSectionAmpEnergy { get; } = Create("E", "AT", nameof(TotalSectionAmpEnergy), "J", 2);
        internal static CalcItemProperty PeakPowerRate { get; } = Create("α", "peak", nameof(PeakPowerRate), "%", 2);
        internal static CalcItemProperty RmsPowerRate { get; } = Create("α", "Prms", nameof(RmsPowerRate), "%", 2);
        internal static CalcItemProperty GroupRegenerativePower { get; } = Create("P", "Rave", nameof(GroupRegenerativePower), "W", 1);
        internal static CalcItemProperty PermissibleRegenerativePower { get; } = Create("P", "Rper", nameof(PermissibleRegenerativePower), "W", 1);
        internal static CalcItemProperty PeakRegenerativeCapacity { get; } = Create("P", "Rpeak", nameof(PeakRegenerativeCapacity), "W", 1);
        /// <summary>
        /// This is the only quantity in μF and the only one with trailing integer 0.
        /// </summary>
        internal static CalcItemProperty TotalInverterCapacitance { get; } = Create("C", "IT", nameof(TotalInverterCapacitance), "μF", 0);
        internal static CalcItemProperty TotalInstantaneousMotorOutput { get; } = Create("P", "MiT", nameof(TotalInstantaneousMotorOutput), "W", 1);
        /// <summary>
        /// These currents in A take trailing integer 2, where MotorCurrent and EffectiveCurrent
        /// take 3.
        /// </summary>
        internal static CalcItemProperty PeakPowerRunningCurrent { get; } = Create("I", "peakP", nameof(PeakPowerRunningCurrent), "A", 2);
        internal static CalcItemProperty PeakRegenerationCurrent { get; } = Create("I", "peakR", nameof(PeakRegenerationCurrent), "A", 2);
        internal static CalcItemProperty PeakPowerRunningLoadRate { get; } = Create("α", "CP", nameof(PeakPowerRunningLoadRate), "%", 2);
        internal static CalcItemProperty PeakRegenerationLoadRate { get; } = Create("α", "CR", nameof(PeakRegenerationLoadRate), "%", 2);
        internal static CalcItemProperty ConverterLoadRate { get; } = Create("α", "C", nameof(ConverterLoadRate), "%", 2);
        /// <summary>
        /// This time takes 4, like RegenerativeEnergyConsumingTime, where ElectricThermalTime takes
        /// 3.
        /// </summary>
        internal static CalcItemProperty ThermalAccumulationTime { get; } = Create("t", "acc", nameof(ThermalAccumulationTime), "s", 4);
        internal static CalcItemProperty ConverterThermalLoadRate { get; } = Create("α", "th", nameof(ConverterThermalLoadRate), "%", 2);
        internal static CalcItemProperty TotalMotorEnergy { get; } = Create("E", "MT", nameof(TotalMotorEnergy), "J", 2);
        internal static CalcItemProperty AmpStandbyEnergy { get; } = Create("E", "S", nameof(AmpStandbyEnergy), "J", 2);
        internal static CalcItemProperty CapacitorChargingEnergyOfSegment { get; } = Create("E", "Cs", nameof(CapacitorChargingEnergyOfSegment), "J", 2);
        internal static CalcItemProperty TotalAccumulatedEnergy { get; } = Create("E", "acc", nameof(TotalAccumulatedEnergy), "J", 2);
        /// <summary>
        /// This is given in Wh rather than the J used by the energies around it; 1 Wh is 3600 J, so
        /// 7200 J is 2 Wh. Both Wh quantities take trailing integer 4.
        /// </summary>
        internal static CalcItemProperty AccumulatedElectricEnergy { get; } = Create("E", "Wh", nameof(AccumulatedElectricEnergy), "Wh", 4);
        internal static CalcItemProperty NotCommonMotorEnergy { get; } = Create("E", "Mn", nameof(NotCommonMotorEnergy), "J", 2);
        internal static CalcItemProperty NotCommonCapacitorChargingEnergy { get; } = Create("E", "Csn", nameof(NotCommonCapacitorChargingEnergy), "J", 2);
        internal static CalcItemProperty NotCommonTotalIntegralEnergy { get; } = Create("E", "accn", nameof(NotCommonTotalIntegralEnergy), "J", 2);
        internal static CalcItemProperty AccumulatedElectricEnergyNotCommon { get; } = Create("E", "Whn", nameof(AccumulatedElectricEnergyNotCommon), "Wh", 4);
        internal static CalcItemProperty TotalCapacitorRechargeableEnergy { get; } = Create("E", "CRT", nameof(TotalCapacitorRechargeableEnergy), "J", 2);

        #endregion

        #region Input support (shapes)

        /// <summary>
        /// The shape quantities use bare symbols W and J with an empty subscript. They keep the
        /// class's kg → 3 and kg・m² → 9 pairings, as LoadMassOfSegment and the inertias do.
        /// </summary>
        internal static CalcItemProperty ShapeWeight { get; } = Create("W", "", nameof(ShapeWeight), "kg", 3);
        internal static CalcItemProperty ShapeInertia { get; } = Create("J", "", nameof(ShapeInertia), "kg・m²", 9);

        #endregion
    }
}
