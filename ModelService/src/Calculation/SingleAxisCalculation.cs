/*
 * Runs the single-axis selection calculation. It gets distance per revolution from the mechanism
 * script. For each motor and drive candidate it builds motor-side, speed, inertia, torque,
 * current, power, regenerative and converter results and combines them into one judged result.
 * SearchOptimumMotor walks the candidates, and CreateResult sends each key to the servo, inverter
 * or sensorless path by key type. When a CalcHistory is passed, each path yields a wrapper that
 * holds only that history. Otherwise it yields a full result whose lazy history recomputes the
 * candidate through CalcForCalcHistory with a new recorder. Plots, multi-axis sources, and the
 * warning and information message keys are built here as well.
 */
using ModelService.Calculation.Results;
using ModelService.Component;
using ModelService.Component.Mechanism;
using ModelService.Component.MModel;
using ModelService.Component.Result;
using ModelService.Component.Transmission;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.Globalization;
using SyneRia.Math;
using System;
using System.Collections.Generic;
using System.Linq;
using Calculation;
using Calculation.Scripting;
using Calculation.History;

namespace ModelService.Calculation
{
	/// <summary>
	/// 標準計算ロジック（主に仕様計算と選定を想定）を集約したクラスです。
	/// 各コンポーネント共通で使いまわす場合は、この中にメソッドを追加して呼んで下さい。
	/// </summary>
	public static class SingleAxisCalculation
	{
		#region メソッド
		/// <summary>
		/// DistancePerRevの算出
		/// </summary>
		/// <param name="mechanism"></param>
		/// <param name="transmission"></param>
		/// <returns></returns>
		public static DistancePerRev CalcDistancePerRev(LoadMechanism mechanism, TransmissionManager transmission)
		{
			// Overflow and division by zero raised while the script runs are turned into a zero
			// distance, the same value given for an error state. Any other exception goes to the
			// last clause.
			try
			{
				// When either side already reports an error, zero is returned instead of running
				// the script.
				if (!mechanism.HasError && !transmission.HasError)
				{
					// The script receives the wrapped mechanism elements, the transmission
					// calculation data and the selected gear ratio built by CreateCalcData. The
					// decimal it returns is wrapped unchanged.
					return new DistancePerRev(mechanism.CalculateDistancePerRev(CreateCalcData(mechanism,transmission)));
				}
				return new DistancePerRev(decimal.Zero);
			}
			catch (OverflowException)
			{
				return new DistancePerRev(decimal.Zero);
			}
			catch (DivideByZeroException)
			{
				return new DistancePerRev(decimal.Zero);
			}
			catch (Exception)
			{
				// A bare throw rethrows with the original stack trace, so callers see the same
				// exception as if this clause were absent.
				throw;
			}

		}

		/// <summary>
		/// Each mechanism element is wrapped as a calculation value so the script can read it
		/// together with the transmission data and the selected gear ratio.
		/// </summary>
		private static ScriptGlobalsForDistancePerRev CreateCalcData(LoadMechanism mechanism, TransmissionManager transmission)
		{
			return new ScriptGlobalsForDistancePerRev
				   ( 
					 new HistoricalArray(mechanism.Select(i => CalcValueHelper.ToCalcValue(i)))
					, transmission.CalculationData
					, transmission.MotorData.SelectedGearRatio
				   );
		}

		/// <summary>
		/// Recomputes a single candidate with a new history recorder so the calculation steps can
		/// be shown afterwards. Linear servo axes, and axes with no transmission data, skip the
		/// transmission-side results.
		/// </summary>
		private static CalculationResultForCalcHistory CalcForCalcHistory(this MotorizeAxisKeyAbs motorizeKey, CalculationSource source)
		{
			// A fresh recorder is made on each call, so the steps recorded here belong to this one
			// candidate only.
			var calcHistory = new CalcHistory(false).AsOption();
			ScriptResult<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter> result =
				source.ScriptForCalcHistory(calcHistory.Match(() => null as CalcHistory, history => history));
			// When the option stays empty, the servo path and CreateMotorSideResults fall back to
			// the script's own velocities, accelerations, inertias and torques instead of the
			// first transmission stage.
			var historicalTransmissionSideResults =
				(!motorizeKey.IsLinearSv() && source.TransmissionCalcData.Count > 0).AsOption(
				() =>
				new TransmissionSideResults<HistoricalValue, HistoricalValueAdapter,
								HistoricalArray, HistoricalArrayAdapter, HistoricalMatrix,
								HistoricalMatrixAdapter>(source.TransmissionCalcData, result, calcHistory));

			// Single() assumes that in history mode every branch yields exactly one result, namely
			// the history wrapper.
			return (CalculationResultForCalcHistory)CreateResult(motorizeKey, source, result, historicalTransmissionSideResults, calcHistory).Single();
		}
		
		/// <summary>
		/// This is an iterator, so nothing is computed until the caller enumerates, and enumerating
		/// twice repeats every calculation. One script result and one set of transmission-side
		/// results are shared by all candidates. For inverter and sensorless keys the search also
		/// stops when every result fails the frequency rate on Hz-rated motors, or the speed rate
		/// on rpm-rated motors.
		/// </summary>
		internal static IEnumerable<CalculationResult> SearchOptimumMotor(this IEnumerable<MotorizeAxisKeyAbs> motorizeKeys, CalculationSource source, ScriptResult<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter> scriptResult, Option<TransmissionSideResults<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter, DecimalMatrix, DecimalMatrixAdapter>> transmissionSideResults, Option<CalcHistory> calcHistory)
		{
			// Candidates are tried in the order given, and every result for a candidate is yielded
			// before deciding whether to stop, so callers see all failing candidates up to and
			// including the first that passes.
			foreach (MotorizeAxisKeyAbs candidate in motorizeKeys)
			{
				// ToArray runs the candidate's calculation once. Its results can then be yielded
				// and checked by the stop tests without calling CreateResult again.
				CalculationResult[] resultList = CreateResult(candidate, source, scriptResult, transmissionSideResults, calcHistory).Cast<CalculationResult>().ToArray();
				foreach (var result in resultList)
				{
					yield return result;
				}
				// いずれか一つの計算結果がOKなら探索を終了する
				if (resultList.Any(result => result.Result == Result.Ok))
				{
					break;
				}
                // Candidates with a reducer never trigger the speed-based early stop, because the
                // gear ratio changes the motor speed needed; the search simply moves to the next
                // candidate.
                if (candidate.HasReducerKey) { continue; }
				// Single() assumes the servo path yields exactly one result per candidate;
				// CreateResultSv always yields one, so a change there would make this throw.
				if (candidate.IsSv() && resultList.Single().MaxSpeedRate.Result == Result.Ng)
				{
					// The candidate's own entry always passes the comparison, since its output
					// equals itself. Example: candidate max speed 3000; keys of equal or larger
					// output have 3000 and 2000, so the search stops. If one of them has 4500, it
					// continues.
					decimal maxSpeed = candidate.GetMotorMaxSpeed();
					// Stops when no candidate of equal or larger output has a higher maximum speed
					// than this one; those candidates could not fix a speed failure either, so
					// continuing would only produce more failures.
					if (motorizeKeys.Where(key => candidate.MotorInfo.Output <= key.MotorInfo.Output).All(motorizeKey => maxSpeed >= motorizeKey.GetMotorMaxSpeed())) { break; }
				}
				else if (((candidate.IsInv() || candidate.IsSsv()) && ((InvMotorInfo)candidate.MotorInfo).RatedType == MotorRatedType.Hz && resultList.All(result => result.MaxFrequencyRate.Result == Result.Ng)) || ((candidate.IsInv() || candidate.IsSsv()) && ((InvMotorInfo)candidate.MotorInfo).RatedType == MotorRatedType.Rpm && resultList.All(result => result.MaxSpeedRate.Result == Result.Ng))) { break; }
			}
		}

		/// <summary>
		/// Returns true at once when every key is a servo key; otherwise checks that the maximum
		/// speeds do not increase along the sequence, because the early stop in the search only
		/// holds when the candidates are ordered that way.
		/// </summary>
		private static bool IsInvSsvMaxSpeedDescendingOrder(IEnumerable<MotorizeAxisKeyAbs> motorizeKeys)
		{
			// All on an empty sequence returns true, so an empty key list also counts as ordered.
			if (motorizeKeys.All(key=>key.IsSv()))
				return true;
			
			// Select is deferred, so GetMotorMaxSpeed runs once per key for the sorted copy and
			// once more for the original order.
			var maxSpeedIntegers = motorizeKeys.Select(key => key.GetMotorMaxSpeed());
			// SequenceEqual compares the sorted copy with the original order, so equal neighbours
			// still count as descending. For example, 3000, 3000, 2000 passes and 2000, 3000
			// fails. The sequence is enumerated twice.
			return maxSpeedIntegers.OrderByDescending(maxSpeed => maxSpeed).SequenceEqual(maxSpeedIntegers);
		}

		/// <summary>
		/// Sends the key to the servo, inverter or sensorless path. Any key that is not a servo key
		/// is cast to MotorizeKeyInverter, so a third kind of key would make invKey null and fail
		/// here.
		/// </summary>
		internal static IEnumerable<ICalculationResult> CreateResult<V, VA, A, AA, M, MA>(this MotorizeAxisKeyAbs candidate, CalculationSource source, ScriptResult<V, VA, A, AA> scriptResult, Option<TransmissionSideResults<V, VA, A, AA, M, MA>> transmissionSideResults, Option<CalcHistory> calcHistory)
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
		where M : IList<CalcArray<V, VA, A, AA>>
		where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
		{
			var servoKey = candidate as MotorizeKeyServo;
			if(servoKey != null) return servoKey.CreateResultSv(source, scriptResult, transmissionSideResults, calcHistory);

			var invKey = candidate as MotorizeKeyInverter;
			if(!invKey.IsSsvSelect) return invKey.CreateResultInv(source, scriptResult, transmissionSideResults, calcHistory);
           
			return invKey.CreateResultSsv(source, scriptResult, transmissionSideResults, calcHistory);
		}

