using System;
using System.Collections.Generic;
using System.Linq;
using SyneRia.Math;

namespace Calculation
{
    /// <summary>
    /// Electrical side of a single axis: output power and energy, regeneration (capacitor,
    /// resistor, regenerative power), motor currents of servo motors (plain, torque maximization
    /// with d-axis current, linear motors by table) and the thermal figures of inverter motors.
    /// Energies are positive while the motor drives and negative while it regenerates; rates are
    /// percentages.
    /// </summary>
    public static class ElectromagnetismCalc
    {
        /// <summary>
        /// Time constant of the electronic thermal relay: a current of 150 % of the permissible
        /// current trips after 60 s, t = τ·ln(I² / (I² − Ith²)) gives τ = 60 / ln(1.8).
        /// </summary>
        private static readonly decimal ThermalTimeConstant = 60m / MathEx.Log(1.8m);

        #region Output

        /// <summary>Output power of each segment: PO = ωA·TM.</summary>
        public static CalcArray<V, VA, A, AA> OutputPowersOfSegment<V, VA, A, AA>(CalcArray<V, VA, A, AA> averageVelocities, CalcArray<V, VA, A, AA> torques)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.Build<V, VA, A, AA>(torques.Count, i => averageVelocities[i] * torques[i], CalcItemProperties.OutputPowerOfSegment);

        /// <summary>Energy the motor gives in each segment: ED = PO·t.</summary>
        public static CalcArray<V, VA, A, AA> DrivingEnergies<V, VA, A, AA>(CalcArray<V, VA, A, AA> times, CalcArray<V, VA, A, AA> powers)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.Build<V, VA, A, AA>(powers.Count, i => powers[i] * times[i], CalcItemProperties.DrivingEnergy);

        /// <summary>
        /// Average output of the motor over the cycle: the energy it drives with (regenerating
        /// segments left out) over the cycle time, PM = Σ ED(&gt;0) / tf.
        /// </summary>
        public static CalcValue<V, VA> MotorOutput<V, VA, A, AA>(CalcValue<V, VA> totalTime, CalcArray<V, VA, A, AA> drivingEnergies)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => (CalcValue<V, VA>.Sum(drivingEnergies.Where(e => e.ToDecimal() > 0)) / totalTime).ToCalcValue(CalcItemProperties.MotorOutput);

        /// <summary>Average output over rated output: αPM = PM / PR * 100.</summary>
        public static CalcValue<V, VA> MotorOutputRate<V, VA>(CalcValue<V, VA> ratedOutput, CalcValue<V, VA> averagePower)
            where VA : IValueAdapter<V>, new()
            => FormulaHelper.Rate(averagePower, ratedOutput, CalcItemProperties.MotorOutputRate);

        #endregion

        #region Energies

        /// <summary>
        /// Energy the drive gives the motor in each segment: a driving energy divided by the
        /// motor efficiency, a regenerative energy multiplied by it (EA = ED / η or ED·η).
        /// </summary>
        public static CalcArray<V, VA, A, AA> AmpOutputEnergies<V, VA, A, AA>(CalcValue<V, VA> reverseEfficiency, CalcArray<V, VA, A, AA> drivingEnergies)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => drivingEnergies
                .Select(e => (e.ToDecimal() > 0) ? e / reverseEfficiency : (e.ToDecimal() < 0) ? e * reverseEfficiency : CalcValue<V, VA>.Zero)
                .ToArray()
                .ToCalcArray<V, VA, A, AA>(CalcItemProperties.SectionAmpEnergy);

        /// <summary>
        /// Regenerative energy of each segment as a positive amount: ER = −EA where the drive
        /// takes energy back, else 0. <paramref name="isTotal"/> names the energies of all axes
        /// on one bus.
        /// </summary>
        public static CalcArray<V, VA, A, AA> RegenerativeEnergies<V, VA, A, AA>(CalcArray<V, VA, A, AA> ampOutputEnergies, bool isTotal)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => ampOutputEnergies
                .Select(e => (e.ToDecimal() < 0) ? -e : CalcValue<V, VA>.Zero)
                .ToArray()
                .ToCalcArray<V, VA, A, AA>(isTotal ? CalcItemProperties.TotalRegenerativeEnergy : CalcItemProperties.RegenerativeEnergy);

