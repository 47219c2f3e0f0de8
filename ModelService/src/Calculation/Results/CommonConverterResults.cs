/*
 * Judges a converter's drive-unit configuration and its load rates against permissible limits, and
 * keeps each result for reporting. The two-argument constructor handles the configuration checks.
 * It filters the drives to AmpInfo entries and splits them by width: drives with a positive width
 * give the maximum unit capacity and the total width, and zero-width drives give the total
 * capacity and the count. Both other constructors run it first, then set the peak and RMS
 * load-rate results and optionally record calculation history. EntireResult is Ok only when all
 * six results are Ok, otherwise Ng if any is Ng, otherwise Warning.
 */
using System.Collections.Generic;
using System.Linq;
using Calculation;
using Calculation.History;
using ModelService.Component.MModel;
using ModelService.Component.Result;
using SyneRia.Core;

namespace ModelService.Calculation.Results {
	internal class CommonConverterResults<V, VA, A, AA, M, MA> : IResults
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
		where M : IList<CalcArray<V, VA, A, AA>>
		where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
	{

		internal CommonConverterResults(CommonConverterData<V, VA> converter, IEnumerable<IDriveInfo> drives) {
			Converter = converter;
			// Drive infos of any other type are dropped here, so they affect none of the checks
			// below.
			var ampDrives = drives.OfType<AmpInfo>();

			// 駆動ユニットの容量
			var driveUnits = ampDrives
				.Where(sv => sv.Width > 0)
				.Select(sv => sv.Output * 1000)
				.ToCalcArray<V, VA, A, AA>(CalcItemProperties.DriveUnitCapacity);
			// The check is Ng only when the permissible capacity is strictly less than the
			// maximum, so a value equal to the limit passes; the limit is attached for display.
			DriveUnitMaxCapacity = driveUnits.Max().ToCalcValue<V, VA>(CalcItemProperties.MaxDriveUnitCapacity);
			DriveUnitMaxCapacityWithResult = DriveUnitMaxCapacity.AddResult(
				Converter.PermissibleDriveUnitCapacity < DriveUnitMaxCapacity.ToDecimal() ? Result.Ng : Result.Ok,
				Converter.PermissibleDriveUnitCapacity.ToDecimal());

			// 駆動ユニット幅合計(含・L字アダプタ)
			var widths = ampDrives
				.Where(sv => sv.Width > 0)
				.Select(sv => sv.Width)
				.ToCalcArray<V, VA, A, AA>(CalcItemProperties.DriveUnitWidth);
			// For example, positive widths 40 and 60 give 100, which is Ng only if
			// PermissiblePNBusWidth is below 100.
			DriveUnitTotalWidth = widths.Sum().ToCalcValue<V, VA>(CalcItemProperties.DriveUnitTotalWidth);
			DriveUnitTotalWidthWithResult = DriveUnitTotalWidth.AddResult(
				Converter.PermissiblePNBusWidth < DriveUnitTotalWidth.ToDecimal() ? Result.Ng : Result.Ok,
				Converter.PermissiblePNBusWidth.ToDecimal());

			// 駆動ユニット定格容量(合計)
			var capacities = ampDrives
				.Where(sv => sv.Width == 0)
				.Select(sv => sv.Output * 1000)
				.ToCalcArray<V, VA, A, AA>(CalcItemProperties.AmpCapacity);
			// Only zero-width drives are summed here, the complement of the set used for capacity
			// and width above.
			DriveTotalCapacity = capacities.Sum().ToCalcValue<V, VA>(CalcItemProperties.DriveTotalCapacity);
			DriveTotalCapacityWithResult = DriveTotalCapacity.AddResult(
				Converter.PermissibleDriveCapacity < DriveTotalCapacity.ToDecimal() ? Result.Ng : Result.Ok,
				Converter.PermissibleDriveCapacity.ToDecimal());

			// 駆動ユニット接続数
			DriveTotalCount = capacities.Count().ToCalcValue<V, VA>(CalcItemProperties.DriveTotalCount);
			// The count comes from the same zero-width array; with three such drives and
			// PermissibleDrives of 2, the result is Ng.
			DriveTotalCountWithResult = DriveTotalCount.AddResult(
				Converter.PermissibleDrives < DriveTotalCount.ToDecimal() ? Result.Ng : Result.Ok,
				Converter.PermissibleDrives.ToDecimal());
		}

		internal CommonConverterResults(CommonConverterData<V, VA> converter, CommonBusResults<V, VA, A, AA, M, MA> power, IEnumerable<IDriveInfo> drives, GroupThresholdSettings thresholds, Option<CalcHistory> calcHistory) : this(converter, drives) {
			Converter = converter;

			// The rate is judged with the group's peak-load thresholds, against MaximumRating
			// divided by MaximumRatingMargin; 100 is attached as the reference.
			var peakRate = MultiAxisCalc.CalcPeakPowerRate(power.PeakPower, Converter.MaximumRating, Converter.MaximumRatingMargin);
			PeakPowerRateWithResult = peakRate.AddResult(thresholds.PeakLoadRate.Judge(power.PeakPower.ToDecimal(), Converter.MaximumRating.ToDecimal() / Converter.MaximumRatingMargin.ToDecimal()), 100);

			var rmsRate = MultiAxisCalc.CalcRmsPowerRate(power.RmsPower, Converter.ContinuousRating);
			RmsPowerRateWithResult = rmsRate.AddResult(thresholds.EffectiveLoadRate.Judge(power.RmsPower.ToDecimal(), Converter.ContinuousRating.ToDecimal()), 100);

			// History is written only when the option holds a value; symbols go in first, then the
			// computed items, and segment energies are added only when present.
			calcHistory.Do(history => {
				history.AddSymbols(Converter.ContinuousRating, Converter.MaximumRating, Converter.MaximumRatingMargin);
				history.AddCalcs(DriveUnitMaxCapacity, DriveUnitTotalWidth, DriveTotalCapacity, DriveTotalCount, power.SegmentOutputs, power.RmsPower, rmsRate, power.PeakPower, power.PeakPowerRunning, power.PeakRegeneration, peakRate, power.AveragePower, power.AveragePowerNotCommon, power.PeakPowerRunningNotCommon, power.PeakRegenerationNotCommon);
				power.SegmentEnergies.Do(segmentEnergies => history.AddCalcs(segmentEnergies));
			});
		}

		internal CommonConverterResults(CommonConverterData<V, VA> converter, PowerResults<V, VA, A, AA> power, CalcValue<V, VA> totalTime, IEnumerable<IDriveInfo> drives, Option<CalcHistory> calcHistory) : this(converter, drives) {
			// This variant uses a fixed threshold built from DataBarColumn(100, 100) instead of
			// group threshold settings.
			var thresHold = new ThresholdSetting(new DataBarColumn(100, 100));

			// The peak power is taken as the largest per-segment output power.
			var maxPower = power.OutputPowersOfSegment.Max();
			var peakRate = MultiAxisCalc.CalcPeakPowerRate(maxPower, Converter.MaximumRating, Converter.MaximumRatingMargin);
			PeakPowerRateWithResult = peakRate.AddResult(thresHold.Judge(maxPower.ToDecimal(), Converter.MaximumRating.ToDecimal() / Converter.MaximumRatingMargin.ToDecimal()), 100);

			// The RMS rate uses a motor output derived from the total time and the driving
			// energies, not an RMS power supplied by the caller.
			var motorOutput = ElectromagnetismCalc.MotorOutput<V, VA, A, AA>(totalTime, power.DrivingEnergies);
			var rmsRate = MultiAxisCalc.CalcRmsPowerRate(motorOutput, Converter.ContinuousRating);
			RmsPowerRateWithResult = rmsRate.AddResult(thresHold.Judge(motorOutput.ToDecimal(), Converter.ContinuousRating.ToDecimal()), 100);

			calcHistory.Do(history => {
				history.AddSymbols(Converter.ContinuousRating, Converter.MaximumRating, Converter.MaximumRatingMargin);
				// Width and count are not recorded here, unlike the bus-based constructor.
				history.AddCalcs(DriveUnitMaxCapacity, DriveTotalCapacity, peakRate, rmsRate);
			});
		}

		public Result EntireResult =>
			DriveUnitMaxCapacityWithResult.Result == Result.Ok
			&& DriveUnitTotalWidthWithResult.Result == Result.Ok
			&& DriveTotalCapacityWithResult.Result == Result.Ok
			&& DriveTotalCountWithResult.Result == Result.Ok
			&& PeakPowerRateWithResult.Result == Result.Ok
			&& RmsPowerRateWithResult.Result == Result.Ok
			? Result.Ok
			: (DriveUnitMaxCapacityWithResult.Result == Result.Ng
			|| DriveUnitTotalWidthWithResult.Result == Result.Ng
			|| DriveTotalCapacityWithResult.Result == Result.Ng
			|| DriveTotalCountWithResult.Result == Result.Ng
			|| PeakPowerRateWithResult.Result == Result.Ng
			|| RmsPowerRateWithResult.Result == Result.Ng) 
			? Result.Ng
			: Result.Warning;

		internal IEnumerable<string> CombinationErrors {
			get {
				// Only the four configuration checks yield messages; an Ng peak or RMS load rate
				// adds no entry.
				if(DriveUnitMaxCapacityWithResult.Result == Result.Ng) {
					yield return ("MSG_ExceedDriveUnitCapacity");
				}
				if(DriveUnitTotalWidthWithResult.Result == Result.Ng) {
					yield return ("MSG_ExceedLength");
				}
				if(DriveTotalCapacityWithResult.Result == Result.Ng) {
					// The key is followed by a backtick and the permissible capacity divided by
					// 1000 to one decimal, so 7500 gives "7.5".
					yield return ("@MSG_ExceedCapacity`" + string.Format("{0:0.0}", Converter.PermissibleDriveCapacity.ToDecimal() / 1000));
				}
				if(DriveTotalCountWithResult.Result == Result.Ng) {
					// The permissible drive count is appended without formatting.
					yield return ("@MSG_ExceedConnectableAmps`" + Converter.PermissibleDrives.ToDecimal().ToString());
				}
			}
		}

		private CommonConverterData<V, VA> Converter {
			get;
		}

		/// <summary>
		/// カタログ定格出力(kW)(サーボアンプの場合)、駆動ユニット容量(kW)(サーボアンプでない場合)
		/// </summary>
		internal CalcValue<V, VA> DriveUnitMaxCapacity { get; }

		/// <summary>
		/// カタログ定格出力(kW)(サーボアンプの場合)、駆動ユニット容量(kW)(サーボアンプでない場合)(結果付き)
		/// </summary>
		internal CalcValueWithResult<V, VA> DriveUnitMaxCapacityWithResult { get; }

		/// <summary>
		/// 駆動ユニット幅合計(含・L字アダプタ)(mm)
		/// </summary>
		internal CalcValue<V, VA> DriveUnitTotalWidth { get; }

		/// <summary>
		/// 駆動ユニット幅合計(含・L字アダプタ)(mm)(結果付き)
		/// </summary>
		internal CalcValueWithResult<V, VA> DriveUnitTotalWidthWithResult { get; }

		/// <summary>
		/// PN母線接続合計(カタログ定格出力)(kW)
		/// </summary>
		internal CalcValue<V, VA> DriveTotalCapacity { get; }

		/// <summary>
		/// PN母線接続合計(カタログ定格出力)(kW)(結果付き)
		/// </summary>
		internal CalcValueWithResult<V, VA> DriveTotalCapacityWithResult { get; }

		/// <summary>
		/// 駆動ユニット接続数
		/// </summary>
		internal CalcValue<V, VA> DriveTotalCount { get; }

		/// <summary>
		/// 駆動ユニット接続数(結果付き)
		/// </summary>
		internal CalcValueWithResult<V, VA> DriveTotalCountWithResult { get; }

		/// <summary>
		/// ピーク負荷率
		/// </summary>
		internal CalcValueWithResult<V, VA> PeakPowerRateWithResult { get; }

		/// <summary>
		/// 実効負荷率
		/// </summary>
		internal CalcValueWithResult<V, VA> RmsPowerRateWithResult { get; }

		internal DataBarInfo PeakPowerRateDataBarInfo {
			get {
				// The bar is built from the stored peak result under the key "GroupPeakLoadRate".
				return PeakPowerRateWithResult.CreateDataBarInfo("GroupPeakLoadRate");
			}
		}

		internal DataBarInfo RmsPowerRateDataBarInfo {
			get {
				return RmsPowerRateWithResult.CreateDataBarInfo("GroupEffectiveLoadRate");
			}
		}
	}
}