		/// <summary>
		/// X values are running totals of the segment times, starting at zero, and Y starts with
		/// the initial velocity, so every point marks the end of a segment. For example, times 1,2
		/// and velocities 100,0 with a start of 0 give (0,0),(1,100),(3,0). totalTime is captured
		/// by the lambda, so enumerating the sequence a second time would keep adding to the
		/// earlier totals.
		/// </summary>
		private static IEnumerable<StandardValuePoint> CreatePlotDataForVelocity(IEnumerable<decimal>times,decimal beginningVelocity, IEnumerable<decimal> velocities)
		{
			decimal totalTime=0;
			// Cons puts zero in front of the running totals, so for n segment times x holds n+1
			// values. y gets the start velocity in front of the n velocities, so both sides also
			// have n+1 values.
			var xData = IEnumerableExtensions.Cons(decimal.Zero, times.Select(t => totalTime += t));
			var yData = IEnumerableExtensions.Cons(beginningVelocity, velocities);
			// Zip stops at the shorter side. If velocities holds fewer entries than times, the
			// later time points are dropped from the plot.
			return xData.Zip(yData, (x, y) => new StandardValuePoint(new StandardValue(x), new StandardValue(y)));
		}
		/// <summary>
		/// Produces a step plot: each time boundary and each value appear twice, giving vertical
		/// edges. The leading and trailing zeros in the values make the curve start and end on the
		/// axis.
		/// </summary>
		private static IEnumerable<StandardValuePoint> CreatePlotData(IEnumerable<decimal> times, IEnumerable<decimal> values)
		{
			// For n segments the x side has 2(n+1) points and the y side 2n+2 points, so Zip pairs
			// them without dropping any. For example, times 1,2 and values 5,7 give x 0,0,1,1,3,3
			// and y 0,5,5,7,7,0.
			var xData = IEnumerableExtensions.Cons(decimal.Zero, times).ConvertToAbsoluteTime();
			// ConvertValue yields 2n+2 values for n inputs, which matches the 2(n+1) time points.
			var yData = values.ConvertValue();
			return xData.Zip(yData, (x, y) => new StandardValuePoint(new StandardValue(x), new StandardValue(y)));
		}

		/// <summary>
		/// The source is read twice, once by First and once by Skip, so it must give the same
		/// values both times. The first value is taken as an absolute start, and every later value
		/// as a segment length.
		/// </summary>
		private static IEnumerable<decimal> ConvertToAbsoluteTime(this IEnumerable<decimal> source)
		{
			// First() throws on an empty input; callers always prepend zero, so at least one
			// element exists.
			var absTime = source.First();
			yield return absTime;
			yield return absTime;
			// Skip(1) drops the start that was already emitted twice. Each remaining element is
			// then added to the running total and emitted twice.
			foreach (var time in source.Skip(1))
			{
				absTime += time;
				yield return absTime;
				yield return absTime;
			}
		}

		/// <summary>
		/// Yields a leading zero, each value twice, then a trailing zero. An empty input yields
		/// only 0,0. For values 5,7 the output is 0,5,5,7,7,0.
		/// </summary>
		private static IEnumerable<decimal> ConvertValue(this IEnumerable<decimal> source)
		{
			yield return decimal.Zero;
			foreach (var value in source)
			{
				yield return value;
				yield return value;
			}
			yield return decimal.Zero;
		}

		/// <summary>
		/// The plot is built only when first read, and the false argument means it is not
		/// thread-safe, so it must be read from one thread. The enumerables passed in must still be
		/// valid at that later time.
		/// </summary>
		private static Lazy<StandardValuePointsMap<SpecificationType>> CreateLazyPlot(IEnumerable<decimal> times, decimal motorBeginningVelocity, IEnumerable<decimal> motorEndVelocities, IEnumerable<decimal> motorOutputTorques, IEnumerable<decimal> powers)
		{
			return new Lazy<StandardValuePointsMap<SpecificationType>>(() =>
			{
				var plots = new StandardValuePointsMap<SpecificationType>();
				// The velocity points mark segment ends and use the running-total plot. Torque and
				// motor output are per-segment values and use the step plot, which holds each
				// value flat over its segment.
				plots.Add(SpecificationType.MotorEndSpeed, CreatePlotDataForVelocity(times, motorBeginningVelocity, motorEndVelocities));
				plots.Add(SpecificationType.Torque, CreatePlotData(times, motorOutputTorques));
				plots.Add(SpecificationType.MotorOutput, CreatePlotData(times, powers));
				return plots;
			}, false);
		}
		/// <summary>
		/// Builds the calculation history on demand with a separate recalculation, so the normal
		/// selection run does not pay for recording history.
		/// </summary>
		private static Lazy<CalcHistory> CreateCalcHistory(this MotorizeAxisKeyAbs candidate, CalculationSource source)
		{
			// This Lazy uses the default thread-safe mode, unlike the plot. Every read returns the
			// same history, and an exception from the recalculation is cached and thrown again on
			// each read.
			return new Lazy<CalcHistory>(() =>
				{
					// CalcForCalcHistory casts the single yielded item to the history wrapper.
					// This relies on every path yielding exactly that wrapper when a history is
					// given.
					return candidate.CalcForCalcHistory(source).CalcHistory.Value;
				});
		}

       

        /// <summary>
        /// Yields exactly one servo result. It builds derating values from temperature, altitude
        /// and oil seal, then motor-side values. Linear axes use script values with a friction
        /// coefficient, and rotary axes use the first transmission stage or the script values.
        /// Speed, inertia, torque, current and power checks follow. Torque receives the speed
        /// result. Current uses the effective load rate threshold for Detail or Table current
        /// calculation. A regenerative check runs only when selection is requested, the amplifier
        /// has capacitor charging above zero, and a listed brake matches or "OptionNo" is listed.
        /// </summary>
        private static IEnumerable<ICalculationResult> CreateResultSv<V, VA, A, AA, M, MA>(this MotorizeKeyServo candidate, CalculationSource source, ScriptResult<V, VA, A, AA> scriptResult, Option<TransmissionSideResults<V, VA, A, AA, M, MA>> transmissionSideResults, Option<CalcHistory> calcHistory)
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
		where M : IList<CalcArray<V, VA, A, AA>>
		where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
		{
			ThresholdSettings thresholdSettings = source.ThresholdSettings;
			var reduceRating = new ReduceRatingValues(candidate.DriveInfo, candidate.MotorInfo, source.MotorOption.Temperature, source.MotorOption.Altitude, source.DriveOption.Temperature, source.DriveOption.Altitude, candidate.UseOilSeal).AsOption();

			var servo = new ServoData<V,VA>(candidate);
			
			var motorSideResults = servo.IsLinear.AsOption(
				() => new MotorSideResults<V, VA, A, AA>(servo, scriptResult.BeginningRotationVelocities, scriptResult.EndRotationVelocities, scriptResult.AverageRotationVelocities, scriptResult.Accelerations, scriptResult.TotalInertias, scriptResult.Torques, scriptResult.FrictionCoef, Option<CalcValue<HistoricalValue, HistoricalValueAdapter>>.None, calcHistory))
				.GetOr(() => transmissionSideResults.Match(
					() => new MotorSideResults<V, VA, A, AA>(servo, scriptResult.BeginningRotationVelocities, scriptResult.EndRotationVelocities, scriptResult.AverageRotationVelocities, scriptResult.Accelerations, scriptResult.TotalInertias, scriptResult.Torques, scriptResult.MotorSideOtherInertia, scriptResult.MotorSideCounterTorque, calcHistory),
					t => new MotorSideResults<V, VA, A, AA>(servo, t.BeginningVelocities[0], t.EndVelocities[0], t.AverageVelocities[0], t.Accelerations[0], t.LoadInertias[0], t.TorquesWithEfficiency[0], scriptResult.MotorSideOtherInertia, scriptResult.MotorSideCounterTorque, calcHistory)));

			var speed = new SpeedResults<V, VA, A, AA>(servo, motorSideResults, thresholdSettings.MaxSpeedRate, calcHistory);
			var inertia = new InertiaResults<V, VA, A, AA>(servo, motorSideResults, thresholdSettings.InertiaRatio, calcHistory);
			var trq = new TorqueResults<V, VA, A, AA>(candidate, servo, Option<RegenerativeOption>.None, scriptResult.Times, scriptResult.TotalTime, motorSideResults, thresholdSettings.EffectiveLoadRateAtStop, thresholdSettings.PeakLoadRate, thresholdSettings.EffectiveLoadRate, scriptResult.MotorSideBeginingTrq, ResultHelper.JudgeResult(speed.MaxSpeedRateWithResult.Result), calcHistory, reduceRating, source.MechanismType);

			ThresholdSetting currentEffectiveLoadRate;
			var motorInfo = candidate.MotorInfo as MotorInfoAbs;
			if (motorInfo != null && (motorInfo.CurrentCalculationType == CurrentCalculationType.Detail || motorInfo.CurrentCalculationType == CurrentCalculationType.Table))
				currentEffectiveLoadRate = thresholdSettings.EffectiveLoadRate;
			else
				currentEffectiveLoadRate = thresholdSettings.CurrentEffectiveLoadRate;

			var current = new CurrentResults<V, VA, A, AA>(candidate, servo, scriptResult.Times, scriptResult.TotalTime, motorSideResults, currentEffectiveLoadRate, reduceRating);
			var power = new PowerResults<V, VA, A, AA>(candidate, servo, scriptResult.Times, scriptResult.TotalTime, motorSideResults, thresholdSettings.MotorOutputRate, calcHistory, reduceRating);

			var driveInfo = candidate.DriveInfo as AmpInfo;
			var hasSpecifiedRegenerativeBrake = true;
			if (candidate.SelectionTargetRegenerariveOptions.Any())
            {
				// driveInfo comes from an 'as' cast, so this assumes every servo key carries an
				// AmpInfo drive.
				hasSpecifiedRegenerativeBrake = driveInfo.RegenerativeBrakes.Any(op => candidate.SelectionTargetRegenerariveOptions.Contains(op)) || candidate.SelectionTargetRegenerariveOptions.Any(reg => reg == "OptionNo");
			}
			bool needsRegenerative = (source.NeedsSelectRegenerativeOption && servo.AmpCapacitorCharging > 0) && hasSpecifiedRegenerativeBrake;

			var regene = needsRegenerative.AsOption(() => new RegenerativeResultsSv<V, VA, A, AA>(candidate, servo, scriptResult.Times, scriptResult.TotalTime, motorSideResults, ElectromagnetismCalc.AmpOutputEnergies<V, VA, A, AA>(servo.MotorReverseEfficiency, power.DrivingEnergies), thresholdSettings.RegenerativeLoadRate, calcHistory, reduceRating));
			var invalidRegenerativeOption = regene.Match(() => true, ro => ro.SelectedOption.Result != Result.Ok);

			Option<ConverterResultsForSingleAxis> converter = Option<ConverterResultsForSingleAxis>.None;

			if (source.NeedsSelectRegenerativeOption)
			{
				// A converter is searched only when no regenerative option was computed or the one
				// chosen is not Ok.
				if (invalidRegenerativeOption)
				{
					// When the drive yields no converters, the returned result has an empty name
					// and error. The final judgement counts that as Ok, because an empty error
					// message maps to Ok.
					converter = SelectConverter<V, VA, A, AA, M, MA>(candidate, power, scriptResult.TotalTime, calcHistory).AsOption();
				}
				else
				{
					// When a regenerative option did pass, a drive that lists an MR-CR converter
					// reports that converter with no error. SingleOrDefault throws if more than
					// one entry matches.
					var mrCr = ((AmpInfo)candidate.DriveInfo).RegenerativeConverters.SingleOrDefault(cnv => cnv.Contains("MR-CR"));
					// A null or empty match leaves converter as None. The final judgement then
					// receives Result.None for the converter part.
					if (!string.IsNullOrEmpty(mrCr))
					{
						// An empty error message makes this converter count as Ok in the combined
						// judgement.
						converter = new ConverterResultsForSingleAxis(mrCr, string.Empty).AsOption();
					}
				}
			}

			yield return calcHistory.Match(() => (ICalculationResult)CreateResultSv<V, VA, A, AA>(candidate, source, scriptResult.Times, motorSideResults, speed, inertia, trq, current, power, regene, converter, reduceRating), h => new CalculationResultForCalcHistory(new Lazy<CalcHistory>(() => h, false)));
		}

