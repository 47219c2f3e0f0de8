using System;
using System.Collections.Generic;
using System.Linq;
using Calculation.Data;

namespace Calculation
{
    /// <summary>
    /// Power and energy of several axes on one DC bus: bus powers, peaks and root mean squares,
    /// regeneration of the group, converter input powers and currents, the converter's electronic
    /// thermal and the energy the group draws per cycle with and without a common bus. A matrix
    /// holds one row per axis and one column per segment; powers are positive while driving and
    /// negative while regenerating; rates are percentages.
    /// </summary>
    public static class MultiAxisCalc
    {
        /// <summary>
        /// Electronic thermal of a converter: the accumulated overload time of the cycle and its
        /// rate to the reference time.
        /// </summary>
        public class ElectricThermalResult<V, VA> where VA : IValueAdapter<V>, new()
        {
            public ElectricThermalResult(CalcValue<V, VA> accumulationTime, CalcValue<V, VA> loadRate)
            {
                this.AccumulationTime = accumulationTime;
                this.LoadRate = loadRate;
            }

            public CalcValue<V, VA> AccumulationTime { get; }

            public CalcValue<V, VA> LoadRate { get; }
        }

        #region Bus power

        /// <summary>A matrix of decimals (one row per axis), each entry named by the property.</summary>
        public static CalcMatrix<V, VA, A, AA, M, MA> ToCalcMatrix<V, VA, A, AA, M, MA>(this IEnumerable<IEnumerable<decimal>> values, CalcItemProperty property)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
            => new CalcMatrix<V, VA, A, AA, M, MA>(
                values.Select(row => new CalcArray<V, VA, A, AA>(row.Select(value => (CalcValue<V, VA>)value).ToArray())).ToArray(),
                property);

        /// <summary>Power of the bus in each segment, the sum over the axes: PT = Σ P.</summary>
        public static CalcArray<V, VA, A, AA> CalcTotalPowers<V, VA, A, AA, M, MA>(this CalcMatrix<V, VA, A, AA, M, MA> powers)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
            => SumColumns(powers, CalcItemProperties.TotalSectionPower);

        /// <summary>The largest power of the bus in either direction: max(|PT|).</summary>
        public static CalcValue<V, VA> CalcPeakPower<V, VA, A, AA>(this CalcArray<V, VA, A, AA> powers)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.MaxOf(powers.Select(p => p.Abs())).ToCalcValue(CalcItemProperties.PeakPower);

        /// <summary>The largest driving power of the bus: max(PT &gt; 0), 0 when it never drives.</summary>
        public static CalcValue<V, VA> CalcPeakPowerRunning<V, VA, A, AA>(this CalcArray<V, VA, A, AA> powers)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.MaxOf(powers.Where(p => p.ToDecimal() > 0)).ToCalcValue(CalcItemProperties.PeakPowerRunning);

        /// <summary>The largest regenerative power of the bus as a positive amount: max(−PT &gt; 0).</summary>
        public static CalcValue<V, VA> CalcPeakRegeneration<V, VA, A, AA>(this CalcArray<V, VA, A, AA> powers)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.MaxOf(powers.Where(p => p.ToDecimal() < 0).Select(p => -p)).ToCalcValue(CalcItemProperties.PeakRegeneration);

        /// <summary>Root mean square power of the cycle: Prms = √(Σ P²·t / tf).</summary>
        public static CalcValue<V, VA> CalcRmsPower<V, VA, A, AA>(this CalcArray<V, VA, A, AA> powers, CalcArray<V, VA, A, AA> times, CalcValue<V, VA> cycleTime)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => CalcValue<V, VA>.Sqrt(CalcValue<V, VA>.Sum(Enumerable.Range(0, powers.Count).Select(i => powers[i] * powers[i] * times[i])) / cycleTime)
                .ToCalcValue(CalcItemProperties.RmsPower);