        /// <summary>
        /// Regenerative energy the capacitor takes up in each segment. Over a run of regenerating
        /// segments the capacitor fills up to its charging energy; a driving segment draws it
        /// empty again: ECc = min(−EA, EC − ΣECc of the run so far).
        /// </summary>
        public static CalcArray<V, VA, A, AA> AmpCapacitorChargeableEnergies<V, VA, A, AA>(CalcValue<V, VA> capacitorCharging, CalcArray<V, VA, A, AA> ampOutputEnergies, bool isTotal)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var property = isTotal ? CalcItemProperties.TotalAmpCapacitorChargeableEnergy : CalcItemProperties.AmpCapacitorChargeableEnergy;
            var result = new List<CalcValue<V, VA>>();
            var run = new List<CalcValue<V, VA>>();
            foreach (var energy in ampOutputEnergies)
            {
                // Each entry is named as it is made, so later entries refer to it by its symbol.
                var name = property.Indexed(result.Count + 1);
                if (energy.ToDecimal() < 0)
                {
                    var room = (run.Count == 0) ? capacitorCharging : capacitorCharging - CalcValue<V, VA>.Sum(run);
                    var charged = CalcValue<V, VA>.Min(-energy, room).ToCalcValue(name);
                    run.Add(charged);
                    result.Add(charged);
                }
                else
                {
                    if (energy.ToDecimal() > 0)
                    {
                        run.Clear();
                    }
                    result.Add(CalcValue<V, VA>.Zero.ToCalcValue(name));
                }
            }
            return new CalcArray<V, VA, A, AA>(result, property);
        }

        /// <summary>
        /// Energy of each segment after the capacitor took its share: EAC = EA + ECc (a
        /// regenerative energy shrinks by what the capacitor takes up).
        /// </summary>
        public static CalcArray<V, VA, A, AA> AmpCapacitorConsideredEnergies<V, VA, A, AA>(CalcArray<V, VA, A, AA> ampOutputEnergies, CalcArray<V, VA, A, AA> chargeableEnergies)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.Build<V, VA, A, AA>(ampOutputEnergies.Count,
                i => (chargeableEnergies[i].ToDecimal() == 0) ? ampOutputEnergies[i] : ampOutputEnergies[i] + chargeableEnergies[i],
                CalcItemProperties.SectionAmpEnergyConsideredCapacitor);

        /// <summary>
        /// Regenerative energy the resistor has to consume in each segment: the regenerative
        /// energy the capacitor could not take up, ERR = ER − ECc.
        /// </summary>
        public static CalcArray<V, VA, A, AA> RegenerativeResistorConsumingEnergies<V, VA, A, AA>(CalcArray<V, VA, A, AA> regenerativeEnergies, CalcArray<V, VA, A, AA> chargeableEnergies, bool isTotal)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.Build<V, VA, A, AA>(regenerativeEnergies.Count,
                i => (regenerativeEnergies[i].ToDecimal() == 0) ? CalcValue<V, VA>.Zero : regenerativeEnergies[i] - chargeableEnergies[i],
                isTotal ? CalcItemProperties.TotalResistorConsumingEnergy : CalcItemProperties.ResistorConsumingEnergy);

        #endregion

        #region Regenerative power

        /// <summary>Regenerative power of each segment: PRS = ERR / t.</summary>
        public static CalcArray<V, VA, A, AA> ShortTimeRegenerativePowers<V, VA, A, AA>(CalcArray<V, VA, A, AA> times, CalcArray<V, VA, A, AA> consumingEnergies)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.Build<V, VA, A, AA>(consumingEnergies.Count,
                i => (consumingEnergies[i].ToDecimal() == 0) ? CalcValue<V, VA>.Zero : FormulaHelper.DivideOrZero(consumingEnergies[i], times[i]),
                CalcItemProperties.RegenerativePowerOfSegment);