		/// <summary>
		/// Converters named by the candidate's regenerative name or its selection targets take
		/// priority; with neither, the drive's own converter list is used. The first converter that
		/// passes is returned. If none passes, the last one tried is returned along with its first
		/// combination error. With no converters at all, the result has empty name and error.
		/// </summary>
		private static ConverterResultsForSingleAxis SelectConverter<V, VA, A, AA, M, MA>(MotorizeKeyServo candidate, PowerResults<V, VA, A, AA> power, CalcValue<V, VA> totalTime, Option<CalcHistory> calcHistory)
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
		where M : IList<CalcArray<V, VA, A, AA>>
		where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
		{
			var options = IEnumerableExtensions.Cons(candidate.RegenerativeName, candidate.SelectionTargetRegenerariveOptions).Where(o => !string.IsNullOrEmpty(o));
			IEnumerable<CommonConverterInfo> converters;
			if (options.Any())
			{
				// Converters are flattened from every group of the collection and kept when their
				// name is among the options. The order tried follows the collection, not the
				// option list.
				converters = ApplicationInfo.CommonConverterCollection.SelectMany(cs => cs).Where(c => options.Contains(c.Name));
			}
			else
			{
				// The drive's own converter list is used only when neither a regenerative name nor
				// any selection target is set. The cast expects an AmpInfo drive.
				converters = ApplicationInfo.CommonConverterCollection.SelectMany(cs => cs).Where(c => ((AmpInfo)candidate.DriveInfo).RegenerativeConverters.Contains(c.Name));
			}

			var selected = new ConverterResultsForSingleAxis(string.Empty, string.Empty);
			foreach (var converterInfo in converters)
			{
				// Each converter is checked against this single drive, passed as a one-element
				// array, using the same power results and total time.
				var converterResult = new CommonConverterResults<V, VA, A, AA, M, MA>(new CommonConverterData<V, VA>(converterInfo, candidate.DriveSeriesName), power, totalTime, new IDriveInfo[] { candidate.DriveInfo }, calcHistory);
				if (converterResult.EntireResult == Result.Ok)
				{
					return new ConverterResultsForSingleAxis(converterInfo.Name, string.Empty);
				}
				// FirstOrDefault gives null when there are no combination errors.
				// string.IsNullOrEmpty treats null like an empty message when the result is
				// judged.
				selected = new ConverterResultsForSingleAxis(converterInfo.Name, converterResult.CombinationErrors.FirstOrDefault());
			}
			return selected;
		}

		/// <summary>
		/// Combines seven partial judgements through ResultHelper.JudgeResult. A missing
		/// regenerative or converter part passes Result.None. Plots, instantaneous regenerative
		/// powers and the multi-axis source are built from decimal copies of the arrays.
		/// BeginningVelocities.First() requires at least one segment. ServoData is rebuilt from the
		/// candidate for efficiency and flags. The motor current source is lazy, so its casts to
		/// MotorInfoAbs and AmpInfo run only when it is read.
		/// </summary>
		private static CalculationResultSv<V, VA, A, AA> CreateResultSv<V, VA, A, AA>(this MotorizeKeyServo candidate, CalculationSource source, CalcArray<V, VA, A, AA> times, MotorSideResults<V, VA, A, AA> motorSide, SpeedResults<V, VA, A, AA> speed, InertiaResults<V, VA, A, AA> inertia, TorqueResults<V, VA, A, AA> torque, CurrentResults<V, VA, A, AA> current, PowerResults<V, VA, A, AA> power, Option<RegenerativeResultsSv<V, VA, A, AA>> regenerative, Option<ConverterResultsForSingleAxis> converter, Option<ReduceRatingValues> reduceRating)
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
		{
			var result = ResultHelper.JudgeResult(
				speed.EntireResult,
				inertia.EntireResult,
				torque.EntireResult,
				current.EntireResult,
				power.EntireResult,
				regenerative.Return(r => r.EntireResult, Result.None), // Noneの場合はないということ。
				converter.Return(r => string.IsNullOrEmpty(r.ErrorMessage) ? Result.Ok : Result.Warning, Result.None));

			var units = new CalculationResultSvUnits(candidate.GetInertiaOrMassUnitType(),
											candidate.GetTorqueOrThrustUnitType(),
											candidate.GetSpeedUnitType());

			var plots = CreateLazyPlot(times.Select(t => t.ToDecimal()).ToProperArray(),
								motorSide.BeginningVelocities.First().ToDecimal(),
								motorSide.EndVelocities.Select(v => v.ToDecimal()).ToProperArray(),
								motorSide.OutputTorquesOrThrusts.Select(t => t.ToDecimal()).ToProperArray(),
								power.OutputPowersOfSegment.Select(p => p.ToDecimal()).ToProperArray());

			var servo = new ServoData<V, VA>(candidate);
			var beginningRegenerativePowers = ElectromagnetismCalc.BeginningInstantaneousRegenerativePowers<V, VA, A, AA>(servo.MotorReverseEfficiency, motorSide.BeginningVelocities, motorSide.OutputTorquesOrThrusts, ElectromagnetismCalc.AmpOutputEnergies<V, VA, A, AA>(servo.MotorReverseEfficiency, power.DrivingEnergies)).Select(i => i.ToDecimal()).ToProperArray();
			var endRegenerativePowers = ElectromagnetismCalc.EndInstantaneousRegenerativePowers<V, VA, A, AA>(servo.MotorReverseEfficiency, motorSide.EndVelocities, motorSide.OutputTorquesOrThrusts, ElectromagnetismCalc.AmpOutputEnergies<V, VA, A, AA>(servo.MotorReverseEfficiency, power.DrivingEnergies)).Select(i => i.ToDecimal()).ToProperArray();
			var powerPoints = PowerSegmentHelper.ToStandardPoints(beginningRegenerativePowers.ZipEx(endRegenerativePowers, times, (beginning, end, time) => new PowerSegment(beginning, end, time.ToDecimal())));

			var multiAxisSource = new MultiAxisCalculationSource(power.OutputPowersOfSegment.Select(i => i.ToDecimal()).ToProperArray(),
								powerPoints.ToProperArray(),
								times.Select(i => i.ToDecimal()).ToProperArray(),
								candidate.GetReverseMotorEfficiency(),
								new[] { new Lazy<MotorCurrentCalculationSource>(() => MotorCurrentCalculationSource.Create((MotorInfoAbs)candidate.MotorInfo, (AmpInfo)candidate.DriveInfo, times, motorSide)) });

			return new CalculationResultSv<V, VA, A, AA>(candidate, speed, inertia, torque, current, power, regenerative, converter, result, units,
			   CreateWarningMessagesSv(source.ThresholdSettings.InertiaRatio.IsDisableJudgmentChecked, servo.UseReducer, servo.IsServoCalc),
			   CreateInfoMessagesSv(candidate, source, result,
									torque.TorqueOrThrustEffectiveLoadRateWithResult.Match(() => decimal.Zero, i => i.ToDecimal()),
									converter.Match(() => string.Empty, c => c.ErrorMessage)),
			   plots, source.MechanismType, candidate.CreateCalcHistory(source), multiAxisSource, reduceRating);
		}