        /// <summary>Average power of the cycle, regeneration offset against driving: Pave = Σ P·t / tf.</summary>
        public static CalcValue<V, VA> CalcAveragePower<V, VA, A, AA>(this CalcArray<V, VA, A, AA> powers, CalcArray<V, VA, A, AA> times, CalcValue<V, VA> cycleTime)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => (CalcValue<V, VA>.Sum(Enumerable.Range(0, powers.Count).Select(i => powers[i] * times[i])) / cycleTime)
                .ToCalcValue(CalcItemProperties.AveragePower);

        /// <summary>
        /// The largest driving power without a common bus: each axis draws its own driving power,
        /// none is offset by another's regeneration, max over the segments of Σ P(&gt; 0).
        /// </summary>
        public static CalcValue<V, VA> CalcPeakPowerRunningNotCommon<V, VA, A, AA, M, MA>(this CalcMatrix<V, VA, A, AA, M, MA> powers)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
            => FormulaHelper.MaxOf(Columns(powers).Select(column => CalcValue<V, VA>.Sum(column.Where(p => p.ToDecimal() > 0))))
                .ToCalcValue(CalcItemProperties.PeakPowerRunningNotCommon);

        /// <summary>The largest regenerative power without a common bus: max over the segments of Σ −P(&lt; 0).</summary>
        public static CalcValue<V, VA> CalcPeakRegenerationNotCommon<V, VA, A, AA, M, MA>(this CalcMatrix<V, VA, A, AA, M, MA> powers)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
            => FormulaHelper.MaxOf(Columns(powers).Select(column => CalcValue<V, VA>.Sum(column.Where(p => p.ToDecimal() < 0).Select(p => -p))))
                .ToCalcValue(CalcItemProperties.PeakRegenerationNotCommon);

        /// <summary>
        /// Average power without a common bus: regeneration is not reused, so only the driving
        /// powers count, Paven = Σ P(&gt; 0)·t / tf.
        /// </summary>
        public static CalcValue<V, VA> CalcAveragePowerNotCommon<V, VA, A, AA, M, MA>(this CalcMatrix<V, VA, A, AA, M, MA> powers, CalcArray<V, VA, A, AA> times, CalcValue<V, VA> cycleTime)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
        {
            var columns = Columns(powers);
            var sum = CalcValue<V, VA>.Sum(Enumerable.Range(0, columns.Count)
                .Where(c => columns[c].Any(p => p.ToDecimal() > 0))
                .Select(c => CalcValue<V, VA>.Sum(columns[c].Where(p => p.ToDecimal() > 0)) * times[c]));
            return (sum / cycleTime).ToCalcValue(CalcItemProperties.AveragePowerNotCommon);
        }

        /// <summary>Output energy of all drive units in each segment: EAT = Σ EA.</summary>
        public static CalcArray<V, VA, A, AA> CalcTotalAmpEnergy<V, VA, A, AA, M, MA>(this CalcMatrix<V, VA, A, AA, M, MA> energies)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
            => SumColumns(energies, CalcItemProperties.TotalSectionAmpEnergy);

        /// <summary>Peak power over the converter's maximum rating with its margin: αpeak = Ppeak / (PCM / kCM) * 100.</summary>
        public static CalcValue<V, VA> CalcPeakPowerRate<V, VA>(CalcValue<V, VA> peakPower, CalcValue<V, VA> maximumRating, CalcValue<V, VA> maximumRatingMargin)
            where VA : IValueAdapter<V>, new()
            => FormulaHelper.Rate(peakPower, maximumRating / maximumRatingMargin, CalcItemProperties.PeakPowerRate);

        /// <summary>Root mean square power over the converter's continuous rating: αPrms = Prms / PCR * 100.</summary>
        public static CalcValue<V, VA> CalcRmsPowerRate<V, VA>(CalcValue<V, VA> rmsPower, CalcValue<V, VA> continuousRating)
            where VA : IValueAdapter<V>, new()
            => FormulaHelper.Rate(rmsPower, continuousRating, CalcItemProperties.RmsPowerRate);

        #endregion

        #region Regeneration of the group