        /// <summary>Average regenerative power of the cycle: PR = Σ ERR / tf.</summary>
        public static CalcValue<V, VA> RegenerativePower<V, VA, A, AA>(CalcValue<V, VA> totalTime, CalcArray<V, VA, A, AA> consumingEnergies)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => (CalcValue<V, VA>.Sum(consumingEnergies.Where(e => e.ToDecimal() != 0)) / totalTime).ToCalcValue(CalcItemProperties.RegenerativePower);

        /// <summary>Average regenerative power over the allowable continuous power: αR = PR / PRA * 100.</summary>
        public static CalcValue<V, VA> RegenerativeLoadRate<V, VA>(CalcValue<V, VA> allowableContinuousPower, CalcValue<V, VA> averagePower)
            where VA : IValueAdapter<V>, new()
            => FormulaHelper.Rate(averagePower, allowableContinuousPower, CalcItemProperties.RegenerativeLoadRate);

        /// <summary>Time of the cycle in which the resistor consumes energy: tR = Σ t (ERR &gt; 0).</summary>
        public static CalcValue<V, VA> RegenerativeEnergyConsumingTime<V, VA, A, AA>(CalcArray<V, VA, A, AA> consumingEnergies, CalcArray<V, VA, A, AA> times)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => CalcValue<V, VA>.Sum(Enumerable.Range(0, consumingEnergies.Count).Where(i => consumingEnergies[i].ToDecimal() > 0).Select(i => times[i]))
                .ToCalcValue(CalcItemProperties.RegenerativeEnergyConsumingTime);

        /// <summary>
        /// Regenerative power of each segment as the resistor's overload time constant sees it: a
        /// segment shorter than the time constant is averaged with the cycle's average power over
        /// the rest of the time constant, PRτ = (PRS·t + PR·(τ − t)) / τ; a longer one keeps PRS.
        /// </summary>
        public static CalcArray<V, VA, A, AA> RegenerativePowersConsideredWithTimeConst<V, VA, A, AA>(CalcValue<V, VA> overloadTimeConst, CalcArray<V, VA, A, AA> times, CalcArray<V, VA, A, AA> sectionalPowers, CalcValue<V, VA> averagePower)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.Build<V, VA, A, AA>(sectionalPowers.Count,
                i => (times[i] >= overloadTimeConst || overloadTimeConst.ToDecimal() <= 0)
                    ? sectionalPowers[i]
                    : (sectionalPowers[i] * times[i] + averagePower * (overloadTimeConst - times[i])) / overloadTimeConst,
                CalcItemProperties.RegenerativePowerConsideredWithTimeConst);

        /// <summary>
        /// Regenerative power at the start of each regenerating segment (where the drive takes
        /// energy back): PRB = −ωB·TM·η, at least 0; 0 in other segments.
        /// </summary>
        public static CalcArray<V, VA, A, AA> BeginningInstantaneousRegenerativePowers<V, VA, A, AA>(CalcValue<V, VA> reverseEfficiency, CalcArray<V, VA, A, AA> beginningVelocities, CalcArray<V, VA, A, AA> torques, CalcArray<V, VA, A, AA> ampOutputEnergies)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => InstantaneousRegenerativePowers(reverseEfficiency, beginningVelocities, torques, ampOutputEnergies, CalcItemProperties.BeginningInstantaneousRegenerativePower);

        /// <summary>Regenerative power at the end of each regenerating segment: PRE = −ωE·TM·η, at least 0.</summary>
        public static CalcArray<V, VA, A, AA> EndInstantaneousRegenerativePowers<V, VA, A, AA>(CalcValue<V, VA> reverseEfficiency, CalcArray<V, VA, A, AA> endVelocities, CalcArray<V, VA, A, AA> torques, CalcArray<V, VA, A, AA> ampOutputEnergies)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => InstantaneousRegenerativePowers(reverseEfficiency, endVelocities, torques, ampOutputEnergies, CalcItemProperties.EndInstantaneousRegenerativePower);

        #endregion

        #region Servo motor current

