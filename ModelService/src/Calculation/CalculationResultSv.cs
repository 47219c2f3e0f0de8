/*
 * Turns separate servo sizing results (speed, inertia, torque, current, power, optional
 * regenerative and converter data) into the flat field set of the CalculationResult base class.
 * Numbers are formatted with the passed units, and each load-rate bar gets a reduce-rating
 * message. Fields used only by other motor kinds are passed as null, and brake, oil seal and
 * structure spec stay null for linear motors, so the RotateMotorInfo cast runs only for rotary
 * ones. Two static helpers run before the base constructor: one decides the combined effective
 * load rate bar from the torque and current judgements, the other rebuilds the motorize key to
 * carry a regenerative option or converter name.
 */
using System;
using System.Collections.Generic;

using SyneRia.Core;
using Calculation.History;
using ModelService.Component;
using ModelService.Component.MModel;
using ModelService.Component.Result;
using ModelService.Component.Unit;
using Calculation;
using ModelService.Calculation.Results;
using SyneRia.Extensions;
using UnitType = ModelService.Component.Unit.UnitUtility.UnitType;
using Mechanism = ModelService.Component.Mechanism;

namespace ModelService.Calculation
{
	/// <summary>
	/// サーボモータの検討結果を表現します。
	/// </summary>
	/// <typeparam name="V">物理値を数値計算するためのデータ型。</typeparam>
	/// <typeparam name="VA">Vを算術計算するためのアダプタ型。</typeparam>
	/// <typeparam name="A">Vを要素とする配列（１次元）。</typeparam>
	/// <typeparam name="AA">Vを要素とする単純数値配列に対して適切な算術計算をするアクセサ型。</typeparam>
	public class CalculationResultSv<V, VA, A, AA> : CalculationResult
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
	{
		/// <summary>
		/// サーボモータの検討結果のインスタンスを生成する内部コンストラクタです。
		/// </summary>
		/// <param name="candidate"></param>
		/// <param name="speed"></param>
		/// <param name="inertia"></param>
		/// <param name="torque"></param>
		/// <param name="current"></param>
		/// <param name="power"></param>
		/// <param name="regenerative"></param>
		/// <param name="units">単位</param>
		/// <param name="warningMessages"></param>
		/// <param name="plotDatas"></param>
		/// <param name="converter"></param>
		/// <param name="mechanismType"></param>
		/// <param name="calcHistory"></param>
		/// <param name="multiAxisCalcSource"></param>
		internal CalculationResultSv(
			MotorizeKeyServo candidate,
			SpeedResults<V, VA, A, AA> speed,
			InertiaResults<V, VA, A, AA> inertia,
			TorqueResults<V, VA, A, AA> torque,
			CurrentResults<V, VA, A, AA> current,
			PowerResults<V, VA, A, AA> power,
			Option<RegenerativeResultsSv<V, VA, A, AA>> regenerative,
			Option<ConverterResultsForSingleAxis> converter,
			Result result,
			CalculationResultSvUnits units,
			IEnumerable<string> warningMessages,
			IEnumerable<string> infoMessages,
			Lazy<StandardValuePointsMap<Mechanism.SpecificationType>> plotDatas,
			Mechanism.MechanismType mechanismType,
			Lazy<CalcHistory> calcHistory,
			MultiAxisCalculationSource multiAxisCalcSource,
			Option<ReduceRatingValues> reduceRating
		)
			: base(
			AddRegenerativeOptionToKey(candidate, regenerative, converter)
			, result: result
			, motorKind: MotorKind.Servo
			, powerSupplyVoltage: candidate.PowerSupplyVoltageDisplayName
			, motor: candidate.MotorDisplayName
			, motorCapacity: SingleAxisCalculation.GetMotorCapacity(candidate).CreateNumericInfo(UnitType.None)
			, motorCapacityUnit: candidate.MotorCapacityUnit
			, drive: candidate.DriveDisplayName
			, driveCapacity: SingleAxisCalculation.GetDriveCapacity(candidate).CreateNumericInfo(UnitType.None)
			, driveCapacityUnit: candidate.DriveCapacityUnit
			, effectiveTorque: torque.EffectiveTorqueOrThrust.CreateNumericInfo(units.TorqueOrThrustUnit)
			, effectiveLoadRate: CreateEffectiveLoadRateResult(torque, current, reduceRating)
			, peakTorque: torque.PeakTorqueOrThrust.CreateNumericInfo(units.TorqueOrThrustUnit)
			, peakLoadRate: torque.PeakTorqueOrThrustRateWithResult.CreateDataBarInfo(string.Empty, torque.GetPeakTrqOrThrustRateMessageOption(candidate))
			, effectiveTorqueAtStop: torque.EffectiveLoadTorqueAtStop.CreateNumericInfo(units.TorqueOrThrustUnit)
			// 停止時実効負荷トルク率も、実効負荷トルク率と同じように減速機の接続座数による判定が必要
			, effectiveLoadRateAtStop: torque.EffectiveLoadTorqueRateAtStopWithResult.CreateDataBarInfo(string.Empty, ReduceRatingHelper.GetEffectiveLoadReduceRatingMessage(reduceRating, torque.IsValidEffectiveLoadTrqAtStopNgThreshold))
			, currentEffectiveLoadRate: current.CurrentEffectiveLoadRateWithResult.CreateDataBarInfo(string.Empty, ReduceRatingHelper.GetEffectiveLoadReduceRatingMessage(reduceRating, current.IsValidNgThreshold))
			, maxSpeed: speed.MaxSpeed.CreateNumericInfo(units.SpeedUnit)
			, maxSpeedRate: speed.MaxSpeedRateWithResult.CreateDataBarInfo()
			, maxLoadInertia: inertia.MaxLoadInertiaOrWeight.CreateNumericInfo(units.InertiaOrMassUnit)
			, inertiaRatio: inertia.InertiaOrWeightRatioWithResult.CreateDataBarInfo(string.Empty, inertia.GetInertiaRatioMessageOption())
			, regenerativePower: regenerative.Return(r => r.Power.CreateNumericInfo(UnitType.Power), null)
			, regenerativeLoadRate: regenerative.Return(r => r.SelectedOption.LoadRateWithResult.CreateDataBarInfo(r.SelectedOption.ErrorReason, ReduceRatingHelper.GetRegenerativeLoadReduceRatingMessage(reduceRating, r.IsValidNgThreshold)), null)
			, motorOutput: power.AveragePower.CreateNumericInfo(UnitType.Power)
			, motorOutputRate: power.MotorOutputRateWithResult.CreateDataBarInfo(string.Empty, ReduceRatingHelper.GetEffectiveLoadReduceRatingMessage(reduceRating, power.IsValidNgThreshold))
			, regenerativeOption: regenerative.Return(r => r.SelectedOption.Name, null)
			, converterFunction: ConverterFunction.None
			// セットしたい値は無いので作らない
			, temperatureDerating: TemperatureDerating.None
			, converterUnit: converter.Match(() => null, cnv => cnv.ConverterName)
			, torqueUp: candidate.MotorIsTorqueUp.ToTorqueUpName()
			// リニアモータでは使わないー
			, brake: candidate.IsLinearSv() ? null : candidate.UseBrake.ToOptionName()
			, oilSeal: candidate.IsLinearSv() ? null : candidate.UseOilSeal.ToOptionName()
			, structureSpec: candidate.IsLinearSv() ? null : ((RotateMotorInfo)candidate.MotorInfo).StructureSpec.ToStructureSpecName()
			, reductionRatio: candidate.ToDisplayRatioResult()
			, actualReductionRatio: candidate.ToActualRatioResult()
			, coolingMethod: candidate.IsLinearSv()
				? candidate.MotorCoolingMethod
				: null
			, minSpeed: null
			, minSpeedRate: null
			, maxFrequency: null
			, maxFrequencyRate: null
			, minFrequency: null
			, minFrequencyRate: null
			, motorEquivalentCurrentRate: null
			, electronicThermalRate: null
			, invCurrentLoadRate: null
			, converterPowerRunningPeakCurrent: null
			, converterPowerRunningLoadRate: null
			, converterRegenerationPeakCurrent: null
			, converterRegenerationLoadRate: null
			, converterThermalLoadRate: null
			, dedicatedReactor: null
			, reactor: null
			, ratedSpeed: null
			, pole: null
			, multipleRating: null
			, controlMethod: null
			, warningMessages: warningMessages
			, infoMessages: infoMessages
			, plotDatas: plotDatas
			, mechanismType: mechanismType
			, calcHistory: calcHistory
			, multiAxisCalcSource: multiAxisCalcSource
			)
		{
		}

		static DataBarInfo CreateEffectiveLoadRateResult(
			TorqueResults<V, VA, A, AA> torque,
			CurrentResults<V, VA, A, AA> current,
			Option<ReduceRatingValues> reduceRating
		)
		{
			// A missing torque rate falls back to the rate type's default. The branches below
			// rebuild a value from its decimal and MaxValue with only the Result replaced, so the
			// bar still shows the torque rate even when current decides the outcome.
			var trq = torque.TorqueOrThrustEffectiveLoadRateWithResult.GetOr(() => default);
			// A missing overload protection judgement counts as Result.None, so it can never
			// select the first branch.
			var trqResult = torque.OverloadProtectionResult.GetOr(() => Result.None);
			// The branches are checked in order, and an overload protection NG wins over anything
			// current reports. Example: with torque Ok and current Warning, the bar shows the
			// torque value marked Warning under "CurrentEffectiveLoadRate". With torque Ok and
			// current NG, it is marked NG under the same key. With torque NG and current NG, the
			// second branch is skipped because it requires the torque result not to be NG.
			if (trqResult == Result.Ng) {
				// **実効負荷トルク率判定**にて減速機のNGしきい値チェックを行い、正しくNGになった場合
				return new CalcValueWithResult<V, VA>(trq.ToDecimal(), Result.Ng, trq.MaxValue)
					.CreateDataBarInfo("OverloadProtection", ReduceRatingHelper.GetEffectiveLoadReduceRatingMessage(reduceRating, torque.IsValidEffectiveTrqNgThreshold));

			} else if (trq.Result != Result.Ng && current.EntireResult == Result.Ng) {
				// トルク判定は正常だが、**実効電流率判定**でNGになった場合
				return new CalcValueWithResult<V, VA>(trq.ToDecimal(), Result.Ng, trq.MaxValue)
					.CreateDataBarInfo("CurrentEffectiveLoadRate", ReduceRatingHelper.GetEffectiveLoadReduceRatingMessage(reduceRating, current.IsValidNgThreshold));

			} else if (trq.Result == Result.Ok && current.EntireResult == Result.Warning) {
				// トルク判定は正常、かつ現在の**実効電流率判定**で警告の場合は時定数警告に切り替える
				return new CalcValueWithResult<V, VA>(trq.ToDecimal(), Result.Warning, trq.MaxValue)
					.CreateDataBarInfo("CurrentEffectiveLoadRate", ReduceRatingHelper.GetEffectiveLoadReduceRatingMessage(reduceRating, current.IsValidNgThreshold));
			}

			// Reached when no override applies. Torque Warning with current Warning keeps Warning.
			// Torque NG without an overload protection NG keeps NG. Torque Ok with current Ok
			// stays Ok. In each case the bar uses the torque rate's own Result, an empty reason
			// and the torque NG-threshold message.
			return trq.CreateDataBarInfo(string.Empty, ReduceRatingHelper.GetEffectiveLoadReduceRatingMessage(reduceRating, torque.IsValidEffectiveTrqNgThreshold));
		}

		static MotorizeKeyServo AddRegenerativeOptionToKey(MotorizeKeyServo key, Option<RegenerativeResultsSv<V, VA, A, AA>> regenerative, Option<ConverterResultsForSingleAxis> converter)
		{
			// With neither regenerative nor converter data, the caller's key is returned unchanged
			// and no new key is built.
			if(regenerative.HasValue == false && converter.HasValue == false) {
				return key;
			}

			var caption = string.Empty;
			// Regenerative data takes priority: when both are present, only the regenerative
			// option name becomes the caption and the converter name is ignored.
			if(regenerative.HasValue) {
				// 減速機無し/回転卓はここを通る
				caption = regenerative.Return(result => result.SelectedOption.Name, string.Empty);
			}
			else if(converter.HasValue) {
				// 減速機有り直線はここを通る
				caption = converter.Return(result => result.ConverterName, string.Empty);
			}

			// Builds a new key from the original key's values plus a one-element array holding the
			// caption. The explicit casts throw InvalidCastException if the key's motor, drive,
			// series or product objects are not of these concrete types.
			return new MotorizeKeyServo(
				(MotorInfoAbs)key.MotorInfo,
				(AmpInfo)key.DriveInfo,
				(MotorSeriesAbs)key.MotorSeries,
				(MotorSeriesCollection)key.MotorProduct,
				key.DriveSeries,
				key.ReducerKey,
				key.ValidAmpType,
				key.UseBrake,
				key.MotorCapacityUnit,
				key.DriveCapacityUnit,
				key.IsMultiAxisAmp,
				key.ConnectableMotorCount,
				key.UseOilSeal,
				key.IsConnectedToBoostTypeSimpleconveter,
				new[] { caption });
		}
	}
}