        /// <summary>Average regenerative power of the group from its regenerative energies: PRave = Σ E / tf.</summary>
        public static CalcValue<V, VA> CalcRegenerativePower<V, VA, A, AA>(CalcArray<V, VA, A, AA> regenerativeEnergies, CalcValue<V, VA> totalTime)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => (CalcValue<V, VA>.Sum(regenerativeEnergies.Where(e => e.ToDecimal() != 0)) / totalTime).ToCalcValue(CalcItemProperties.GroupRegenerativePower);

        /// <summary>Average regenerative power of the group from its input powers: PRave = Σ −P(&lt; 0)·t / tf.</summary>
        public static CalcValue<V, VA> CalcRegenerativePower<V, VA, A, AA>(CalcArray<V, VA, A, AA> inputPowers, CalcArray<V, VA, A, AA> times, CalcValue<V, VA> totalTime)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => (CalcValue<V, VA>.Sum(Enumerable.Range(0, inputPowers.Count).Where(i => inputPowers[i].ToDecimal() < 0).Select(i => -inputPowers[i] * times[i])) / totalTime)
                .ToCalcValue(CalcItemProperties.GroupRegenerativePower);

        /// <summary>Average regenerative power over the capacity: αR = PRave / Pcap * 100.</summary>
        public static CalcValue<V, VA> CalcRegenerativeLoadRate<V, VA>(CalcValue<V, VA> averagePower, CalcValue<V, VA> capacity)
            where VA : IValueAdapter<V>, new()
            => FormulaHelper.Rate(averagePower, capacity, CalcItemProperties.RegenerativeLoadRate);

        /// <summary>Regenerative power the resistors take continuously, with the margin: Pper = Σ PRA / k.</summary>
        public static CalcValue<V, VA> CalcPermissibleRegenerativePower<V, VA, A, AA>(CalcArray<V, VA, A, AA> allowableContinuousPowers, CalcValue<V, VA> margin)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => (allowableContinuousPowers.Sum() / margin).ToCalcValue(CalcItemProperties.PermissibleRegenerativePower);

        /// <summary>
        /// Peak regenerative power the resistors take, with the margin. Resistors on one bus share
        /// the power in proportion to their continuous power, so the first to reach its maximum
        /// power limits the group: Ppeak = min(Pmax·Σ PRA / PRA) / k. With no average regenerative
        /// power no resistor is loaded and the capacity is zero.
        /// </summary>
        public static CalcValue<V, VA> CalcPeakRegenerativeCapacity<V, VA>(CalcValue<V, VA> averagePower, IEnumerable<RegenerativeResistor> resistors, CalcValue<V, VA> margin)
            where VA : IValueAdapter<V>, new()
        {
            var list = resistors.Where(r => r.PermissiblePower > 0).ToArray();
            if (averagePower.ToDecimal() <= 0 || list.Length == 0)
            {
                return 0m.ToCalcValue<V, VA>(CalcItemProperties.PeakRegenerativeCapacity);
            }
            CalcValue<V, VA> total = list.Sum(r => r.PermissiblePower);
            return (FormulaHelper.MinOf(list.Select(r => (CalcValue<V, VA>)r.MaxPower * total / r.PermissiblePower)) / margin)
                .ToCalcValue(CalcItemProperties.PeakRegenerativeCapacity);
        }

        #endregion

        #region Converter and inverters

        /// <summary>Capacitance of all inverters on the converter: CIT = Σ CD.</summary>
        public static CalcValue<V, VA> CalcTotalInverterCapacitance<V, VA, A, AA>(CalcArray<V, VA, A, AA> capacitances)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => capacitances.Sum().ToCalcValue(CalcItemProperties.TotalInverterCapacitance);