        /// <summary>
        /// Current of each segment in proportion to the torque (thrust): I = |T| / TR·IR.
        /// </summary>
        public static CalcArray<V, VA, A, AA> MotorCurrents<V, VA, A, AA>(decimal ratedTorqueOrThrust, decimal ratedCurrent, CalcArray<V, VA, A, AA> torques, CalcArray<V, VA, A, AA> averageVelocities)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => torques.Select(t => t.Abs() / ratedTorqueOrThrust * ratedCurrent).ToArray().ToCalcArray<V, VA, A, AA>(CalcItemProperties.MotorCurrent);

        /// <summary>
        /// Current of each segment of a torque-maximization rotary motor by the dq model (see
        /// <see cref="DqCurrent"/>), as the root mean square over the segment of the currents at
        /// its start, average and end velocity.
        /// </summary>
        public static CalcArray<V, VA, A, AA> MotorCurrents<V, VA, A, AA>(decimal ratedTorque, decimal ratedCurrent, decimal maxCurrent, decimal interlinkageFlux, decimal resistance, decimal dqAxisInductance, decimal voltageLimit, int polePairs,
            CalcArray<V, VA, A, AA> times, CalcArray<V, VA, A, AA> torques, CalcArray<V, VA, A, AA> averageVelocities, CalcArray<V, VA, A, AA> beginningVelocities, CalcArray<V, VA, A, AA> endVelocities)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            Func<decimal, decimal, decimal> current = (torque, velocity) => DqCurrent(ratedTorque, ratedCurrent, maxCurrent, interlinkageFlux, resistance, dqAxisInductance, voltageLimit, polePairs, torque, velocity);
            return FormulaHelper.Build<V, VA, A, AA>(torques.Count,
                i => SegmentCurrent(current, torques[i], beginningVelocities[i], averageVelocities[i], endVelocities[i]),
                CalcItemProperties.MotorCurrent);
        }

        /// <summary>
        /// Current of each segment of a linear motor whose current is read from tables (see
        /// <see cref="TableCurrent"/>), as the root mean square over the segment.
        /// </summary>
        public static CalcArray<V, VA, A, AA> MotorCurrents<V, VA, A, AA>(decimal ratedCurrent, decimal ratedCurrentM1, decimal ratedThrustM1, int connectionNumber, decimal currentCoefficient,
            Func<decimal, decimal> getIqRate, Func<decimal, decimal> getVelocityCross, Func<decimal, decimal, decimal, decimal> calculateIdRate,
            CalcArray<V, VA, A, AA> times, CalcArray<V, VA, A, AA> beginningVelocities, CalcArray<V, VA, A, AA> endVelocities, CalcArray<V, VA, A, AA> averageVelocities, CalcArray<V, VA, A, AA> thrusts)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            Func<decimal, decimal, decimal> current = (thrust, velocity) => TableCurrent(ratedCurrentM1, ratedThrustM1, connectionNumber, currentCoefficient, getIqRate, getVelocityCross, calculateIdRate, thrust, velocity);
            return FormulaHelper.Build<V, VA, A, AA>(thrusts.Count,
                i => SegmentCurrent(current, thrusts[i], beginningVelocities[i], averageVelocities[i], endVelocities[i]),
                CalcItemProperties.MotorCurrent);
        }

        /// <summary>
        /// Effective current of a torque-maximization motor whose d-axis current grows with the
        /// speed: no d-axis current up to <paramref name="dAxisTorqueMaxSpeed"/>, then a share of
        /// the maximum current rising linearly to <paramref name="torqueMaximizationCoefficient"/>
        /// times it at <paramref name="dAxisMaxTorqueMaxSpeed"/>; Iq = |T| / TR·IR,
        /// I = min(√(Iq² + Id²), Imax), Irms = √(Σ I²·t / tf).
        /// </summary>
        public static CalcValue<V, VA> EffectiveCurrent<V, VA, A, AA>(decimal ratedTorque, decimal ratedCurrent, decimal maxCurrent, decimal torqueMaximizationCoefficient, decimal dAxisMaxTorqueMaxSpeed, decimal dAxisTorqueMaxSpeed,
            CalcValue<V, VA> totalTime, CalcArray<V, VA, A, AA> times, CalcArray<V, VA, A, AA> beginningVelocities, CalcArray<V, VA, A, AA> endVelocities, CalcArray<V, VA, A, AA> averageVelocities, CalcArray<V, VA, A, AA> torques)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            Func<decimal, decimal, decimal> current = (torque, velocity) =>
            {
                var iq = ratedCurrent * Math.Abs(torque) / ratedTorque;
                var speed = Math.Abs(velocity);
                decimal share;
                if (dAxisMaxTorqueMaxSpeed > dAxisTorqueMaxSpeed)
                {
                    share = Math.Min(1m, Math.Max(0m, (speed - dAxisTorqueMaxSpeed) / (dAxisMaxTorqueMaxSpeed - dAxisTorqueMaxSpeed)));
                }
                else
                {
                    share = (speed > dAxisTorqueMaxSpeed) ? 1m : 0m;
                }
                var id = torqueMaximizationCoefficient * maxCurrent * share;
                return Math.Min(MathEx.Sqrt(iq * iq + id * id), maxCurrent);
            };
            return RootMeanSquareCurrent(current, totalTime, times, beginningVelocities, endVelocities, averageVelocities, torques);
        }

        /// <summary>
        /// Effective current of a torque-maximization motor by the dq model (see
        /// <see cref="DqCurrent"/>): Irms = √(Σ I²·t / tf).
        /// </summary>
        public static CalcValue<V, VA> EffectiveCurrent<V, VA, A, AA>(decimal ratedTorque, decimal ratedCurrent, decimal maxCurrent, decimal interlinkageFlux, decimal resistance, decimal dqAxisInductance, decimal voltageLimit, int polePairs,
            CalcValue<V, VA> totalTime, CalcArray<V, VA, A, AA> times, CalcArray<V, VA, A, AA> beginningVelocities, CalcArray<V, VA, A, AA> endVelocities, CalcArray<V, VA, A, AA> averageVelocities, CalcArray<V, VA, A, AA> torques)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            Func<decimal, decimal, decimal> current = (torque, velocity) => DqCurrent(ratedTorque, ratedCurrent, maxCurrent, interlinkageFlux, resistance, dqAxisInductance, voltageLimit, polePairs, torque, velocity);
            return RootMeanSquareCurrent(current, totalTime, times, beginningVelocities, endVelocities, averageVelocities, torques);
        }

        /// <summary>
        /// Effective current of a linear motor by its current tables (see <see cref="TableCurrent"/>)
        /// over its rated current: αIrms = Irms / IR * 100.
        /// </summary>
        public static CalcValue<V, VA> EffectiveCurrentLoadRate<V, VA, A, AA>(decimal ratedCurrent, decimal ratedCurrentM1, decimal ratedThrustM1, int connectionNumber, decimal currentCoefficient,
            Func<decimal, decimal> getIqRate, Func<decimal, decimal> getVelocityCross, Func<decimal, decimal, decimal, decimal> calculateIdRate,
            CalcValue<V, VA> totalTime, CalcArray<V, VA, A, AA> times, CalcArray<V, VA, A, AA> beginningVelocities, CalcArray<V, VA, A, AA> endVelocities, CalcArray<V, VA, A, AA> averageVelocities, CalcArray<V, VA, A, AA> thrusts)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            Func<decimal, decimal, decimal> current = (thrust, velocity) => TableCurrent(ratedCurrentM1, ratedThrustM1, connectionNumber, currentCoefficient, getIqRate, getVelocityCross, calculateIdRate, thrust, velocity);
            var effective = RootMeanSquareCurrent(current, totalTime, times, beginningVelocities, endVelocities, averageVelocities, thrusts);
            return FormulaHelper.Rate(effective, ratedCurrent.ToCalcValue<V, VA>(CalcItemProperties.MotorRatedCurrent), CalcItemProperties.EffectiveCurrentLoadRate);
        }

        /// <summary>Effective current over rated current: αI = Irms / IR * 100.</summary>
        public static CalcValue<V, VA> CurrentEffectiveLoadRate<V, VA>(CalcValue<V, VA> ratedCurrent, CalcValue<V, VA> effectiveCurrent)
            where VA : IValueAdapter<V>, new()
            => FormulaHelper.Rate(effectiveCurrent, ratedCurrent, CalcItemProperties.CurrentEffectiveLoadRate);

        #endregion

        #region Inverter motor thermal

        /// <summary>
        /// Torque of each segment over the rated torque: αT = |T| / TR * 100. Above the rated
        /// speed a motor holds only its rated output, so a constant-speed segment there is
        /// measured against TR·NR / |ω|.
        /// </summary>
        public static CalcArray<V, VA, A, AA> TorqueLoadRate<V, VA, A, AA>(CalcArray<V, VA, A, AA> torques, IEnumerable<bool> isConstant, CalcArray<V, VA, A, AA> averageVelocities, CalcValue<V, VA> ratedTorque, CalcValue<V, VA> ratedSpeed)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var constant = isConstant.ToArray();
            return FormulaHelper.Build<V, VA, A, AA>(torques.Count,
                i => (i < constant.Length && constant[i] && averageVelocities[i].Abs() > ratedSpeed)
                    ? torques[i].Abs() / (ratedTorque * ratedSpeed / averageVelocities[i].Abs()) * 100
                    : torques[i].Abs() / ratedTorque * 100,
                CalcItemProperties.TorqueLoadRate);
        }

        /// <summary>
        /// Motor current of each segment in percent of the rated current, read from the motor's
        /// current characteristic at the segment's torque load rate. A segment that changes speed
        /// takes the root mean square of the characteristic over its speed range, split at the
        /// rated speed where the characteristic bends.
        /// </summary>
        public static CalcArray<V, VA, A, AA> MotorCurrentValue<V, VA, A, AA>(CalcArray<V, VA, A, AA> torqueLoadRates, CalcArray<V, VA, A, AA> beginningVelocities, CalcArray<V, VA, A, AA> endVelocities, CalcArray<V, VA, A, AA> averageVelocities,
            CalcValue<V, VA> ratedSpeed, Func<decimal, decimal, decimal> currentFeature)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            Func<CalcValue<V, VA>, CalcValue<V, VA>, CalcValue<V, VA>> feature =
                (rate, speed) => CalcValue<V, VA>.Function("fI", currentFeature(rate.ToDecimal(), speed.ToDecimal()), rate, speed);
            return FormulaHelper.Build<V, VA, A, AA>(torqueLoadRates.Count, i =>
            {
                var rate = torqueLoadRates[i];
                var begin = beginningVelocities[i].Abs();
                var end = endVelocities[i].Abs();
                if (begin.ToDecimal() == end.ToDecimal())
                {
                    return feature(rate, averageVelocities[i].Abs());
                }
                var low = Math.Min(begin.ToDecimal(), end.ToDecimal());
                var high = Math.Max(begin.ToDecimal(), end.ToDecimal());
                var speeds = (low < ratedSpeed.ToDecimal() && ratedSpeed.ToDecimal() < high)
                    ? new[] { begin, ratedSpeed, end }
                    : new[] { begin, end };
                var currents = speeds.Select(s => feature(rate, s)).ToArray();
                var span = (end - begin).Abs();
                var meanSquare = CalcValue<V, VA>.Sum(Enumerable.Range(0, speeds.Length - 1)
                    .Select(k => (speeds[k + 1] - speeds[k]).Abs() / span * FormulaHelper.MeanSquare(currents[k], currents[k + 1])));
                return CalcValue<V, VA>.Sqrt(meanSquare);
            }, CalcItemProperties.MotorCurrentValue);
        }

        /// <summary>Cooling coefficient of each segment, read from the motor at its average speed.</summary>
        public static CalcArray<V, VA, A, AA> MotorCoolCoef<V, VA, A, AA>(CalcArray<V, VA, A, AA> averageVelocities, Func<decimal, decimal> coolCoef)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => averageVelocities
                .Select(v => CalcValue<V, VA>.Function("fk", coolCoef(Math.Abs(v.ToDecimal())), v.Abs()))
                .ToArray()
                .ToCalcArray<V, VA, A, AA>(CalcItemProperties.MotorCoolCoef);

        /// <summary>
        /// Current equivalent to the motor's average loss, the squares weighted by the cooling
        /// coefficients: Ieq = √(Σ I²/k·t / Σ t).
        /// </summary>
        public static CalcValue<V, VA> MotorEquivalentCurrent<V, VA, A, AA>(CalcArray<V, VA, A, AA> currents, CalcArray<V, VA, A, AA> coolCoefs, CalcArray<V, VA, A, AA> times)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var sum = CalcValue<V, VA>.Sum(Enumerable.Range(0, currents.Count).Select(i => currents[i] * currents[i] / coolCoefs[i] * times[i]));
            return CalcValue<V, VA>.Sqrt(sum / times.Sum()).ToCalcValue(CalcItemProperties.MotorEquivalentCurrent);
        }

        /// <summary>
        /// Time after which the electronic thermal relay trips at each segment's current; the
        /// permissible current is the thermal characteristic times 100 % of the rated current:
        /// tth = τ·ln(I² / (I² − Ith²)) for I &gt; Ith, 0 (no trip) otherwise.
        /// </summary>
        public static CalcArray<V, VA, A, AA> ElectricThermalTime<V, VA, A, AA>(CalcArray<V, VA, A, AA> currents, IEnumerable<decimal> thermalFeatures)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var tau = ThermalTimeConstant.ToCalcValue<V, VA>(CalcItemProperties.ElectricThermalTimeConstant);
            return currents.Zip(thermalFeatures, (current, feature) =>
            {
                var permissible = feature.ToCalcValue<V, VA>(CalcItemProperties.ElectricThermalFeature) * 100;
                return (current > permissible)
                    ? tau * CalcValue<V, VA>.Log(current * current / (current * current - permissible * permissible))
                    : CalcValue<V, VA>.Zero;
            }).ToArray().ToCalcArray<V, VA, A, AA>(CalcItemProperties.ElectricThermalTime);
        }

        /// <summary>
        /// Motor current of each segment against the inverter's rated current:
        /// αInv = I% · IMR / IDR.
        /// </summary>
        public static CalcArray<V, VA, A, AA> InvRatedCurrentLoadRate<V, VA, A, AA>(CalcArray<V, VA, A, AA> currents, decimal motorRatedCurrent, decimal driveRatedCurrent)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => currents.Select(i => i * motorRatedCurrent / driveRatedCurrent).ToArray().ToCalcArray<V, VA, A, AA>(CalcItemProperties.InvRatedCurrentLoadRate);

        /// <summary>The largest inverter current load rate over the transistor protection level: α = αInv / αTr * 100.</summary>
        public static CalcValue<V, VA> TransistorRate<V, VA>(CalcValue<V, VA> inverterCurrentLoadRate, CalcValue<V, VA> transistorProtection)
            where VA : IValueAdapter<V>, new()
            => FormulaHelper.Rate(inverterCurrentLoadRate, transistorProtection, CalcItemProperties.TransistorProtectionRate);

        #endregion

        #region Private

        private static CalcArray<V, VA, A, AA> InstantaneousRegenerativePowers<V, VA, A, AA>(CalcValue<V, VA> reverseEfficiency, CalcArray<V, VA, A, AA> velocities, CalcArray<V, VA, A, AA> torques, CalcArray<V, VA, A, AA> ampOutputEnergies, CalcItemProperty property)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.Build<V, VA, A, AA>(torques.Count,
                i => (ampOutputEnergies[i].ToDecimal() < 0 && velocities[i].ToDecimal() * torques[i].ToDecimal() < 0)
                    ? -velocities[i] * torques[i] * reverseEfficiency
                    : CalcValue<V, VA>.Zero,
                property);

        /// <summary>
        /// The current at one torque and velocity, a function value in the calculation process.
        /// The segment current is the root mean square over the segment (Simpson's rule over the
        /// currents at the start, average and end velocity).
        /// </summary>
        private static CalcValue<V, VA> SegmentCurrent<V, VA>(Func<decimal, decimal, decimal> current, CalcValue<V, VA> torque, CalcValue<V, VA> beginning, CalcValue<V, VA> average, CalcValue<V, VA> end)
            where VA : IValueAdapter<V>, new()
        {
            Func<CalcValue<V, VA>, CalcValue<V, VA>> at = velocity => CalcValue<V, VA>.Function("I", current(torque.ToDecimal(), velocity.ToDecimal()), torque, velocity);
            return CalcValue<V, VA>.Sqrt(FormulaHelper.MeanSquare(at(beginning), at(average), at(end)));
        }

        private static CalcValue<V, VA> RootMeanSquareCurrent<V, VA, A, AA>(Func<decimal, decimal, decimal> current, CalcValue<V, VA> totalTime, CalcArray<V, VA, A, AA> times,
            CalcArray<V, VA, A, AA> beginningVelocities, CalcArray<V, VA, A, AA> endVelocities, CalcArray<V, VA, A, AA> averageVelocities, CalcArray<V, VA, A, AA> torques)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var sum = CalcValue<V, VA>.Sum(Enumerable.Range(0, torques.Count).Select(i =>
            {
                var segment = SegmentCurrent(current, torques[i], beginningVelocities[i], averageVelocities[i], endVelocities[i]);
                return segment * segment * times[i];
            }));
            return CalcValue<V, VA>.Sqrt(sum / totalTime).ToCalcValue(CalcItemProperties.EffectiveCurrent);
        }

        /// <summary>
        /// Current of a permanent-magnet motor in the dq frame. The q-axis current gives the torque,
        /// Iq = |T| / TR·IR. At speed the voltage (Vd = R·Id − ωe·L·Iq, Vq = R·Iq + ωe·(L·Id + ψ),
        /// ωe = p·ω) must stay within the voltage limit; where it would not, a negative d-axis
        /// current weakens the field to just that limit (the root of
        /// (R² + ωe²L²)·Id² + 2ωe²Lψ·Id + |V(Id = 0)|² − Vlim² = 0 nearest zero). The current is
        /// √(Iq² + Id²), at most the maximum current.
        /// </summary>
        private static decimal DqCurrent(decimal ratedTorque, decimal ratedCurrent, decimal maxCurrent, decimal interlinkageFlux, decimal resistance, decimal inductance, decimal voltageLimit, int polePairs, decimal torque, decimal velocity)
        {
            var iq = ratedCurrent * Math.Abs(torque) / ratedTorque;
            var we = polePairs * Math.Abs(velocity);
            var vd = we * inductance * iq;
            var vq = resistance * iq + we * interlinkageFlux;
            var c = vd * vd + vq * vq;
            var id = 0m;
            if (c > voltageLimit * voltageLimit)
            {
                var a = resistance * resistance + we * we * inductance * inductance;
                var b = we * we * inductance * interlinkageFlux;
                var discriminant = b * b - a * (c - voltageLimit * voltageLimit);
                id = (a == 0) ? 0m : (discriminant >= 0) ? (-b + MathEx.Sqrt(discriminant)) / a : -b / a;
            }
            return Math.Min(MathEx.Sqrt(iq * iq + id * id), maxCurrent);
        }

        /// <summary>
        /// Current of a linear motor from its tables: the thrust per module over a module's rated
        /// thrust gives the q-axis current rate, the speed and that rate the d-axis current rate;
        /// I = √(Iq² + Id²)·N·IM1·KRI for N connected modules.
        /// </summary>
        private static decimal TableCurrent(decimal ratedCurrentM1, decimal ratedThrustM1, int connectionNumber, decimal currentCoefficient,
            Func<decimal, decimal> getIqRate, Func<decimal, decimal> getVelocityCross, Func<decimal, decimal, decimal, decimal> calculateIdRate, decimal thrust, decimal velocity)
        {
            var modules = Math.Max(connectionNumber, 1);
            var iqRate = getIqRate(Math.Abs(thrust) / (modules * ratedThrustM1));
            var idRate = calculateIdRate(Math.Abs(velocity), getVelocityCross(iqRate), iqRate);
            return MathEx.Sqrt(iqRate * iqRate + idRate * idRate) * modules * ratedCurrentM1 * currentCoefficient;
        }

        #endregion
    }
}