        /// <summary>
        /// インバータ軸の計算
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <typeparam name="VA"></typeparam>
        /// <typeparam name="A"></typeparam>
        /// <typeparam name="AA"></typeparam>
        /// <typeparam name="M"></typeparam>
        /// <typeparam name="MA"></typeparam>
        /// <param name="candidate"></param>
        /// <param name="source"></param>
        /// <param name="scriptResult"></param>
        /// <param name="transmissionSideResults"></param>
        /// <param name="calcHistory"></param>
        /// <returns></returns>
        private static IEnumerable<ICalculationResult> CreateResultInv<V, VA, A, AA, M, MA>(this MotorizeKeyInverter candidate, CalculationSource source, ScriptResult<V, VA, A, AA> scriptResult, Option<TransmissionSideResults<V, VA, A, AA, M, MA>> transmissionSideResults, Option<CalcHistory> calcHistory)
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
		where M : IList<CalcArray<V, VA, A, AA>>
		where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
		{
			ThresholdSettings thresholdSettings = source.ThresholdSettings;

			var inverter = new InverterData<V,VA>(candidate);
			var motorSide = CreateMotorSideResults<V, VA, A, AA,M,MA>(inverter, scriptResult, transmissionSideResults, calcHistory);
			var speed = new SpeedResults<V, VA, A, AA>(inverter, motorSide, thresholdSettings.MaxFrequencyRate, thresholdSettings.MinFrequencyRate, calcHistory);
			var inertia = new InertiaResults<V, VA, A, AA>(inverter, motorSide, thresholdSettings.InertiaRatio, calcHistory);

			Option<RegenerativeOption> option = Option<RegenerativeOption>.None;
			TorqueResults<V, VA, A, AA> trq = null;

			Option<RegenerativeResultsInv<V, VA, A, AA>> regenerative = Option<RegenerativeResultsInv<V, VA, A, AA>>.None;

			var trqHistory = CreateCalcHistory(calcHistory.HasValue);
			var powerHistory = CreateCalcHistory(calcHistory.HasValue);
			var regenerativeHistory = CreateCalcHistory(calcHistory.HasValue);
			var thermalHistory = CreateCalcHistory(calcHistory.HasValue);

			var power = new PowerResults<V, VA, A, AA>(candidate, inverter, scriptResult.Times, scriptResult.TotalTime, motorSide, thresholdSettings.MotorOutputRate, powerHistory, Option<ReduceRatingValues>.None);
			var thermal = new ThermalResults<V,VA,A,AA>(candidate, inverter, scriptResult.Times, scriptResult.IsConstant, 
				motorSide, thresholdSettings, thermalHistory);

			if (source.NeedsSelectRegenerativeOption)
			{
				// Options are tried in list order. option holds the one in hand, so after the loop
				// it names either the accepted option or the last option reached.
				foreach (var op in candidate.TargetRegenerariveOptions)
				{
					option = new Option<RegenerativeOption>(op);
					// Both histories are cleared at each option, so only the last option's torque
					// and regenerative steps are merged into the main history after the loop.
					ClearCalHistory(trqHistory);
					ClearCalHistory(regenerativeHistory);

					// 減速率＝０のとき：減速特性不要の場合
					if (op.DecelCoef == 0)
					{
						// With a zero deceleration coefficient, the torque check gets the option
						// but regenerative is not set on this branch. A multifunction converter
						// search is made instead.
						trq = new TorqueResults<V, VA, A, AA>(candidate, inverter, option, scriptResult.Times, scriptResult.TotalTime, motorSide, thresholdSettings.EffectiveLoadRateAtStop, thresholdSettings.PeakLoadRate, thresholdSettings.EffectiveLoadRate, scriptResult.MotorSideBeginingTrq, speed.EntireResult, trqHistory, Option<ReduceRatingValues>.None, source.MechanismType);
                        // The search receives the torque result made for this option. The power
                        // and thermal results, and their histories, are shared by every option.
                        var converters = CreateConverterResultsInv(candidate, inverter, option, source, scriptResult, transmissionSideResults, motorSide, speed, inertia, trq, power, thermal, calcHistory, trqHistory, powerHistory, thermalHistory);
                        // converters is a lazy iterator, so each Any and Where below runs the
                        // converter calculation again.
                        if (converters.Any())
                        {
                            bool canAllManualConvert;
                            // When every user-selected target is of the FR-XC series, every
                            // converter group is reported. When any converter passes, only the
                            // passing ones are reported. Otherwise every group is reported, but
                            // only if the last option in the list is of the FR-XC series.
                            if (candidate.SelectionTargetRegenerariveOptions.Any() && candidate.SelectionTargetRegenerariveOptions.All(targetOption => targetOption.Contains(PeripheralHelper.SeriesNameFRXC)))
                            {
                                canAllManualConvert = true;
                            }
                            else if (converters.Any(result => result.Converter.EntireResult == Result.Ok))
                            {
                                canAllManualConvert = false;
                            }
                            else
                            {
                                // Last() reads the final entry of the whole option list, not the
                                // option in hand. The list cannot be empty here because the loop
                                // is running over it.
                                canAllManualConvert = candidate.TargetRegenerariveOptions.Last().RegenerativeOptionSeries == PeripheralHelper.SeriesNameFRXC;
                            }

                            if (canAllManualConvert)
                            {
                                // Each converter group that chose a converter yields its own
                                // result. All of them share the same speed, inertia, torque, power
                                // and thermal objects.
                                foreach (var result in converters)
                                {
                                    // With a history, the wrapper holds the group's cloned
                                    // history. Without one, a full inverter result is built with
                                    // no resistor part and with this group's converter and catalog
                                    // entry.
                                    yield return result.Histroy.Match(() => (ICalculationResult)CreateResultInv<V, VA, A, AA, M, MA>(candidate, source, scriptResult.Times, motorSide, speed, inertia, trq, power, Option<RegenerativeResultsInv<V, VA, A, AA>>.None, option, result.Converter.AsOption(), result.Info.AsOption(), thermal), h=>new CalculationResultForCalcHistory(new Lazy<CalcHistory>(()=>h)));
                                }
                                // Ending the iterator here skips the remaining options and the
                                // single result at the end of the method.
                                yield break;
                            }
                            else
                            {
                                // Only groups whose chosen converter fully passes are yielded on
                                // this branch.
                                var okResults = converters.Where(result => result.Converter.EntireResult == Result.Ok);
                                foreach (var result in okResults)
                                {
                                    yield return result.Histroy.Match(() => (ICalculationResult)CreateResultInv<V, VA, A, AA, M, MA>(candidate, source, scriptResult.Times, motorSide, speed, inertia, trq, power, Option<RegenerativeResultsInv<V, VA, A, AA>>.None, option, result.Converter.AsOption(), result.Info.AsOption(), thermal), h => new CalculationResultForCalcHistory(new Lazy<CalcHistory>(() => h)));
                                }
                                // With no passing converter and no report of every group, the loop
                                // falls through to the next option.
                                if (okResults.Any())
                                {
                                    // Reached only when at least one group passed, so the results
                                    // just yielded are the whole output of this path.
                                    yield break;
                                }
                            }
                        }
                    }
                    else
                    {
						// For a resistor-type option, the torque check receives the option itself,
						// so its regenerative torque can be judged against it.
						trq = new TorqueResults<V, VA, A, AA>(candidate, inverter, op.AsOption(), scriptResult.Times, scriptResult.TotalTime, motorSide, thresholdSettings.EffectiveLoadRateAtStop, thresholdSettings.PeakLoadRate, thresholdSettings.EffectiveLoadRate, scriptResult.MotorSideBeginingTrq, speed.EntireResult, trqHistory, Option<ReduceRatingValues>.None, source.MechanismType);
                        // The regenerative load is computed from the amplifier output energies,
                        // which are derived from the motor's reverse efficiency and the driving
                        // energies of the power results.
                        regenerative = new RegenerativeResultsInv<V, VA, A, AA>(inverter, scriptResult.Times, scriptResult.TotalTime, ElectromagnetismCalc.AmpOutputEnergies<V, VA, A, AA>(inverter.MotorReverseEfficiency, power.DrivingEnergies), thresholdSettings.RegenerativeLoadRate, op, regenerativeHistory).AsOption();

						// A resistor-type option is accepted, and the search stops, once both the
						// regenerative torque and the total regenerative load rate pass. Otherwise
						// the last option tried stays in option and regenerative.
						if (ResultHelper.JudgeResult(
							trq.RegenerativeTorqueWithResult.Match(() => Result.None, reg => reg.Result),
							regenerative.Return(r => r.TotalLoadRateResult, Result.None)) == Result.Ok)
						{
							break;
						}
					}

				}
				// The separate histories are merged into the main history in a fixed order:
				// torque, power, regenerative, thermal.
				calcHistory.Do(history =>
				{
					history.Concat(trqHistory);
					history.Concat(powerHistory);
					history.Concat(regenerativeHistory);
					history.Concat(thermalHistory);
				});
            }
			else
			{
				// Without regenerative selection, no option is given to the torque check. The
				// regenerative history was never written, so it is left out of the merge.
				trq = new TorqueResults<V, VA, A, AA>(candidate, inverter, Option<RegenerativeOption>.None, scriptResult.Times, scriptResult.TotalTime, motorSide, thresholdSettings.EffectiveLoadRateAtStop, thresholdSettings.PeakLoadRate, thresholdSettings.EffectiveLoadRate, scriptResult.MotorSideBeginingTrq, speed.EntireResult, trqHistory, Option<ReduceRatingValues>.None, source.MechanismType);
				calcHistory.Do(history =>
				{
					history.Concat(trqHistory);
					history.Concat(powerHistory);
					history.Concat(thermalHistory);
				});
			}

            yield return calcHistory.Match(()=> (ICalculationResult)CreateResultInv<V, VA, A, AA, M, MA>(candidate, source, scriptResult.Times, motorSide, speed, inertia, trq, power, regenerative, option, Option<MultifunctionConverterResults<V, VA, A,AA, M, MA>>.None, Option<MultifunctionConverterInfo>.None, thermal), h => new CalculationResultForCalcHistory(new Lazy<CalcHistory>(() => h)));
		}

		/// <summary>
		/// Groups the candidate converters by selection condition. Within each group it keeps the
		/// first converter that fully passes, or else the last one with a valid combination. A
		/// group with neither yields nothing. This is an iterator, so every enumeration repeats the
		/// calculation.
		/// </summary>
		private static  IEnumerable<MultifunctionConverterSelectionResult<V,VA,A,AA,M,MA>> CreateConverterResultsInv<V, VA, A, AA, M, MA>(MotorizeKeyInverter candidate,InverterData<V, VA> inverter, Option<RegenerativeOption> option, CalculationSource source, ScriptResult<V, VA, A, AA> scriptResult, Option<TransmissionSideResults<V, VA, A, AA, M, MA>> transmissionSideResults, MotorSideResults<V, VA, A, AA> motorSide, SpeedResults<V, VA, A, AA> speed,InertiaResults<V,VA,A,AA> inertia,TorqueResults<V, VA, A, AA> trq, PowerResults<V, VA, A, AA> power, ThermalResults<V, VA, A, AA> thermal, Option<CalcHistory> calcHistory, Option<CalcHistory> trqHistory, Option<CalcHistory> powerHistory, Option<CalcHistory> thermalHistory)
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
		where M : IList<CalcArray<V, VA, A, AA>>
		where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
		{

			// 算出対象の条件
			var converterList = source.FilteringMultifunctionConverter(ApplicationInfo.MultifunctionConverterCollection.Single(series => series.PowerSupplyVoltage == candidate.Volt));

			if (!string.IsNullOrEmpty(candidate.RegenerativeName)
				&& !candidate.ConverterSelectionMode.Equals(default(SelectionCondition)))
			{
				// When the key already names a converter and a selection mode, the source's filter
				// is replaced by an exact match on mode and name. Both branches use Single, which
				// throws unless exactly one series has the candidate's voltage.
				converterList = ApplicationInfo.MultifunctionConverterCollection.Single(series => series.PowerSupplyVoltage == candidate.Volt).Where(converter => converter.SelectionCondition.Equals(candidate.ConverterSelectionMode) && converter.IsSameName(candidate.RegenerativeName)).ToArray();
			}
			foreach (var converterGroup in converterList.GroupBy(converter => converter.SelectionCondition))
			{
				// 計算結果は集約する
				var copyhistory = calcHistory.Select(v => v.Clone());
				// The group's choice starts empty, so a group whose converters all fail and have
				// no valid combination yields nothing.
				MultifunctionConverterResults<V, VA, A,AA,M,MA> multifunctionConverter = null;
				// One recorder per group is reused for its converters and cleared before each one.
				// It ends up holding the steps of the last converter evaluated.
				Option<CalcHistory> converterHistory = CreateCalcHistory(calcHistory.HasValue);
				MultifunctionConverterInfo converterInfo = null;
				foreach (var converter in converterGroup)
				{
					ClearCalHistory(converterHistory);
					var result = new MultifunctionConverterResults<V, VA, A,AA,M,MA>(converter, power, motorSide, scriptResult.Times, scriptResult.TotalTime, source.DriveOption.LowerVoltage, source.DriveOption.UpperVoltage, candidate.Volt, inverter, source.ThresholdSettings.ConverterPowerRunningLoadRate, source.ThresholdSettings.ConverterRegenerativeLoadRate, source.ThresholdSettings.ConverterThermalLoadRate, converterHistory);
					// A fully passing converter ends this group's search at once and becomes its
					// choice.
					if (result.EntireResult == Result.Ok)
					{
						converterInfo = converter;
						multifunctionConverter = result;
						break;
					}
					// A valid combination that fails is remembered, and a later valid one replaces
					// it. The fallback is therefore the last valid converter in group order.
					if (result.IsValidCombination)
					{
						converterInfo = converter;
						multifunctionConverter = result;
					}
				}
				// The group's cloned history receives torque, power, converter and thermal steps
				// in that order, matching the merge order used for the main history.
				copyhistory.Do(history =>
				{
					history.Concat(trqHistory);
					history.Concat(powerHistory);
					history.Concat(converterHistory);
					history.Concat(thermalHistory);
				});
				if (multifunctionConverter!=null)
				{
					yield return new MultifunctionConverterSelectionResult<V, VA, A, AA, M, MA>(multifunctionConverter, converterInfo, copyhistory);
				}
				multifunctionConverter = null;
				converterInfo = null;
			}
		}

