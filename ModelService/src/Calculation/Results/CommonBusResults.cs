/*
 * Collects power results for a set of calculation sources: section times, cycle time, the combined
 * per-section power, and its peak, running peak, regeneration peak, RMS and average. It also holds
 * NotCommon peaks and average taken from the per-source power matrix, and optional per-section amp
 * energies. Each constructor computes its properties once, and some constructors fill only a
 * subset of them. The computed members report peaks in kW by dividing by 1000. They give a reduce
 * rate of (NotCommon − value) / NotCommon × 100, or 0 when NotCommon is zero; for example,
 * NotCommon 10000 and value 6000 give 10 kW, 6 kW and 40.
 */
using System.Collections.Generic;
using System.Linq;

using Calculation;
using ModelService.Component.Unit;
using SyneRia.Core;

namespace ModelService.Calculation.Results {
	internal class CommonBusResults<V, VA, A, AA, M, MA>
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
		where M : IList<CalcArray<V, VA, A, AA>>
		where MA : IMatrixAdapter<V, VA, A, AA, M>, new() {
		#region ctor

		internal CommonBusResults(MultiAxisCalculationSources calSrc, Option<IEnumerable<decimal>> reverseEfficiency) {
			// Section times come only from the first source, and First() throws if there are no
			// sources.
			Times = calSrc.First().Times.ToCalcArray<V, VA, A, AA>(CalcItemProperties.SectionTime);
			// The cycle time is the last absolute time of the first source.
			CycleTime = calSrc.First().AbsTime.Last().ToCalcValue<V, VA>(CalcItemProperties.CycleTime);
			// Builds a matrix with one row of section powers per source, in source order.
			var powers = calSrc.Select(s => s.Powers).ToCalcMatrix<V, VA, A, AA, M, MA>(CalcItemProperties.SectionPower);
			SegmentOutputs = powers.CalcTotalPowers<V, VA, A, AA, M, MA>();
			PeakPower = SegmentOutputs.CalcPeakPower<V, VA, A, AA>();
			PeakPowerRunning = SegmentOutputs.CalcPeakPowerRunning<V, VA, A, AA>();
			PeakRegeneration = SegmentOutputs.CalcPeakRegeneration<V, VA, A, AA>();
			RmsPower = SegmentOutputs.CalcRmsPower<V, VA, A, AA>(Times, CycleTime);
			AveragePower = SegmentOutputs.CalcAveragePower<V, VA, A, AA>(Times, CycleTime);
			// NotCommon figures are taken from the per-source matrix, not from the combined
			// SegmentOutputs.
			PeakPowerRunningNotCommon = powers.CalcPeakPowerRunningNotCommon<V, VA, A, AA, M, MA>();
			PeakRegenerationNotCommon = powers.CalcPeakRegenerationNotCommon<V, VA, A, AA, M, MA>();
			AveragePowerNotCommon = powers.CalcAveragePowerNotCommon<V, VA, A, AA, M, MA>(Times, CycleTime);
			// When no reverse efficiencies are given, SegmentEnergies stays None; otherwise
			// energies are computed from them.
			SegmentEnergies = reverseEfficiency.Select(re => CalculateEnergies(calSrc, re));
		}

		internal CommonBusResults(MultiAxisCalculationSources calSrc) {
			// Only times, cycle time, outputs, peak and RMS are set here; the running,
			// regeneration, average and NotCommon properties keep their default values.
			Times = calSrc.First().Times.ToCalcArray<V, VA, A, AA>(CalcItemProperties.SectionTime);
			CycleTime = calSrc.First().AbsTime.Last().ToCalcValue<V, VA>(CalcItemProperties.CycleTime);
			var powers = calSrc.Select(s => s.Powers).ToCalcMatrix<V, VA, A, AA, M, MA>(CalcItemProperties.SectionPower);
			SegmentOutputs = powers.CalcTotalPowers<V, VA, A, AA, M, MA>();
			PeakPower = SegmentOutputs.CalcPeakPower<V, VA, A, AA>();
			RmsPower = SegmentOutputs.CalcRmsPower<V, VA, A, AA>(Times, CycleTime);
		}

		internal CommonBusResults(CalcArray<V, VA, A, AA> times, CalcArray<V, VA, A, AA> segmentOutputs,
			CalcValue<V, VA> peakPowerNotCommon, CalcValue<V, VA> averagePowerNotCommon) {
			Times = times;
			// The cycle time is the sum of the given section times; for example, times 0.5, 1.5
			// and 2 give 4.
			CycleTime = (CalcValue<V, VA>)times.Sum(time => time.ToDecimal());
			SegmentOutputs = segmentOutputs;
			PeakPower = SegmentOutputs.CalcPeakPower<V, VA, A, AA>();
			PeakPowerRunning = SegmentOutputs.CalcPeakPowerRunning<V, VA, A, AA>();
			PeakRegeneration = SegmentOutputs.CalcPeakRegeneration<V, VA, A, AA>();
			RmsPower = SegmentOutputs.CalcRmsPower<V, VA, A, AA>(Times, CycleTime);
			AveragePower = SegmentOutputs.CalcAveragePower<V, VA, A, AA>(Times, CycleTime);
			// The single NotCommon peak is split by sign: 5 gives running 5 and regeneration 0,
			// while −3 gives running 0 and regeneration 3.
			PeakPowerRunningNotCommon = peakPowerNotCommon >= (CalcValue<V, VA>)0 ? peakPowerNotCommon : (CalcValue<V, VA>)0;
			PeakRegenerationNotCommon = peakPowerNotCommon < (CalcValue<V, VA>)0 ? peakPowerNotCommon.Abs() : (CalcValue<V, VA>)0;
			AveragePowerNotCommon = averagePowerNotCommon;
			// This constructor never provides energies.
			SegmentEnergies = Option<CalcArray<V, VA, A, AA>>.None;
		}

		internal CommonBusResults(CalcValue<V, VA> peakPowerRunning, CalcValue<V, VA> peakPowerRegeneration, CalcValue<V, VA> peakPowerRunningNotCommon, CalcValue<V, VA> peakPowerRegenerationNotCommon) {
			// Only the four peak values are set, which is enough for the two EnergySavingInfo
			// members and their reduce rates.
			PeakPowerRunning = peakPowerRunning;
			PeakRegeneration = peakPowerRegeneration;
			PeakPowerRunningNotCommon = peakPowerRunningNotCommon;
			PeakRegenerationNotCommon = peakPowerRegenerationNotCommon;
		}

		#endregion

		internal CalcArray<V, VA, A, AA> Times { get; }
		internal CalcValue<V, VA> CycleTime { get; }
		internal CalcArray<V, VA, A, AA> SegmentOutputs { get; }
		internal CalcValue<V, VA> PeakPower { get; }
		internal CalcValue<V, VA> PeakPowerRunning { get; }
		internal CalcValue<V, VA> PeakRegeneration { get; }
		internal CalcValue<V, VA> RmsPower { get; }
		internal CalcValue<V, VA> AveragePower { get; }
		internal CalcValue<V, VA> PeakPowerRunningNotCommon { get; }
		internal CalcValue<V, VA> PeakRegenerationNotCommon { get; }
		internal CalcValue<V, VA> AveragePowerNotCommon { get; }
		internal Option<CalcArray<V, VA, A, AA>> SegmentEnergies { get; }

		#region For Main Result

		internal NumericInfo PeakPowerNumericInfo => PeakPower.CreateNumericInfo<V, VA>(UnitUtility.UnitType.Power);

		internal NumericInfo RmsPowerNumericInfo => RmsPower.CreateNumericInfo<V, VA>(UnitUtility.UnitType.Power);

		#endregion

		#region For Other Result
		internal EnergySavingInfo PeakPowerRunningEnergySavingInfo
			=> new EnergySavingInfo("PeakPowerRunnningPower", 
				PeakPowerRunning.ToDecimal() / 1000, 
				PeakPowerRunningNotCommon.ToDecimal() / 1000, 
				PeakPowerRunningReduceRate, "kW", true, "Complete");

		internal EnergySavingInfo PeakRegenerativeEnergySavingInfo
			=> new EnergySavingInfo("PeakRegenerativePower", 
				PeakRegeneration.ToDecimal() / 1000, 
				PeakRegenerationNotCommon.ToDecimal() / 1000, 
				PeakRegenerativeReduceRate, "kW", true, "Complete");

		private decimal PeakPowerRunningReduceRate
			=> (PeakPowerRunningNotCommon != CalcValue<V, VA>.Zero) ?
				(PeakPowerRunningNotCommon.ToDecimal() - PeakPowerRunning.ToDecimal()) / PeakPowerRunningNotCommon.ToDecimal() * 100 : 0;

		private decimal PeakRegenerativeReduceRate
			=> (PeakRegenerationNotCommon != CalcValue<V, VA>.Zero) ?
				(PeakRegenerationNotCommon.ToDecimal() - PeakRegeneration.ToDecimal()) / PeakRegenerationNotCommon.ToDecimal() * 100 : 0;

		#endregion

		#region Private

		private static CalcArray<V, VA, A, AA> CalculateEnergies(MultiAxisCalculationSources calSrc, IEnumerable<decimal> reverseEfficiency)
		{
			// Zip pairs each source with its efficiency by position, so any extra items in the
			// longer sequence are dropped.
			var amps = calSrc.Zip(reverseEfficiency, (src, revEff) => src.CalculateAmpOutputEnergies(revEff)).ToCalcMatrix<V, VA, A, AA, M, MA>(CalcItemProperties.SectionAmpEnergy);
			return amps.CalcTotalAmpEnergy<V, VA, A, AA, M, MA>();
		}

		#endregion
	}
}