        /// <summary>
        /// Input power of each inverter in each segment: the motor power divided by the motor
        /// efficiency while driving, multiplied by it while regenerating, plus the drive's loss
        /// while the group runs (PI = P / ηM or P·ηM, + PLD where the bus power is not zero).
        /// </summary>
        public static CalcMatrix<V, VA, A, AA, M, MA> CalcInverterInputPowers<V, VA, A, AA, M, MA>(CalcMatrix<V, VA, A, AA, M, MA> powers, CalcArray<V, VA, A, AA> totalPowers,
            CalcArray<V, VA, A, AA> motorEfficiencies, CalcArray<V, VA, A, AA> driveLosses, CalcItemProperty property)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
            => new CalcMatrix<V, VA, A, AA, M, MA>(
                powers.Select((row, r) => new CalcArray<V, VA, A, AA>(row.Select((p, c) =>
                {
                    var input = (p.ToDecimal() > 0) ? p / motorEfficiencies[r] : (p.ToDecimal() < 0) ? p * motorEfficiencies[r] : p;
                    return (c < totalPowers.Count && totalPowers[c].ToDecimal() != 0) ? input + driveLosses[r] : input;
                }).ToArray())).ToArray(),
                property);

        /// <summary>Instantaneous output of all motors at each point: PMiT = Σ PMi.</summary>
        public static CalcArray<V, VA, A, AA> CalcTotalInstantaneousPowers<V, VA, A, AA, M, MA>(CalcMatrix<V, VA, A, AA, M, MA> powers)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
            => SumColumns(powers, CalcItemProperties.TotalInstantaneousMotorOutput);

        /// <summary>Input power of all inverters in each segment: PIT = Σ PI.</summary>
        public static CalcArray<V, VA, A, AA> CalcTotalInverterInputPowers<V, VA, A, AA, M, MA>(CalcMatrix<V, VA, A, AA, M, MA> inputPowers, CalcItemProperty property)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
            => SumColumns(inputPowers, property);

        /// <summary>
        /// Input current of the converter in each segment from the three-phase supply at the
        /// lowest supply voltage, the converter and reactor losses added:
        /// I = (PIT + PLC + PLR) / (√3·Vmin·cosφ), with the power factor of driving or of
        /// regeneration; negative while the converter feeds power back.
        /// </summary>
        public static CalcArray<V, VA, A, AA> CalcTotalConverterInputCurrents<V, VA, A, AA>(CalcArray<V, VA, A, AA> totalInputPowers, CalcValue<V, VA> converterLoss, CalcValue<V, VA> reactorLoss,
            CalcValue<V, VA> minimumVoltage, CalcValue<V, VA> powerFactorPowerRunning, CalcValue<V, VA> powerFactorRegeneration, CalcItemProperty property)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var root3 = CalcValue<V, VA>.Sqrt(3m);
            return totalInputPowers
                .Select(p => (p + converterLoss + reactorLoss) / (root3 * minimumVoltage * ((p.ToDecimal() >= 0) ? powerFactorPowerRunning : powerFactorRegeneration)))
                .ToArray()
                .ToCalcArray<V, VA, A, AA>(property);
        }

        /// <summary>The largest input current while driving: max(I &gt; 0), 0 when it never drives.</summary>
        public static CalcValue<V, VA> CalcPeakPowerRunningCurrent<V, VA, A, AA>(CalcArray<V, VA, A, AA> currents)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.MaxOf(currents.Where(i => i.ToDecimal() > 0)).ToCalcValue(CalcItemProperties.PeakPowerRunningCurrent);

        /// <summary>The largest current fed back while regenerating, as a positive amount: max(−I &gt; 0).</summary>
        public static CalcValue<V, VA> CalcPeakRegenerationCurrent<V, VA, A, AA>(CalcArray<V, VA, A, AA> currents)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.MaxOf(currents.Where(i => i.ToDecimal() < 0).Select(i => -i)).ToCalcValue(CalcItemProperties.PeakRegenerationCurrent);

        /// <summary>Peak driving current over the converter's rated driving current: αCP = IpeakP / ICP * 100.</summary>
        public static CalcValue<V, VA> CalcPeakPowerRunningLoadRate<V, VA>(CalcValue<V, VA> peakCurrent, CalcValue<V, VA> ratedCurrent)
            where VA : IValueAdapter<V>, new()
            => FormulaHelper.Rate(peakCurrent, ratedCurrent, CalcItemProperties.PeakPowerRunningLoadRate);