		/// <summary>
		/// Pairs a group's chosen converter results with its catalog entry and the history cloned
		/// for that group. The converter searches yield one of these per group.
		/// </summary>
		private struct MultifunctionConverterSelectionResult<V,VA,A,AA,M,MA>
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
		where M : IList<CalcArray<V, VA, A, AA>>
		where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
		{
			public MultifunctionConverterSelectionResult(MultifunctionConverterResults<V,VA,A,AA,M,MA> converter, MultifunctionConverterInfo info, Option<CalcHistory> histroy)
			{
				this.Converter = converter;
				this.Info = info;
				this.Histroy = histroy;
			}
			public MultifunctionConverterResults<V,VA,A,AA,M,MA> Converter { get; }
			public MultifunctionConverterInfo Info { get; }
			public Option<CalcHistory> Histroy { get; }
		}

		/// <summary>
		/// The judgement combines speed, torque, regenerative, converter and thermal results.
		/// Inertia and power are stored in the result but are not part of this judgement, unlike
		/// the servo and sensorless paths. The candidate is replaced by a copy that records the
		/// chosen option and converter before the result and its lazy history are built. The duty
		/// cycle for the information messages comes from the resistor result, else the converter,
		/// else zero.
		/// </summary>
		private static CalculationResultInv<V, VA, A, AA, M, MA> CreateResultInv<V, VA, A, AA, M, MA>(this MotorizeKeyInverter candidate, CalculationSource source, CalcArray<V, VA, A, AA> times, MotorSideResults<V, VA, A, AA> motorSide, SpeedResults<V, VA, A, AA> speed, InertiaResults<V, VA, A, AA> inertia, TorqueResults<V, VA, A, AA> trq, PowerResults<V, VA, A, AA> power, Option<RegenerativeResultsInv<V, VA, A, AA>> regenerative, Option<RegenerativeOption> option, Option<MultifunctionConverterResults<V, VA, A, AA, M, MA>> converter, Option<MultifunctionConverterInfo> converterInfo, ThermalResults<V, VA, A, AA> thermal)
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
		where M : IList<CalcArray<V, VA, A, AA>>
		where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
		{
            var result = ResultHelper.JudgeResult(
                speed.EntireResult,
                trq.EntireResult,
                regenerative.Return(r => r.EntireResult, Result.None),
                converter.Return(r => r.EntireResult, Result.None),
				thermal.EntireResult);

			var plots = CreateLazyPlot(times.Select(t => t.ToDecimal()).ToProperArray(),
								motorSide.BeginningVelocities.First().ToDecimal(),
								motorSide.EndVelocities.Select(v => v.ToDecimal()).ToProperArray(),
								motorSide.OutputTorquesOrThrusts.Select(t => t.ToDecimal()).ToProperArray(),
								power.OutputPowersOfSegment.Select(p => p.ToDecimal()).ToProperArray());

			candidate=candidate.AddRegenerativeInvOption(option,converterInfo);

			var calculationResult = new CalculationResultInv<V, VA, A, AA, M, MA>(candidate, speed, inertia, trq, power, regenerative, option, converter, converterInfo,thermal,
				result,
				CreateWarningMessagesInv(converter.Return(r => r, null), converterInfo.Return(r => r, null), candidate.Volt,source.DriveOption.UpperVoltage), CreateInfoMessagesInv(candidate, source, result, option, motorSide.MinVelocity, regenerative.Return(r => r.EffectiveDutyCycle.ToDecimal(), converter.Return(r => r.EffectiveDutyCycle, decimal.Zero)), converter.Return(r=>r.InfoMessage,Enumerable.Empty<string>())),
				plots, source.MechanismType, candidate.CreateCalcHistory(source),
							   CreateMultiAxisCalculationSource(power.OutputPowersOfSegment, motorSide, times));

			return calculationResult;
		}

		/// <summary>
		/// Example: beginning velocities 0,100, end velocities 100,0 and torques 2,-1 give 0,200
		/// for the first segment and -100,0 for the second, flattened to 0,200,-100,0. No motor
		/// current source is given, unlike the servo path.
		/// </summary>
		private static MultiAxisCalculationSource CreateMultiAxisCalculationSource<V, VA, A, AA>(CalcArray<V, VA, A, AA> outputPowers, MotorSideResults<V, VA, A, AA> motorSide, CalcArray<V, VA, A, AA> times) where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
		{
			// Despite the names, these are velocity multiplied by torque at the start and end of
			// each segment, put in pairs as [begin, end] per segment.
			var beginningRPMs = motorSide.BeginningVelocities.Zip(motorSide.OutputTorquesOrThrusts, (v, t) => (v * t).ToDecimal());
			var endRPMs = motorSide.EndVelocities.Zip(motorSide.OutputTorquesOrThrusts, (v, t) => (v * t).ToDecimal());
			// Zip stops at the shortest input, so a torque array shorter than the velocity arrays
			// drops the trailing segments from the pairs.
			return new MultiAxisCalculationSource(outputPowers.Select(i => i.ToDecimal()).ToProperArray(), beginningRPMs.Zip(endRPMs, new Func<decimal, decimal, decimal[]>((b, e) => new[] { b, e })).SelectMany(velo => velo).ToProperArray(), times.Select(t => t.ToDecimal()).ToProperArray(),Enumerable.Empty<Lazy<MotorCurrentCalculationSource>>());
		}

		/// <summary>
		/// Gives back a new key whose regenerative names and option come from the chosen converter
		/// or option; the name the key already holds takes priority over the converter's display
		/// name. With no option, the key is returned unchanged.
		/// </summary>
		public static MotorizeKeyInverter AddRegenerativeInvOption(this MotorizeKeyInverter motorizeKey, Option<RegenerativeOption> regenerativeOption, Option<MultifunctionConverterInfo> converterInfo)
		{
			// With a converter chosen, the new key takes its selection mode from the converter.
			// With an option but no converter, the option's own name is used and the selection
			// mode is the default.
			if (regenerativeOption.HasValue)
			{
				// The default fallback is never reached here, because HasValue was checked just
				// above.
				var option = regenerativeOption.Return(r => r, default(RegenerativeOption));
				return converterInfo.Return(converter =>
				{
					var invTypes = string.IsNullOrEmpty(motorizeKey.RegenerativeName) ? converter.DisplayName : motorizeKey.RegenerativeName;
					// Every other property is copied from the original key. The motor, series,
					// product and drive are cast with as, so a value of another type becomes null
					// in the new key.
					return new MotorizeKeyInverter(motorizeKey.MotorInfo as InvMotorInfo, motorizeKey.MotorSeries as InvMotorSeries, motorizeKey.MotorProduct as InvMotorSeriesCollection, motorizeKey.DriveInfo as InvDriveInfo, motorizeKey.ReducerKey, motorizeKey.ControlMethod, motorizeKey.VfBoostType, motorizeKey.ValidInvType, motorizeKey.PMTrqBoostValue, motorizeKey.UseBrake, motorizeKey.MotorCapacityUnit, motorizeKey.DriveCapacityUnit, new[] { invTypes }, option, converter.SelectionCondition);
				}, new MotorizeKeyInverter(motorizeKey.MotorInfo as InvMotorInfo, motorizeKey.MotorSeries as InvMotorSeries, motorizeKey.MotorProduct as InvMotorSeriesCollection, motorizeKey.DriveInfo as InvDriveInfo, motorizeKey.ReducerKey, motorizeKey.ControlMethod, motorizeKey.VfBoostType, motorizeKey.ValidInvType, motorizeKey.PMTrqBoostValue, motorizeKey.UseBrake, motorizeKey.MotorCapacityUnit, motorizeKey.DriveCapacityUnit, new[] { option.RegenerativeOptionName }, option, default(SelectionCondition)));
			}
			else
			{
				return motorizeKey;
			}
		}