        /// <summary>Peak regenerative current over the converter's rated regenerative current: αCR = IpeakR / ICR * 100.</summary>
        public static CalcValue<V, VA> CalcPeakRegenerationLoadRate<V, VA>(CalcValue<V, VA> peakCurrent, CalcValue<V, VA> ratedCurrent)
            where VA : IValueAdapter<V>, new()
            => FormulaHelper.Rate(peakCurrent, ratedCurrent, CalcItemProperties.PeakRegenerationLoadRate);

        /// <summary>
        /// Load rate of the converter in each segment: the input current over the rated current of
        /// its direction, αC = I / ICP * 100 or −I / ICR * 100.
        /// </summary>
        public static CalcArray<V, VA, A, AA> CalcConverterLoadRates<V, VA, A, AA>(CalcArray<V, VA, A, AA> currents, CalcValue<V, VA> ratedCurrentPowerRunning, CalcValue<V, VA> ratedCurrentRegeneration)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => currents
                .Select(i => (i.ToDecimal() >= 0) ? i / ratedCurrentPowerRunning * 100 : -i / ratedCurrentRegeneration * 100)
                .ToArray()
                .ToCalcArray<V, VA, A, AA>(CalcItemProperties.ConverterLoadRate);

        /// <summary>
        /// Electronic thermal of the converter: each segment above 100 % load accumulates its time
        /// weighted by the converter's coefficient at that load rate (whole percent, rounded up),
        /// tacc = Σ k(α)·t; the thermal load rate is tacc over the reference time, αth = tacc / tAR * 100.
        /// </summary>
        public static ElectricThermalResult<V, VA> CalcThermalLoadRate<V, VA, A, AA>(CalcArray<V, VA, A, AA> loadRates, Func<decimal, CalcValue<V, VA>> thermalCoefficient,
            CalcArray<V, VA, A, AA> times, CalcValue<V, VA> accumulationReferenceTime)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var accumulation = CalcValue<V, VA>.Sum(Enumerable.Range(0, loadRates.Count)
                .Where(i => loadRates[i].ToDecimal() > 100)
                .Select(i => thermalCoefficient(Math.Ceiling(loadRates[i].ToDecimal())) * times[i]))
                .ToCalcValue(CalcItemProperties.ThermalAccumulationTime);
            return new ElectricThermalResult<V, VA>(accumulation, FormulaHelper.Rate(accumulation, accumulationReferenceTime, CalcItemProperties.ConverterThermalLoadRate));
        }

        #endregion

        #region Energy of the group

        /// <summary>
        /// Power the motor draws at each point: its output plus the copper loss of the three
        /// phases, P = ω·T + 3·R·I² (no copper loss where no current is known).
        /// </summary>
        public static CalcArray<V, VA, A, AA> CalculateInstantaneousPowers<V, VA, A, AA>(CalcArray<V, VA, A, AA> velocities, CalcArray<V, VA, A, AA> torques, CalcValue<V, VA> coilResistance,
            CalcArray<V, VA, A, AA> currents, CalcItemProperty property)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.Build<V, VA, A, AA>(torques.Count,
                i => (i < currents.Count) ? velocities[i] * torques[i] + 3 * coilResistance * currents[i] * currents[i] : velocities[i] * torques[i],
                property);

        /// <summary>Sum of several motors' powers at each point.</summary>
        public static CalcArray<V, VA, A, AA> CalculateTotalInstantaneousPowers<V, VA, A, AA>(IEnumerable<CalcArray<V, VA, A, AA>> powers, CalcItemProperty property)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var rows = powers.ToArray();
            var count = rows.Length == 0 ? 0 : rows.Max(row => row.Count);
            return FormulaHelper.Build<V, VA, A, AA>(count, c => CalcValue<V, VA>.Sum(rows.Where(row => c < row.Count).Select(row => row[c])), property);
        }

        /// <summary>Energy of all motors in each segment, the power running linearly: EMT = (PB + PE) / 2·t.</summary>
        public static CalcArray<V, VA, A, AA> CalculateTotalMotorEnergies<V, VA, A, AA>(CalcArray<V, VA, A, AA> beginningPowers, CalcArray<V, VA, A, AA> endPowers, CalcArray<V, VA, A, AA> times)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => MotorEnergies(beginningPowers, endPowers, times, CalcItemProperties.TotalMotorEnergy);

        /// <summary>Standby energy of the drive units in each segment: ES = Σ PS·t.</summary>
        public static CalcArray<V, VA, A, AA> CalculateAmpStandbyEnergies<V, VA, A, AA>(CalcArray<V, VA, A, AA> standbyPowers, CalcArray<V, VA, A, AA> times)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var total = standbyPowers.Sum();
            return times.Select(t => total * t).ToArray().ToCalcArray<V, VA, A, AA>(CalcItemProperties.AmpStandbyEnergy);
        }

        /// <summary>
        /// Energy the capacitors of the bus take up (positive) or give back (negative) in each
        /// segment, see <see cref="CapacitorFlow"/>.
        /// </summary>
        public static CalcArray<V, VA, A, AA> CalculateCapacitorChargingEnergies<V, VA, A, AA>(CalcArray<V, VA, A, AA> beginningPowers, CalcArray<V, VA, A, AA> endPowers, CalcArray<V, VA, A, AA> times,
            CalcValue<V, VA> rechargeableEnergy, CalcArray<V, VA, A, AA> motorEnergies)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => CapacitorChargingEnergies(beginningPowers, endPowers, times, rechargeableEnergy, motorEnergies, CalcItemProperties.CapacitorChargingEnergyOfSegment);

        /// <summary>
        /// Energy the group draws from the supply in each segment: the driving energy less what
        /// the capacitors give back, plus the standby energy; regenerative energy the capacitors
        /// cannot take up is burnt and not counted, Eacc = max(0, E(&gt; 0) − ECdis) + ES.
        /// </summary>
        public static CalcArray<V, VA, A, AA> CalculateTotalAccumulatedEnergy<V, VA, A, AA>(CalcArray<V, VA, A, AA> beginningPowers, CalcArray<V, VA, A, AA> endPowers, CalcArray<V, VA, A, AA> standbyEnergies,
            CalcArray<V, VA, A, AA> motorEnergies, CalcArray<V, VA, A, AA> capacitorChargingEnergies, CalcArray<V, VA, A, AA> times, CalcValue<V, VA> rechargeableEnergy)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var supplied = SuppliedEnergies(beginningPowers, endPowers, times, rechargeableEnergy.ToDecimal(), motorEnergies, capacitorChargingEnergies);
            return FormulaHelper.Build<V, VA, A, AA>(motorEnergies.Count,
                i => (i < standbyEnergies.Count) ? supplied[i] + standbyEnergies[i] : supplied[i],
                CalcItemProperties.TotalAccumulatedEnergy);
        }

        /// <summary>Energy drawn per cycle in watt-hours: EWh = Σ Eacc / 3600.</summary>
        public static CalcValue<V, VA> CalculateIntegralPower<V, VA, A, AA>(CalcArray<V, VA, A, AA> accumulatedEnergies)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => (accumulatedEnergies.Sum() / 3600).ToCalcValue(CalcItemProperties.AccumulatedElectricEnergy);

        /// <summary>Energy of one drive unit's motors in each segment without a common bus: EMn = (PB + PE) / 2·t.</summary>
        public static CalcArray<V, VA, A, AA> CalculateNotCommonMotorEnergies<V, VA, A, AA>(CalcArray<V, VA, A, AA> beginningPowers, CalcArray<V, VA, A, AA> endPowers, CalcArray<V, VA, A, AA> times)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => MotorEnergies(beginningPowers, endPowers, times, CalcItemProperties.NotCommonMotorEnergy);

        /// <summary>Energy one drive unit's own capacitor takes up or gives back in each segment.</summary>
        public static CalcArray<V, VA, A, AA> CalculateNotCommonCapacitorChargingEnergies<V, VA, A, AA>(CalcArray<V, VA, A, AA> beginningPowers, CalcArray<V, VA, A, AA> endPowers, CalcArray<V, VA, A, AA> times,
            decimal capacitorCharging, CalcArray<V, VA, A, AA> motorEnergies)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => CapacitorChargingEnergies(beginningPowers, endPowers, times, capacitorCharging.ToCalcValue<V, VA>(CalcItemProperties.CalculatedAmpCapacitorChargingEnergy),
                motorEnergies, CalcItemProperties.NotCommonCapacitorChargingEnergy);

        /// <summary>
        /// Energy one drive unit draws per cycle on its own: Σ (max(0, E(&gt; 0) − ECdis) + PS·t).
        /// </summary>
        public static CalcValue<V, VA> CalculateNotCommonTotalIntegralEnergy<V, VA, A, AA>(CalcArray<V, VA, A, AA> beginningPowers, CalcArray<V, VA, A, AA> endPowers, CalcValue<V, VA> standbyPower,
            CalcArray<V, VA, A, AA> motorEnergies, CalcArray<V, VA, A, AA> capacitorChargingEnergies, CalcArray<V, VA, A, AA> times, CalcValue<V, VA> capacitorCharging)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var supplied = SuppliedEnergies(beginningPowers, endPowers, times, capacitorCharging.ToDecimal(), motorEnergies, capacitorChargingEnergies);
            return CalcValue<V, VA>.Sum(Enumerable.Range(0, supplied.Length).Select(i => supplied[i] + standbyPower * times[i]))
                .ToCalcValue(CalcItemProperties.NotCommonTotalIntegralEnergy);
        }

        /// <summary>Energy all drive units draw per cycle on their own, in watt-hours: EWhn = Σ E / 3600.</summary>
        public static CalcValue<V, VA> CalculateNotCommonIntegralPower<V, VA, A, AA>(IEnumerable<CalcValue<V, VA>> energies)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => (CalcValue<V, VA>.Sum(energies) / 3600).ToCalcValue(CalcItemProperties.AccumulatedElectricEnergyNotCommon);

        /// <summary>Energy all capacitors of the bus can take up: ECRT = ECC + Σ ECA.</summary>
        public static CalcValue<V, VA> CalculatedTotalCapacitorRechargeableEnergy<V, VA, A, AA>(CalcValue<V, VA> converterCapacitorCharging, CalcArray<V, VA, A, AA> ampCapacitorChargings)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => (converterCapacitorCharging + ampCapacitorChargings.Sum()).ToCalcValue(CalcItemProperties.TotalCapacitorRechargeableEnergy);

        #endregion

        #region Private

        private static List<List<CalcValue<V, VA>>> Columns<V, VA, A, AA, M, MA>(CalcMatrix<V, VA, A, AA, M, MA> matrix)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
        {
            var count = matrix.Count == 0 ? 0 : matrix.Max(row => row.Count);
            return Enumerable.Range(0, count)
                .Select(c => matrix.Where(row => c < row.Count).Select(row => row[c]).ToList())
                .ToList();
        }

        private static CalcArray<V, VA, A, AA> SumColumns<V, VA, A, AA, M, MA>(CalcMatrix<V, VA, A, AA, M, MA> matrix, CalcItemProperty property)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
            => Columns(matrix).Select(column => CalcValue<V, VA>.Sum(column)).ToArray().ToCalcArray<V, VA, A, AA>(property);

        private static CalcArray<V, VA, A, AA> MotorEnergies<V, VA, A, AA>(CalcArray<V, VA, A, AA> beginningPowers, CalcArray<V, VA, A, AA> endPowers, CalcArray<V, VA, A, AA> times, CalcItemProperty property)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.Build<V, VA, A, AA>(times.Count, i => (beginningPowers[i] + endPowers[i]) / 2 * times[i], property);

        private static CalcArray<V, VA, A, AA> CapacitorChargingEnergies<V, VA, A, AA>(CalcArray<V, VA, A, AA> beginningPowers, CalcArray<V, VA, A, AA> endPowers, CalcArray<V, VA, A, AA> times,
            CalcValue<V, VA> rechargeableEnergy, CalcArray<V, VA, A, AA> motorEnergies, CalcItemProperty property)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var flow = CapacitorFlow(beginningPowers, endPowers, times, rechargeableEnergy.ToDecimal(), motorEnergies);
            return FormulaHelper.Build<V, VA, A, AA>(flow.Length,
                i => CalcValue<V, VA>.Function("EC", flow[i].Charged - flow[i].Discharged, motorEnergies[i], rechargeableEnergy),
                property);
        }

        /// <summary>
        /// The driving energy of each segment less what the capacitors give back in it, at least
        /// 0. What they give back is what they took up less the net change recorded for the
        /// segment.
        /// </summary>
        private static CalcValue<V, VA>[] SuppliedEnergies<V, VA, A, AA>(CalcArray<V, VA, A, AA> beginningPowers, CalcArray<V, VA, A, AA> endPowers, CalcArray<V, VA, A, AA> times,
            decimal rechargeableEnergy, CalcArray<V, VA, A, AA> motorEnergies, CalcArray<V, VA, A, AA> capacitorChargingEnergies)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var flow = CapacitorFlow(beginningPowers, endPowers, times, rechargeableEnergy, motorEnergies);
            return Enumerable.Range(0, flow.Length).Select(i =>
            {
                var discharged = flow[i].Charged - capacitorChargingEnergies[i].ToDecimal();
                var supplied = Math.Max(0m, flow[i].Driving - discharged);
                return CalcValue<V, VA>.Function("Es", supplied, motorEnergies[i], capacitorChargingEnergies[i]);
            }).ToArray();
        }

        private struct Flow
        {
            internal decimal Driving;
            internal decimal Charged;
            internal decimal Discharged;
        }

        /// <summary>
        /// How the capacitors of a bus work over the cycle. A segment whose power changes sign is
        /// split where it crosses zero (the power runs linearly from its start to its end value).
        /// Regenerative energy charges the capacitors up to their rechargeable energy, driving
        /// energy is first taken from them. The cycle repeats, so it is run twice and the second
        /// run, which starts from the charge the cycle ends with, is kept.
        /// </summary>
        private static Flow[] CapacitorFlow<V, VA, A, AA>(CalcArray<V, VA, A, AA> beginningPowers, CalcArray<V, VA, A, AA> endPowers, CalcArray<V, VA, A, AA> times,
            decimal rechargeableEnergy, CalcArray<V, VA, A, AA> motorEnergies)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var count = motorEnergies.Count;
            var flows = new Flow[count];
            var stored = 0m;
            for (var pass = 0; pass < 2; pass++)
            {
                for (var i = 0; i < count; i++)
                {
                    var energy = motorEnergies[i].ToDecimal();
                    var begin = (i < beginningPowers.Count) ? beginningPowers[i].ToDecimal() : 0m;
                    var end = (i < endPowers.Count) ? endPowers[i].ToDecimal() : 0m;
                    var time = (i < times.Count) ? times[i].ToDecimal() : 0m;
                    var parts = (begin * end < 0)
                        ? new[] { begin * time * Math.Abs(begin) / (Math.Abs(begin) + Math.Abs(end)) / 2, 0m }
                        : new[] { energy };
                    if (parts.Length == 2)
                    {
                        parts[1] = energy - parts[0];
                    }
                    var flow = new Flow();
                    foreach (var part in parts)
                    {
                        if (part < 0)
                        {
                            var charge = Math.Max(0m, Math.Min(-part, rechargeableEnergy - stored));
                            stored += charge;
                            flow.Charged += charge;
                        }
                        else
                        {
                            var discharge = Math.Min(part, stored);
                            stored -= discharge;
                            flow.Discharged += discharge;
                            flow.Driving += part;
                        }
                    }
                    flows[i] = flow;
                }
            }
            return flows;
        }

        #endregion
    }
}