		//-----------------------------------------------------------------------------
        /// <summary>
        /// インバータ（省エネ型可変速駆動システム）軸の計算
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <typeparam name="VA"></typeparam>
        /// <typeparam name="A"></typeparam>
        /// <typeparam name="AA"></typeparam>
        /// <typeparam name="M"></typeparam>
        /// <typeparam name="MA"></typeparam>
        /// <param name="candidate"></param>
        /// <param name="source"></param>
        /// <param name="scriptResult"></param>
        /// <param name="transmissionSideResults"></param>
        /// <param name="calcHistory"></param>
        /// <returns></returns>
        private static IEnumerable<ICalculationResult> CreateResultSsv<V, VA, A, AA, M, MA>(this MotorizeKeyInverter candidate, CalculationSource source, ScriptResult<V, VA, A, AA> scriptResult, Option<TransmissionSideResults<V, VA, A, AA, M, MA>> transmissionSideResults, Option<CalcHistory> calcHistory)
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
		where M : IList<CalcArray<V, VA, A, AA>>
		where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
		{
			ThresholdSettings thresholdSettings = source.ThresholdSettings;
			var sensorless = new ServoData<V,VA>(candidate);
			var motorSide = CreateMotorSideResults<V, VA, A, AA, M, MA>(sensorless, scriptResult, transmissionSideResults, calcHistory);
			var speed = new SpeedResults<V, VA, A, AA>(sensorless, motorSide, thresholdSettings.MaxSpeedRate, calcHistory);
			var inertia = new InertiaResults<V, VA, A, AA>(sensorless, motorSide, thresholdSettings.InertiaRatio, calcHistory);
			var trq = new TorqueResults<V, VA, A, AA>(candidate, sensorless, Option<RegenerativeOption>.None, scriptResult.Times, scriptResult.TotalTime, motorSide, thresholdSettings.EffectiveLoadRateAtStop, thresholdSettings.PeakLoadRate, thresholdSettings.EffectiveLoadRate, scriptResult.MotorSideBeginingTrq, ResultHelper.JudgeResult(speed.MaxSpeedRateWithResult.Result), calcHistory, Option<ReduceRatingValues>.None, source.MechanismType);

			var power = new PowerResults<V, VA, A, AA>(candidate, sensorless, scriptResult.Times, scriptResult.TotalTime, motorSide, thresholdSettings.MotorOutputRate, calcHistory, Option<ReduceRatingValues>.None);
			var option = Option<RegenerativeOption>.None;
			var regenerative = Option<RegenerativeResultsInv<V, VA, A, AA>>.None;

			var regenerativeHistory = CreateCalcHistory(calcHistory.HasValue);
			if (source.NeedsSelectRegenerativeOption)
			{
				// Options are tried in list order as on the inverter path. Only the regenerative
				// history is cleared and merged here, because speed, inertia, torque and power
				// record straight into the main history.
				foreach (var op in candidate.TargetRegenerariveOptions)
				{
					option = new Option<RegenerativeOption>(op);
					ClearCalHistory(regenerativeHistory);
					// 減速率＝０のとき：減速特性不要の場合
					if (op.DecelCoef == 0)
					{
						// Inverter data is built from the same key to give the converter search
						// the inverter form. The rest of this path uses the servo form.
						var invData = new InverterData<V, VA>(candidate);
                        // The torque result passed here is the one computed before the loop with
                        // no option; on this path it is not rebuilt per option.
                        var converters = CreateConverterResultsSsv<V, VA, A, AA, M, MA>(candidate, invData, option, source, scriptResult, motorSide, speed, inertia,trq, power, calcHistory);
                        if (converters.Any())
                        {
                            bool canAllManualConvert;
                            // The same rule as the inverter path decides whether every group is
                            // reported or only passing ones.
                            if (candidate.SelectionTargetRegenerariveOptions.Any() && candidate.SelectionTargetRegenerariveOptions.All(targetOption => targetOption.Contains(PeripheralHelper.SeriesNameFRXC)))
                            {
                                canAllManualConvert = true;
                            }
                            else if (converters.Any(result => result.Converter.EntireResult == Result.Ok))
                            {
                                canAllManualConvert = false;
                            }
                            else
                            {
                                // Last() reads the final entry of the option list, not the option
                                // in hand.
                                canAllManualConvert = candidate.TargetRegenerariveOptions.Last().RegenerativeOptionSeries == PeripheralHelper.SeriesNameFRXC;
                            }

                            if (canAllManualConvert)
                            {
                                foreach (var result in converters)
                                {
                                    // Each yielded result has no resistor part and carries the
                                    // group's converter results and catalog entry.
                                    yield return result.Histroy.Match(() => (ICalculationResult)CreateResultSsv<V, VA, A, AA, M, MA>(candidate, source, scriptResult.Times, motorSide, speed, inertia, trq, power, Option<RegenerativeResultsInv<V, VA, A, AA>>.None, option, result.Converter.AsOption(), result.Info.AsOption()), h => new CalculationResultForCalcHistory(new Lazy<CalcHistory>(() => h)));
                                }
                                yield break;
                            }
                            else
                            {
                                var okResults = converters.Where(result => result.Converter.EntireResult == Result.Ok);
                                foreach (var result in okResults)
                                {
                                    yield return result.Histroy.Match(() => (ICalculationResult)CreateResultSsv<V, VA, A, AA, M, MA>(candidate, source, scriptResult.Times, motorSide, speed, inertia, trq, power, Option<RegenerativeResultsInv<V, VA, A, AA>>.None, option, result.Converter.AsOption(), result.Info.AsOption()), h => new CalculationResultForCalcHistory(new Lazy<CalcHistory>(() => h)));
                                }
                                if (okResults.Any())
                                {
                                    yield break;
                                }
                            }
                        }
                    }
                    else
					{
						// The regenerative load is computed from amplifier output energies,
						// derived from the servo-form reverse efficiency and the driving energies.
						regenerative = new RegenerativeResultsInv<V,VA,A,AA>( sensorless, scriptResult.Times, scriptResult.TotalTime, ElectromagnetismCalc.AmpOutputEnergies<V, VA, A, AA>(sensorless.MotorReverseEfficiency, power.DrivingEnergies), thresholdSettings.RegenerativeLoadRate, op, regenerativeHistory).AsOption();
						// The sensorless path accepts an option on its total load rate alone; no
						// regenerative torque check is made.
						if (ResultHelper.JudgeResult(regenerative.Return(r => r.TotalLoadRateResult, Result.None)) == Result.Ok)
						{
							break;
						}
					}

				}

				// Only the regenerative history is merged into the main one. Converter steps go
				// into each group's cloned history instead.
				calcHistory.Do(history=>history.Concat(regenerativeHistory));


			}
			yield return calcHistory.Match(()=>(ICalculationResult)CreateResultSsv<V, VA, A, AA, M, MA>(candidate, source, scriptResult.Times, motorSide, speed, inertia, trq, power, regenerative, option, Option<MultifunctionConverterResults<V, VA, A,AA, M, MA>>.None, Option<MultifunctionConverterInfo>.None), h => new CalculationResultForCalcHistory(new Lazy<CalcHistory>(() => h)));
		}

		/// <summary>
		/// Uses the same grouping and choice rules as the inverter converter search. Each group's
		/// cloned history receives only the converter steps, because the other results wrote to the
		/// main history directly. Here the name-and-mode filter stays a deferred query.
		/// </summary>
		private static IEnumerable<MultifunctionConverterSelectionResult<V, VA, A, AA, M, MA>> CreateConverterResultsSsv<V, VA, A, AA, M, MA>(MotorizeKeyInverter candidate, InverterData<V, VA> inverter, Option<RegenerativeOption> option, CalculationSource source, ScriptResult<V, VA, A, AA> scriptResult, MotorSideResults<V, VA, A, AA> motorSide, SpeedResults<V, VA, A, AA> speed, InertiaResults<V, VA, A, AA> inertia, TorqueResults<V, VA, A, AA> trq, PowerResults<V, VA, A, AA> power, Option<CalcHistory> calcHistory)
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
		where M : IList<CalcArray<V, VA, A, AA>>
		where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
		{
			// 算出対象の条件
			var converterList = source.FilteringMultifunctionConverter(ApplicationInfo.MultifunctionConverterCollection.Single(series => series.PowerSupplyVoltage == candidate.Volt));

			if (!string.IsNullOrEmpty(candidate.RegenerativeName)
				&& !candidate.ConverterSelectionMode.Equals(default(SelectionCondition)))
			{
				converterList = ApplicationInfo.MultifunctionConverterCollection.Single(series => series.PowerSupplyVoltage == candidate.Volt).Where(converter => converter.SelectionCondition.Equals(candidate.ConverterSelectionMode) && converter.IsSameName(candidate.RegenerativeName));
			}

			var invData = new InverterData<V, VA>(candidate);
			foreach (var converterGroup in converterList.GroupBy(converter => converter.SelectionCondition))
			{
				// 計算結果は集約する
                var copyhistory = calcHistory.Select(v => v.Clone());
				MultifunctionConverterResults<V, VA,A,AA, M, MA> multifunctionConverter = null;
				Option<CalcHistory> converterHistory = CreateCalcHistory(calcHistory.HasValue);
				MultifunctionConverterInfo converterInfo = null;
				foreach (var converter in converterGroup)
				{
					// The recorder is cleared before each converter, so it holds only the last
					// converter evaluated in the group.
					ClearCalHistory(converterHistory);
					var result = new MultifunctionConverterResults<V, VA,A, AA, M, MA>(converter, power, motorSide, scriptResult.Times, scriptResult.TotalTime, source.DriveOption.LowerVoltage, source.DriveOption.UpperVoltage, candidate.Volt, invData, source.ThresholdSettings.ConverterPowerRunningLoadRate, source.ThresholdSettings.ConverterRegenerativeLoadRate, source.ThresholdSettings.ConverterThermalLoadRate, converterHistory);
					if (result.EntireResult == Result.Ok)
					{
						converterInfo = converter;
						multifunctionConverter = result;
						break;
					}
					// A valid but failing converter is remembered as the fallback, and a later
					// valid one replaces it.
					if (result.IsValidCombination)
					{
						converterInfo = converter;
						multifunctionConverter = result;
					}
				}

				copyhistory.Do(history =>
				{
					history.Concat(converterHistory);
				});

				if (multifunctionConverter !=null )
				{
					yield return new MultifunctionConverterSelectionResult<V, VA, A, AA, M, MA>(multifunctionConverter, converterInfo, copyhistory);
				}
				multifunctionConverter = null;
				converterInfo = null;
			}
		}


		/// <summary>
		/// The judgement combines speed, inertia, torque, power, regenerative and converter
		/// results. The servo-form data is built before the key is replaced by the copy carrying
		/// the chosen option, so the warning flags come from the key as passed in.
		/// </summary>
		private static CalculationResultSsv<V, VA, A, AA, M, MA> CreateResultSsv<V, VA, A, AA, M, MA>(this MotorizeKeyInverter candidate, CalculationSource source, CalcArray<V, VA, A, AA> times, MotorSideResults<V, VA, A, AA> motorSide, SpeedResults<V, VA, A, AA> speed, InertiaResults<V, VA, A, AA> inertia, TorqueResults<V, VA, A, AA> trq, PowerResults<V, VA, A, AA> power, Option<RegenerativeResultsInv<V, VA, A, AA>> regenerative, Option<RegenerativeOption> option, Option<MultifunctionConverterResults<V, VA, A,AA, M, MA>> converter, Option<MultifunctionConverterInfo> converterInfo)
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
		where M : IList<CalcArray<V, VA, A, AA>>
		where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
		{
			var result = ResultHelper.JudgeResult(
					speed.EntireResult,
					inertia.EntireResult,
					trq.EntireResult,
					power.EntireResult,
					regenerative.Return(r => r.EntireResult, Result.None),
					converter.Return(r => r.EntireResult, Result.None));

			var plots = CreateLazyPlot(times.Select(t => t.ToDecimal()).ToProperArray(),
								motorSide.BeginningVelocities.First().ToDecimal(),
								motorSide.EndVelocities.Select(v => v.ToDecimal()).ToProperArray(),
								motorSide.OutputTorquesOrThrusts.Select(t => t.ToDecimal()).ToProperArray(),
								power.OutputPowersOfSegment.Select(p => p.ToDecimal()).ToProperArray());

			var sensorless = new ServoData<V, VA>(candidate);
			candidate = candidate.AddRegenerativeInvOption(option, converterInfo);

			var calculationResult = new CalculationResultSsv<V, VA, A, AA, M, MA>(candidate, speed, inertia, trq, power, regenerative, option, converter, converterInfo,
				result,
				CreateWarningMessagesSsv(converter.Return(r => r, null), converterInfo.Return(r => r, null), source.DriveOption.UpperVoltage, source.ThresholdSettings.InertiaRatio.IsDisableJudgmentChecked,sensorless.UseReducer,sensorless.IsServoCalc),
				CreateInfoMessagesSsv(candidate, source, result, option, regenerative.Return(r => r.EffectiveDutyCycle.ToDecimal(), converter.Return(r => r.EffectiveDutyCycle, decimal.Zero)), converter.Return(r => r.InfoMessage, Enumerable.Empty<string>())),
				plots, source.MechanismType, candidate.CreateCalcHistory(source),
							   CreateMultiAxisCalculationSource(power.OutputPowersOfSegment, motorSide, times));

			return calculationResult;
		}
		
        /// <summary>
        /// Picks which rated value stands for capacity, according to the chosen unit. Unknown units
        /// throw, and "CapacityN" requires a linear motor.
        /// </summary>
        public static decimal GetMotorCapacity(this MotorizeAxisKeyAbs motorizeKey)
		{
			switch (motorizeKey.MotorCapacityUnit)
			{
				case "CapacitykW":
					return motorizeKey.MotorInfo.Output;
				case "CapacityA":
					return motorizeKey.MotorInfo.RatedCurrent;
				case "CapacityNm":
					return motorizeKey.MotorInfo.RatedTorque;
				case "CapacityN":
					// The cast throws InvalidCastException when the motor info is not a linear
					// motor.
					return ((LinearMotorInfo)motorizeKey.MotorInfo).RatedThrust;
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Drive capacity accepts only the kW and current units. Any other unit string, including
		/// the torque and thrust units allowed for motors, throws NotSupportedException.
		/// </summary>
		public static decimal GetDriveCapacity(this MotorizeAxisKeyAbs motorizeKey)
		{
			switch (motorizeKey.DriveCapacityUnit)
			{
				case "CapacitykW":
					return motorizeKey.DriveInfo.Output;
				case "CapacityA":
					return motorizeKey.DriveInfo.RatedCurrent;
				default:
					throw new NotSupportedException();
			}
		}
		#endregion

		//------------------------------------------------------------
		#region 決まったモデルシンボルに対する計算:由緒正しき挿入件の計算部分が残ってたので共通化
		private static MotorSideResults<V,VA,A,AA> CreateMotorSideResults<V,VA,A,AA,M,MA>(IDriveData<V,VA> drive, ScriptResult<V,VA,A,AA> scriptResult, Option<TransmissionSideResults<V, VA, A, AA, M, MA>> transmissionSideResults, Option<CalcHistory> calcHistory)
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
		where M : IList<CalcArray<V, VA, A, AA>>
		where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
		{
			return transmissionSideResults.Match(()=> new MotorSideResults<V, VA, A, AA>(drive, scriptResult.BeginningRotationVelocities, scriptResult.EndRotationVelocities, scriptResult.AverageRotationVelocities, scriptResult.Accelerations, scriptResult.TotalInertias, scriptResult.Torques, scriptResult.MotorSideOtherInertia, scriptResult.MotorSideCounterTorque, calcHistory),
			t => new MotorSideResults<V,VA,A,AA>(drive, t.BeginningVelocities[0],t.EndVelocities[0],t.AverageVelocities[0],t.Accelerations[0],t.LoadInertias[0], t.TorquesWithEfficiency[0],scriptResult.MotorSideOtherInertia,scriptResult.MotorSideCounterTorque,calcHistory));
		}
		
		/// <summary>
		/// Gives a sub-calculation its own recorder only when a main history exists, so runs
		/// without history record nothing.
		/// </summary>
		private static Option<CalcHistory> CreateCalcHistory(bool hasCalcHistory)
		{
			if (hasCalcHistory)
			{
				return new CalcHistory(false).AsOption();
			}
			else
			{
				return Option<CalcHistory>.None;
			}
		}
		/// <summary>
		/// Does nothing on None, so callers can clear without checking for a history first.
		/// </summary>
		private static void ClearCalHistory(Option<CalcHistory> history)
		{
			history.Do(his => his.Clear());
		}
		/// <summary>
		/// Appends the symbols and then the calculation steps of second onto first, taking them
		/// through ToArray first. None leaves first unchanged.
		/// </summary>
		private static void Concat(this CalcHistory first, Option<CalcHistory> second)
		{
			second.Do(his =>
			{
				first.AddSymbols(his.Symbols.ToArray());
				first.AddCalcs(his.Calc.ToArray());
			});
		}

		/// <summary>
		/// Yields a brake notice for inclined mechanisms without a brake, and a reducer notice
		/// chosen by whether a partner gear box was selected. At most one of the two reducer keys
		/// appears.
		/// </summary>
		private static IEnumerable<string> CreateInfoMessagesCommon(MotorizeAxisKeyAbs candidate, CalculationSource source)
		{
			if (source.IsInclining && !candidate.UseBrake)
			{
				yield return "MSG_BrakeOptionNotUsed";
			}
			if (candidate.HasReducerKey && !candidate.IsSelectedPartnerGearBox)
			{
				yield return "MSG_ConditionalLimitWithGear";
			}
			if (candidate.HasReducerKey && candidate.IsSelectedPartnerGearBox)
			{
				yield return "MSG_PartnerCompanyReducer";
			}
		}

		#region サーボ軸

		/// <summary>
		/// Yields servo information keys in a fixed order: common notices, then cable and
		/// multi-axis notices, at most one side-by-side message, combination and power supply
		/// notices, converter capacity errors, a series notice, amplifier-specific messages and a
		/// final series notice.
		/// </summary>
		private static IEnumerable<string> CreateInfoMessagesSv(MotorizeKeyServo candidate, CalculationSource source, Result result, decimal torqueOrThrustEffectiveLoadRate, string converterErr)
		{
            // Both casts throw when the key does not carry these motor and amplifier info types.
            var motorInfo = (MotorInfoAbs)candidate.MotorInfo;
            var ampInfo = (AmpInfo)candidate.DriveInfo;
			foreach (string infoMessage in CreateInfoMessagesCommon(candidate, source))
			{
				yield return infoMessage;
			}
			if (motorInfo.HasSpecRestrictionByCable)
			{
				yield return "MSG_PowerCableLengthLimit";
			}
			// The multi-axis capacity notice is given only when the combined result is Ng.
			if (candidate.IsAvailableMaxMotorInMultiAxisAmp() && result == Result.Ng)
			{
				yield return "MSG_OverMotorCapacityForMultiAxisAmp";
			}
			// Side-by-side conditions are ordered by their load-rate upper limit, so the tightest
			// one that fits is reported. A motor output of zero in a condition matches any motor.
			foreach (var condition in ampInfo.SideBySideMountingConditions.OrderBy(condition => condition.EffectiveLoadRateUpperValue))
			{
				// The result test sits inside the loop, so an Ng or None result yields no
				// side-by-side message. Example: limits 60 and 80 with a load rate of 70 report
				// the 80 condition.
				if (result == Result.Ok || result == Result.Warning)
				{
					if ((condition.MotorOutput == 0 || motorInfo.Output == condition.MotorOutput) &&
						torqueOrThrustEffectiveLoadRate <= condition.EffectiveLoadRateUpperValue)
					{
						yield return condition.SideBySideMountingProprietyMessage;
						break;	// 条件を順番に比較して最初に当てはまるものが出ればそれでおしまい。
					}
				}
			}
			if (motorInfo.HasMultiCombiAmp && ampInfo.HasMultiCombiMotor)
			{
				yield return "MSG_AmpCombinationFreedom";
			}
			// The power supply notice needs a 200 V drive series, an amplifier name without the
			// literal checked, and no connection to a boost-type simple converter.
			if (candidate.DriveSeries.PowerSupplyVoltage == 200 && !ampInfo.Name.Contains("MR-JN") && !candidate.IsConnectedToBoostTypeSimpleconveter)
			{
				yield return "MSG_PowerSupplyInformation";
			}
			// The converter error is compared with the captions of two capacity items. An error
			// with any other caption yields no key.
			if (!string.IsNullOrEmpty(converterErr))
			{
				if (converterErr == CalcItemProperties.MaxDriveUnitCapacity.Caption)
				{
					yield return "MSG_ExceedDriveUnitCapacity";
				}
				if (converterErr == CalcItemProperties.DriveTotalCapacity.Caption)
				{
					yield return "MSG_ExceedCapacity";
				}
			}
			// At most one of the three swing-rotation notices appears, chosen by the motor series
			// name.
			if (candidate.MotorSeriesName == "HK-KT" || candidate.MotorSeriesName == "HK-MT" || candidate.MotorSeriesName == "HK-ST" || candidate.MotorSeriesName == "HK-RT" || candidate.MotorSeriesName == "HK-JT")
			{
				yield return "MSG_SwingRotationOfHKSeries";
			}
			else if (candidate.MotorSeriesName == "TM-RFM" || candidate.MotorSeriesName == "TM-RG2M" || candidate.MotorSeriesName == "TM-RU2M")
			{
				yield return "MSG_SwingRotationOfDDSeries";
			}
			else if (candidate.MotorSeriesName == "HK-KN" || candidate.MotorSeriesName == "HK-FN" || candidate.MotorSeriesName == "HK-SN")
			{
				yield return "MSG_SwingRotationOfHKSeriesForMR-JET";
			}
			// Special messages come from the amplifier's optional list and are kept when their
			// model symbol equals any model symbol of the key's valid amplifier type. None gives
			// an empty sequence.
			var messageKey = ampInfo.SpecialSpecificationMessages.Match(() => Enumerable.Empty<string>(), message => message.Where(cationMessage=> candidate.ValidAmpType.ModelSymbols.Any(symbol => cationMessage.ModelSymbol.Equals(symbol))).Select(messageResourceKeys => messageResourceKeys.Message));
			foreach (var specialSpecificationMessage in messageKey)
			{
				// Two message keys are limited by motor type: the first to rotary or linear servo
				// motors, the second to rotary servo motors. Every other key passes through
				// unchanged.
				if (specialSpecificationMessage == "MSG_MR_J5_G_LL")
				{
					if (candidate.MotorType == MotorType.RotaryServo || candidate.MotorType == MotorType.LinearServo)
					{
						yield return specialSpecificationMessage;
					}
				}
				else if (specialSpecificationMessage == "MSG_MR_J5_B_LL")
				{
					if (candidate.MotorType == MotorType.RotaryServo)
					{
						yield return specialSpecificationMessage;
					}
				}
				else
				{
					yield return specialSpecificationMessage;
				}
			}
			// LM-H4Mの場合
			if (candidate.MotorSeriesName == "LM-H4M")
			{
				yield return "MSG_LMH4MThermistorInfo";
			}
		}
		#endregion

		#region 共通
		/// <summary>
		/// Every warning list built in this class starts with this single key.
		/// </summary>
		private static IEnumerable<string> CreateWarningMessagesCommon()
		{
			yield return "MSG_FrictionAndSpecificationsWarning";
		}
		#endregion
		#region サーボ

        /// <summary>
        /// サーボで使う警告メッセージを作る
        /// </summary>
        /// <param name="isDisableJudgmentChecked"></param>
        /// <param name="useReducer"></param>
        /// <param name="isServoCalc"></param>
        /// <returns></returns>
        private static IEnumerable<string> CreateWarningMessagesSv(bool isDisableJudgmentChecked, bool useReducer, bool isServoCalc)
		{
			// The servo warning list is exactly the list shared with the sensorless path, with no
			// converter warnings.
			foreach (var message in CreateWarningMessagesSvSsv(isDisableJudgmentChecked, useReducer, isServoCalc))
			{
				yield return message;
			}
		}

		#endregion

		#region インバータ
		/// <summary>
		/// Yields the free-run stop notice first, then option, common, control, region, dust-proof
		/// and geared-motor notices, a series notice, the shared inverter notices, and last the
		/// regenerative duty cycle when an option was chosen.
		/// </summary>
		private static IEnumerable<string> CreateInfoMessagesInv(MotorizeKeyInverter candidate, CalculationSource source, Result result, Option<RegenerativeOption> option, Option<decimal> minSpeed, decimal effectiveDutyCycle, IEnumerable<string> converterInfoMessages)
		{
			foreach (string infoMessage in CreateInfoMessagesCalcFreeRunStop(candidate))
			{
				yield return infoMessage;
			}
			// Needs a specific drive series, a model symbol list containing the literal, and an
			// option whose name contains either converter series name. With no option the test is
			// false.
			if (candidate.DriveSeriesName == "FR-E700EX" && candidate.ValidInvType.ModelSymbols.Contains("-NF") && option.Return(r => r.RegenerativeOptionName.Contains(PeripheralHelper.SeriesNameFRXC) || r.RegenerativeOptionName.Contains(PeripheralHelper.SeriesNameFRHC2), false))
			{
				yield return "MSG_UnsupportRegenerativeOptionSSv";
			}
			foreach (var message in CreateInfoMessagesCommon(candidate, source))
			{
				yield return message;
			}
			if (candidate.ControlMethod == ControlMethod.VectorControl)
			{
				yield return "MSG_InternalOptionRequired";
			}
			// This notice depends on the operating system culture, not on the selected motor or
			// drive.
			if (CultureData.IsNotJapanOSCulture)
			{
				yield return "MSG_RegionalLimitedItems";
			}
			if (candidate.IsShowE700exDustProofMsg)
			{
				yield return "MSG_FRE700EX_DustproofInfo";
			}
			if (((InvMotorInfo)candidate.MotorInfo).HasReducer)
			{
				yield return "MSG_GearedMotorUseSpeed";
			}
			// Warns for a geared motor with a brake when the lowest speed is at 25 or below after
			// conversion to the rated type, where equality is decided within the calculation
			// tolerance.
			if (((InvMotorInfo)candidate.MotorInfo).HasReducer && candidate.UseBrake && minSpeed.Match(() => false, (decimal v) => CalcTolerance.ToleranceValueOrNotForCalc(candidate.ConvertMotorRatedTypeSpeed(v), 25) || candidate.ConvertMotorRatedTypeSpeed(v) < 25))
			{
				// This brake notice comes on top of the geared-motor notice above. A converted
				// minimum speed of 20, or one within tolerance of 25, triggers it, while 30 does
				// not, and no minimum speed gives false.
				yield return "MSG_GearedMotorWithBrake";
			}

			if (candidate.MotorSeriesName == "GM-LJP" && candidate.MotorCapacity == 22 && candidate.ReducerKey.DisplayRatio == "1/45")
			{
				// This notice needs the series name, a capacity of 22 and the reducer ratio text
				// 1/45 all together.
				yield return "MSG_Inv_GM-LJP_";
			}
			foreach (var message in CreateInfoMessagesInvSsv(candidate, result, converterInfoMessages))
			{
				yield return message;
			}
			// The duty cycle is the resistor result's when present, else the converter's, else
			// zero.
			if (option.HasValue)
			{
				// The leading @ and the backquote separate the message key from the value
				// inserted, which is rounded to one decimal place.
				yield return "@MSG_RegenerativeLoadTimeRate`" + Math.Round(effectiveDutyCycle, 1).ToInvariantString("F1");
			}
		}

		/// <summary>
		/// Follows the inverter order but leaves out the control-method, geared-motor and
		/// series-specific notices.
		/// </summary>
		private static IEnumerable<string> CreateInfoMessagesSsv(MotorizeKeyInverter candidate, CalculationSource source, Result result, Option<RegenerativeOption> option, decimal effectiveDutyCycle, IEnumerable<string> converterInfoMessages)
		{
			foreach (string infoMessage in CreateInfoMessagesCalcFreeRunStop(candidate))
			{
				yield return infoMessage;
			}

			if (candidate.DriveSeriesName == "FR-E700EX" && candidate.ValidInvType.ModelSymbols.Contains("-NF") && option.Return(r => r.RegenerativeOptionName.Contains(PeripheralHelper.SeriesNameFRXC) || r.RegenerativeOptionName.Contains(PeripheralHelper.SeriesNameFRHC2), false))
			{
				yield return "MSG_UnsupportRegenerativeOptionSSv";
			}
			foreach (var message in CreateInfoMessagesCommon(candidate, source))
			{
				yield return message;
			}
			if (CultureData.IsNotJapanOSCulture)
			{
				yield return "MSG_RegionalLimitedItems";
			}
			if (candidate.IsShowE700exDustProofMsg)
			{
				yield return "MSG_FRE700EX_DustproofInfo";
			}
			foreach (var message in CreateInfoMessagesInvSsv(candidate, result, converterInfoMessages))
			{
				yield return message;
			}
			// The duty cycle message is added only when an option was reached in the search.
			if (option.HasValue)
			{
                yield return "@MSG_RegenerativeLoadTimeRate`" + Math.Round(effectiveDutyCycle, 1).ToInvariantString("F1");
			}
		}

		/// <summary>
		/// Both inverter information lists start with this check.
		/// </summary>
		private static IEnumerable<string> CreateInfoMessagesCalcFreeRunStop(MotorizeKeyInverter candidate)
		{
			// First() requires at least one bending point; a first point that is not at zero
			// triggers the free-run stop notice.
			if (candidate.TrqBendingPoints.First().X != 0)
			{
				yield return "MSG_CalcFreeRunStopInv";
			}
		}

        /// <summary>
        /// インバータ計算のときの警告メッセージの生成
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <typeparam name="VA"></typeparam>
        /// <typeparam name="A"></typeparam>
        /// <typeparam name="AA"></typeparam>
        /// <typeparam name="M"></typeparam>
        /// <typeparam name="MA"></typeparam>
        /// <param name="converter"></param>
        /// <param name="converterInfo"></param>
        /// <param name="voltage"></param>
        /// <param name="maxVoltage"></param>
        /// <returns></returns>
        private static IEnumerable<string> CreateWarningMessagesInv<V, VA, A, AA, M, MA>(MultifunctionConverterResults<V, VA, A,AA, M, MA> converter, MultifunctionConverterInfo converterInfo, decimal voltage, decimal maxVoltage)
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
		where M : IList<CalcArray<V, VA, A, AA>>
		where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
		{
			foreach (string message in CreateWarningMessagesCommon())
			{
				yield return message;
			}

			foreach (var infoMessage in converter?.CreateWarningMessage(converterInfo, maxVoltage) ?? Enumerable.Empty<string>())
			{
				// Converter warnings are built with the upper supply voltage from the drive
				// options, and a null converter adds no keys.
				yield return infoMessage;
			}
		}
		
		/// <summary>
		/// Yields the warning list shared with servo calculations, followed by converter warnings.
		/// A null converter adds none.
		/// </summary>
		private static IEnumerable<string> CreateWarningMessagesSsv<V,VA,A,AA,M,MA>(MultifunctionConverterResults<V,VA,A,AA,M,MA> converter, MultifunctionConverterInfo converterInfo, decimal maxVoltage, bool isDisableJudgmentChecked, bool useReducer, bool isServoCalc)
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V,VA>>
		where AA : IArrayAdapter<V,VA,A>, new()
		where M : IList<CalcArray<V,VA,A,AA>>
		where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
		{
			foreach (var infoMessage in CreateWarningMessagesSvSsv(isDisableJudgmentChecked, useReducer, isServoCalc))
			{
				yield return infoMessage;
			}

			foreach (var infoMessage in converter?.CreateWarningMessage(converterInfo, maxVoltage) ?? Enumerable.Empty<string>())
			{
				yield return infoMessage;
			}
		}
		/// <summary>
		/// Yields the common warning and the overload key. The inertia key is added only for servo
		/// calculations, and the inertia-judgement key only when judgement is disabled and no
		/// reducer is used.
		/// </summary>
		private static IEnumerable<string> CreateWarningMessagesSvSsv(bool isDisableJudgmentChecked, bool useReducer, bool isServoCalc)
		{
			foreach (string message in CreateWarningMessagesCommon())
			{
				yield return message;
			}
			yield return "MSG_OverloadProtection";

			if (isServoCalc)
			{
				yield return "MSG_PermissibleLoadToMotorInertia";
			}

			if (isDisableJudgmentChecked && !useReducer)
			{
				yield return "MSG_DisableJudgmentOfInertiaRatio";
			}

		}
		/// <summary>
		/// Converter messages come first. A side-by-side key follows for Ok or Warning results,
		/// chosen by drive series and rating. Power supply, frequency and temperature notices come
		/// last.
		/// </summary>
		private static IEnumerable<string> CreateInfoMessagesInvSsv(MotorizeKeyInverter candidate, Result result, IEnumerable<string> converterInfoMessages)
		{
			foreach (var message in converterInfoMessages)
			{
				yield return message;
			}

			if ((result == Result.Ok || result == Result.Warning) && candidate.CanSideBySideMoutingByINV)
			{
				// One drive series with the SLD rating gets a separate side-by-side key; every
				// other case gets the general one.
				if (candidate.DriveSeriesName == "FR-D800" && candidate.MultipleRating == MultipleRating.SLD)
				{
					yield return "MSG_CanSideBySideMountingINV_Under30";
				}
				else
				{
					yield return "MSG_CanSideBySideMountingINV";
				}
			}
			if ((candidate.DriveSeriesName == "FR-E800" || candidate.DriveSeriesName == "FR-D800") && candidate.Volt == 200)
			{
				yield return "MSG_PowerSupplyInformation";
			}
			if (candidate.IsMultipleRatedFreq)
			{
				yield return "MSG_60HzRatedCalculation";
			}
			if (candidate.IsShowA800gfAmbientTempMsg)
			{
				// The temperature range key depends on whether the drive uses the SLD multiple
				// rating.
				yield return candidate.MultipleRating == MultipleRating.SLD ? "MSG_Inv_TempA800_0_40" : "MSG_Inv_TempA800_0_50";
			}
		}

		#endregion
		#endregion
	}
}
