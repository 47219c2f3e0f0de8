/*
 * Derives regenerative energy and power results for a drive and judges them against a regenerative
 * option. The abstract base builds a chain in its constructor: amp output energies, then
 * regenerative energies, then the part the amp capacitor can absorb, then the remainder the
 * resistor must consume. From that remainder it derives per-segment and average power, and for
 * inverter or sensorless servo drives the consuming time, logging each step to the optional
 * calculation history. The servo subclass tries candidate options against peak power, excessive
 * regeneration and load rate, and keeps one. The inverter subclass judges one given option against
 * continuous and short-time permissible power and also computes %ED.
 */
using Calculation;
using Calculation.History;
using ModelService.Component;
using ModelService.Component.MModel;
using ModelService.Component.Result;
using ModelService.Component.Unit;
using SyneRia.Core;
using System.Collections.Generic;
using System.Linq;
using static Calculation.ElectromagnetismCalc;
using static ModelService.Component.Unit.UnitUtility;
using static ModelService.Component.Unit.UnitUtility.UnitType;

namespace ModelService.Calculation.Results
{
    /// <summary>
    /// 回生計算結果のヘルパークラスです。
    /// </summary>
    /// <typeparam name="V">値の型を指定します。</typeparam>
    /// <typeparam name="VA">値のアダプタの型を指定します。</typeparam>
    /// <typeparam name="A">配列の型を指定します。</typeparam>
    /// <typeparam name="AA">配列のアダプタの型を指定します。</typeparam>
    abstract class RegenerativeResultsAbs<V, VA, A, AA> : IResults where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
    {
        /// <summary>
        /// Each get-only property is assigned from the ones before it, so the statement order here
        /// is the dependency order. Reordering a step would read a property that is still
        /// unassigned.
        /// </summary>
        protected RegenerativeResultsAbs(
            IDriveData<V, VA> drive,
            CalcArray<V, VA, A, AA> times,
            CalcValue<V, VA> totalTime,
            CalcArray<V, VA, A, AA> ampOutputEnergies,
            Option<CalcHistory> calcHistory)
        {
            // Assigned first because the next line reads it back through the property rather than
            // the parameter.
            AmpOutputEnergies = ampOutputEnergies;
            this.Energies = RegenerativeEnergies(AmpOutputEnergies, false);
            this.AmpCapacitorChargeableEnergies = ElectromagnetismCalc.AmpCapacitorChargeableEnergies(drive.AmpCapacitorCharging, AmpOutputEnergies, false);
            // Uses both earlier arrays, so it must follow them. Every power value below is
            // computed from this resistor share only, not from the full regenerative energy.
            this.ResistorConsumingEnergies = ElectromagnetismCalc.RegenerativeResistorConsumingEnergies(Energies, AmpCapacitorChargeableEnergies, false);

            // One power per segment, paired with the segment durations in times; Power below
            // spreads the same energies over the whole cycle time.
            this.PowersOfSegment = ShortTimeRegenerativePowers(times, this.ResistorConsumingEnergies);
            this.Power = RegenerativePower(totalTime, this.ResistorConsumingEnergies);
            // For other drive types RegenerativeEnergyConsumingTime keeps its default value. The
            // history block below tests the same condition so it never logs that value.
            if (drive.IsInverterCalc || drive.IsSensorlessServoCalc)
            {
                this.RegenerativeEnergyConsumingTime = ElectromagnetismCalc.RegenerativeEnergyConsumingTime(this.ResistorConsumingEnergies, times);
            }
            // Entries are added in derivation order, with the capacitor charging input as a symbol
            // ahead of the calculated arrays.
            calcHistory.Do((history) =>
            {
                history.AddSymbols(drive.AmpCapacitorCharging);
                history.AddCalcs(AmpOutputEnergies);
                history.AddCalcs(Energies);
                history.AddCalcs(AmpCapacitorChargeableEnergies);
                history.AddCalcs(ResistorConsumingEnergies);
                if (drive.IsInverterCalc || drive.IsSensorlessServoCalc)
                {
                    history.AddCalcs(RegenerativeEnergyConsumingTime);
                }
                history.AddCalcs(PowersOfSegment);
                history.AddCalcs(Power);
            });
        }

        internal CalcArray<V, VA, A, AA> AmpOutputEnergies { get; }
        internal CalcArray<V, VA, A, AA> Energies { get; }
        internal CalcArray<V, VA, A, AA> AmpCapacitorChargeableEnergies { get; }
        internal CalcArray<V, VA, A, AA> ResistorConsumingEnergies { get; }
        internal CalcArray<V, VA, A, AA> PowersOfSegment { get; }

        internal CalcValue<V, VA> Power { get; }

        /// <summary>
        /// Assigned only for inverter or sensorless servo drives; the inverter subclass divides it
        /// by the total time to get %ED.
        /// </summary>
        internal CalcValue<V, VA> RegenerativeEnergyConsumingTime { get; }

        /// <summary>
        /// Rebuilt on every read from the current Power, tagged with the power unit type.
        /// </summary>
        internal NumericInfo PowerNumericInfo => CalcValueHelper.CreateNumericInfo(Power, UnitType.Power);

        /// <summary>
        /// 回生負荷率計算を行います。
        /// </summary>
        /// <param name="averagePower">平均回生電力を指定します。</param>
        /// <param name="allowableContinuousPower">許容回生電力を指定します。</param>
        /// <param name="thresholdSetting">
        /// 下限値やマージンを指定します。
        /// </param>
        /// <param name="restrictionSetting">制限設定のオプションを指定します。</param>
        /// <returns>計算結果を返します。</returns>
        protected static CalcValueWithResult<V, VA> GetLoadRate(
            CalcValue<V, VA> averagePower,
            CalcValue<V, VA> allowableContinuousPower,
            ThresholdSetting thresholdSetting,
            Option<RestrictionSetting> restrictionSetting)
        {
            // The rate is derived from the two powers, but the judgement on the next line also
            // works on the raw powers and not on this rate. The rate is carried along as the
            // displayed value.
            var loadRate = ElectromagnetismCalc.RegenerativeLoadRate(allowableContinuousPower, averagePower);
            var result = thresholdSetting.Judge(averagePower.ToDecimal(), allowableContinuousPower.ToDecimal(), restrictionSetting);

            // Attaches the judgement from the threshold setting to the rate value, so callers get
            // the number and its Ok or Ng result together.
            return CalcValueWithResultHelper.AddResult(loadRate, result, 100);
        }

        /// <summary>
        /// Each subclass supplies its overall Ok or Ng judgement here.
        /// </summary>
        public abstract ModelService.Component.Result.Result EntireResult { get; }
    }

    /// <summary>
    /// サーボドライブに対する回生計算結果のヘルパークラスです。
    /// </summary>
    /// <typeparam name="V">値の型を指定します。</typeparam>
    /// <typeparam name="VA">値のアダプタの型を指定します。</typeparam>
    /// <typeparam name="A">配列の型を指定します。</typeparam>
    /// <typeparam name="AA">配列のアダプタの型を指定します。</typeparam>
    class RegenerativeResultsSv<V, VA, A, AA> : RegenerativeResultsAbs<V, VA, A, AA> where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
    {
        /// <summary>
        /// The base constructor runs first, so PowersOfSegment and Power already hold the derived
        /// values when the option selection below reads them.
        /// </summary>
        internal RegenerativeResultsSv(MotorizeKeyServo candidate, ServoData<V, VA> servo, CalcArray<V, VA, A, AA> energies, CalcArray<V, VA, A, AA> times, CalcValue<V, VA> totalTime, CalcValue<V, VA> maxRegenerative, ThresholdSetting threshold, Option<CalcHistory> calcHistory, Option<ReduceRatingValues> reduceRating)
            : base(servo, times, totalTime, energies, calcHistory)
        {
            var restrictionSetting = threshold.CreateRestrictionSetting(RestrictionSettingHelper.GetRegenerativeLoadJudgeVal(reduceRating, candidate));
            // With no restriction setting the flag defaults to true; it is later passed on to the
            // reduce-rating message.
            IsValidNgThreshold = restrictionSetting.Match(() => true, (v) => v.IsValidNgThreshold);

            MaxPower = maxRegenerative;

            // Power is the average regenerative power from the base class, and MaxPower is the
            // peak, given directly or derived by the other constructor.
            this.SelectedOption = SelectRegenerativeOption(candidate, times, this.PowersOfSegment, this.Power, MaxPower, threshold, restrictionSetting);
            calcHistory.Do((history) =>
            {
                // Logs the reverse efficiency and the chosen option's continuous power as input
                // symbols, then the combined load-rate judgement.
                history.AddSymbols(servo.MotorReverseEfficiency, this.SelectedOption.AllowableContinuousPower);
                history.AddCalcs(SelectedOption.LoadRateWithResult);
            });
        }

        /// <summary>
        /// Takes the motor-side results instead of the peak regenerative power and derives the
        /// peak from them: the largest instantaneous regenerative power at the start or the end of
        /// a regenerating segment.
        /// </summary>
        internal RegenerativeResultsSv(MotorizeKeyServo candidate, ServoData<V, VA> servo, CalcArray<V, VA, A, AA> times, CalcValue<V, VA> totalTime, MotorSideResults<V, VA, A, AA> motorSide, CalcArray<V, VA, A, AA> energies, ThresholdSetting threshold, Option<CalcHistory> calcHistory, Option<ReduceRatingValues> reduceRating)
            : this(candidate, servo, energies, times, totalTime, GetMaxRegenerativePower(servo, motorSide, energies), threshold, calcHistory, reduceRating)
        {
            // Runs after the chained constructor has finished, so the derived peak is appended
            // after all of that constructor's history entries.
            calcHistory.Do((history) => history.AddCalcs(this.MaxPower));
        }

        /// <summary>
        /// Computes one instantaneous power per segment at its start and one at its end, takes the
        /// maximum of each array, then the larger of the two. For example, start maximum 120 and
        /// end maximum 150 gives 150.
        /// </summary>
        private static CalcValue<V, VA> GetMaxRegenerativePower(ServoData<V, VA> servo, MotorSideResults<V, VA, A, AA> motorSide, CalcArray<V, VA, A, AA> energies)
        {
            var beginningPowers = ElectromagnetismCalc.BeginningInstantaneousRegenerativePowers(servo.MotorReverseEfficiency, motorSide.BeginningVelocities, motorSide.OutputTorquesOrThrusts, energies);
            var endPowers = ElectromagnetismCalc.EndInstantaneousRegenerativePowers(servo.MotorReverseEfficiency, motorSide.EndVelocities, motorSide.OutputTorquesOrThrusts, energies);
            return CalcValue<V, VA>.Max(beginningPowers.Max(), endPowers.Max()).ToCalcValue(CalcItemProperties.MaxRegenerativePower);
        }

        /// <summary>
        /// The selected option's combined result, which already folds in peak,
        /// excessive-regeneration and load-rate checks.
        /// </summary>
        public override ModelService.Component.Result.Result EntireResult => this.SelectedOption.Result;

        /// <summary>
        /// 回生ピーク電力を取得します。
        /// </summary>
        internal CalcValue<V, VA> MaxPower { get; }

        /// <summary>
        /// 選択されたオプション情報を取得します。
        /// </summary>
        internal CalculatedOptionInfo SelectedOption { get; }

        /// <summary>
        /// True when no restriction setting applies; it only changes the reduce-rating message
        /// shown with the load-rate bar.
        /// </summary>
        internal bool IsValidNgThreshold { get; }

        /// <summary>
        /// グラフ表示用データ·バー情報を生成します。
        /// </summary>
        /// <param name="reduceRating">軸設定のRating適用を指定します。</param>
        /// <returns>グラフ表示用データ·バー情報が返却されます。</returns>
        internal DataBarInfo CreateLoadRateDataBarInfo(Option<ReduceRatingValues> reduceRating)
        {
            // Only the Unnecessary result has an empty ErrorReason, so the group key is used just
            // for that case. Results built by CalcOption always carry a reason, even when Ok, and
            // that reason becomes the bar key.
            if (string.IsNullOrEmpty(this.SelectedOption.ErrorReason))
            {
                return this.SelectedOption.LoadRateWithResult.CreateDataBarInfo("GroupRegenerativeLoadRate", ReduceRatingHelper.GetRegenerativeLoadReduceRatingMessage(reduceRating, IsValidNgThreshold));
            }
            else
            {
                return this.SelectedOption.LoadRateWithResult.CreateDataBarInfo(this.SelectedOption.ErrorReason, ReduceRatingHelper.GetRegenerativeLoadReduceRatingMessage(reduceRating, IsValidNgThreshold));
            }
        }

        /// <summary>
        /// 各オプションの両立判定を行い、採用するオプションを決めます。
        /// オプションの両立判定:
        /// - 最大回生電力判定
        /// - 過回生判定
        /// - 負荷率判定
        ///
        /// 判定順:
        /// 「オプション不要が選択済み &amp; 平均回生電力が0」: 不要
        /// 「オプション不要が選択済み &amp; 平均回生電力が0以外」: 不要(NG)
        /// 「オプションが選択済み」: 選択オプションで判定
        /// 「オプションが未選択 &amp; 平均回生電力が0 &amp; 候補・内蔵回生ブレーキなし」: 不要
        /// 「オプションが未選択」: 候補のうち最初に判定OKとなったオプション、なければ最後の候補
        /// </summary>
        /// <param name="motorizeKey">検索対象となるモータケースを指定します。</param>
        /// <param name="times">時間配列を指定します。</param>
        /// <param name="sectionalPowers">区間回生電力配列を指定します。</param>
        /// <param name="averagePower">平均回生電力を指定します。</param>
        /// <param name="maxRegenerativePower">最大回生電力を指定します。</param>
        /// <param name="thresholdSetting">閾値の設定を指定します。</param>
        /// <param name="restrictionSetting">連続回生許容の対象サイズ判定値を指定します。</param>
        /// <returns>選択オプション情報が返却されます。</returns>
        static CalculatedOptionInfo SelectRegenerativeOption(
            MotorizeKeyServo motorizeKey,
            CalcArray<V, VA, A, AA> times,
            CalcArray<V, VA, A, AA> sectionalPowers,
            CalcValue<V, VA> averagePower,
            CalcValue<V, VA> maxRegenerativePower,
            ThresholdSetting thresholdSetting,
            Option<RestrictionSetting> restrictionSetting
            )
        {
            // The options considered are those the drive lists as supported; a chosen option is
            // matched against them by name.
            var drive = motorizeKey.DriveInfo as AmpInfo;
            var options = drive.SupportOptions;

            if (motorizeKey.HasRegenerativeOption)
            {
                // The "no option" choice is recognised by name, because Unnecessary is a new
                // instance on every read.
                if (motorizeKey.RegenerativeName == CalculatedOptionInfo.Unnecessary.Name)
                {
                    // Only an average of exactly zero passes. Any regenerative power with no
                    // option fitted gives the 100% Ng result.
                    if (averagePower.ToDecimal() == 0)
                    {
                        return CalculatedOptionInfo.Unnecessary;
                    }
                    else
                    {
                        return CalculatedOptionInfo.UnnecessaryFail;
                    }
                }
                else
                {
                    // The user's chosen option is judged on its own, with no fallback to other
                    // candidates even if it fails.
                    var option = options.SingleOrDefault(op => op.Name == motorizeKey.RegenerativeName);
                    return CalcOption(times, sectionalPowers, averagePower, maxRegenerativePower, thresholdSetting, restrictionSetting, option);
                }
            }
            else
            {
                // オプションが未選択 & Any Powerが0
                if (averagePower.ToDecimal() == 0 && !motorizeKey.SelectionTargetRegenerariveOptions.Any() && !drive.HasBuiltinRegenerativeBrake)
                {
                    return CalculatedOptionInfo.Unnecessary;
                }

                // The order of this list decides preference, since the first candidate judged Ok
                // wins.
                var selected = MotorizeKeyHelper.GetSelectionTargetRegenerariveOptions(motorizeKey, options);

                // Holds the latest judgement. If every candidate fails, the last one's Ng result
                // is returned; for example, with three candidates all Ng, the third is kept.
                CalculatedOptionInfo last = null;
                foreach (var option in selected)
                {
                    last = CalcOption(times, sectionalPowers, averagePower, maxRegenerativePower, thresholdSetting, restrictionSetting, option);
                    if (last.Result == Result.Ok)
                    {
                        return last;
                    }
                }
                // When the selection target list is empty, the "no option" result is used, because
                // EntireResult and CreateLoadRateDataBarInfo read SelectedOption directly.
                return last ?? (averagePower.ToDecimal() == 0 ? CalculatedOptionInfo.Unnecessary : CalculatedOptionInfo.UnnecessaryFail);
            }
        }

        /// <summary>
        /// 各オプションの両立判定を行います。
        /// また判定結果NGの場合はエラー項目を設定します。
        /// 判定対象:
        /// - 最大回生電力判定
        /// - 過回生判定
        /// - 負荷率判定
        /// </summary>
        /// <param name="times">時間配列を指定します。</param>
        /// <param name="sectionalPowers">区間回生電力配列を指定します。</param>
        /// <param name="averagePower">平均回生電力を指定します。</param>
        /// <param name="maxPower">最大回生電力を指定します。</param>
        /// <param name="thresholdSetting">閾値の設定を指定します。</param>
        /// <param name="restrictionSetting">連続回生許容の対象サイズ判定値を指定します。</param>
        /// <param name="option">判定対象となる回生オプションを指定します。</param>
        /// <returns>計算結果</returns>
        static CalculatedOptionInfo CalcOption(
            CalcArray<V, VA, A, AA> times,
            CalcArray<V, VA, A, AA> sectionalPowers,
            CalcValue<V, VA> averagePower,
            CalcValue<V, VA> maxPower,
            ThresholdSetting thresholdSetting,
            Option<RestrictionSetting> restrictionSetting,
            IRegenerativeOptionInfo option)
        {
            // Converts the option's rated continuous power into a calc value, which is both the
            // load-rate divisor and the value reported as AllowableContinuousPower.
            var allowableContinuousPower = option.AllowableContinuousPower.ToCalcValue<V, VA>(CalcItemProperties.AllowableContinuousPower);
            var lorRateWithResult = GetLoadRate(averagePower, allowableContinuousPower, thresholdSetting, restrictionSetting);

            // 【定格最大回生電力】と【ピーク回生電力】の大小を比較
            var peakResult = ResultHelper.JudgeResult(maxPower.ToDecimal(), option.MaxPower);

            // 過回生の判定には回生オプションのみ必要なため、回生ブレーキオプションの場合は比較実績のみ判定
            var excessiveResult = Result.Ok;
            // Only this option type carries an overload time constant. For any other option type
            // excessiveResult stays Ok and only the peak and load rate decide.
            if (option is ModelService.Component.MModel.RegenerativeOptionInfo regenerative)
            {
                // 時定数を考慮した各区間の回生電力の最大値が
                // 【許容連続回生電力】を超えるとき、NG
                var excessivePowers = ElectromagnetismCalc.RegenerativePowersConsideredWithTimeConst((CalcValue<V, VA>)regenerative.OverloadTimeConst, times, sectionalPowers, averagePower);
                // Each segment power is weighted with the time constant, and only the largest is
                // compared with the option's continuous power.
                excessiveResult = ResultHelper.JudgeResult(excessivePowers.Max().ToDecimal(), regenerative.AllowableContinuousPower);
            }

            // 【最大回生電力】【過回生】【平均回生電力・負荷率】のいずれか1つがNG
            var result = ResultHelper.JudgeResult(lorRateWithResult.Result, peakResult, excessiveResult);
            // Replaces the rate's own judgement with the combined one, so the load-rate bar shows
            // Ng when the peak or excessive check fails even if the rate itself passed.
            lorRateWithResult = lorRateWithResult.ChangeResult(result);

            // Priority is peak, then excessive regeneration, then load rate. For example, peak Ok
            // and excessive Ng gives "ExcessiveRegeneration"; with all three Ok the reason is
            // still "RegenerativeLoadRate".
            var errorReason = peakResult == Result.Ng ? "MaxRegenerativePower" : excessiveResult == Result.Ng ? "ExcessiveRegeneration" : "RegenerativeLoadRate";
            return new CalculatedOptionInfo(option.Name, allowableContinuousPower, lorRateWithResult, result, errorReason);
        }

        /// <summary>
        /// オプション候補データクラス
        /// </summary>
        public class CalculatedOptionInfo
        {
            /// <summary>
            /// The name given to both no-option results and compared against the user's choice.
            /// Both results are built anew on each read, so compare them by Name or Result, never
            /// by reference.
            /// </summary>
            public const string UnnecessaryResource = "OptionNo";

            public CalculatedOptionInfo(string name, CalcValue<V, VA> allowableContinuousPower, CalcValueWithResult<V, VA> loadRateWithResult, Result result, string errorReason)
            {
                this.Name = name;
                this.AllowableContinuousPower = allowableContinuousPower;
                this.LoadRateWithResult = loadRateWithResult;
                this.Result = result;
                this.ErrorReason = errorReason;
            }

            // 不要判定結果
            public static CalculatedOptionInfo Unnecessary => new CalculatedOptionInfo(UnnecessaryResource, new CalcValue<V, VA>(0, CalcItemProperties.AllowableContinuousPower), new CalcValueWithResult<V, VA>(new CalcValue<V, VA>(0, CalcItemProperties.RegenerativeLoadRate), Result.Ok, 0), Result.Ok, string.Empty);

            // 回生エネルギーは算出できたが、回生ブレーキ抵抗の装着されておらず回生エネルギーが存在する場合
            // なので負荷率100%のNG結果になる
            public static CalculatedOptionInfo UnnecessaryFail => new CalculatedOptionInfo(
                    UnnecessaryResource,
                    new CalcValue<V, VA>(0, CalcItemProperties.AllowableContinuousPower),
                    new CalcValueWithResult<V, VA>(new CalcValue<V, VA>(100, CalcItemProperties.RegenerativeLoadRate), Result.Ng, 0),
                    Result.Ng,
                    "RegenerativeLoadRate");

            public string Name { get; }

            /// <summary>
            /// Zero for both no-option results; otherwise the option's rated continuous power.
            /// </summary>
            public CalcValue<V, VA> AllowableContinuousPower { get; }

            /// <summary>
            /// Its result is the combined judgement of the option, not just the load-rate check.
            /// </summary>
            public CalcValueWithResult<V, VA> LoadRateWithResult { get; }

            public Result Result { get; }

            /// <summary>
            /// Empty only for Unnecessary; it selects the data-bar key in
            /// CreateLoadRateDataBarInfo.
            /// </summary>
            public string ErrorReason { get; }
        }
    }

    /// <summary>
    /// Regenerative results for an inverter or sensorless servo drive, where the regenerative
    /// option is given rather than chosen.
    /// </summary>
    class RegenerativeResultsInv<V, VA, A, AA> : RegenerativeResultsAbs<V, VA, A, AA> where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
    {
        /// <summary>
        /// Judges one regenerative option of an inverter or sensorless servo drive: the average
        /// regenerative power against the option's continuous permissible power, and the power of
        /// each regenerating segment against the option's short-time permissible power for the
        /// segment's length. %ED is the share of the cycle in which the resistor consumes energy.
        /// </summary>
        internal RegenerativeResultsInv(IDriveData<V, VA> drive, CalcArray<V, VA, A, AA> times, CalcValue<V, VA> totalTime, CalcArray<V, VA, A, AA> ampOutputEnergies, ThresholdSetting threshold, RegenerativeOption option, Option<CalcHistory> calcHistory)
            : base(drive, times, totalTime, ampOutputEnergies, calcHistory)
        {
            var allowableContinuousPower = option.ContinuousPower.ToCalcValue<V, VA>(CalcItemProperties.AllowableContinuousPower);
            // No restriction setting is applied here, unlike the servo path, so only the threshold
            // setting decides the load-rate judgement.
            this.LoadRateWithResult = GetLoadRate(this.Power, allowableContinuousPower, threshold, Option<RestrictionSetting>.None);

            // Looks up the option's short-time permissible power for each segment's duration.
            // Segments with no regenerative power get 0, so they later yield a 0% rate. For
            // example, powers [0, 80] over [1.0, 0.5] give [0, short-time power at 0.5].
            var shortTimePowers = Enumerable.Range(0, times.Count)
                .Select(i => this.PowersOfSegment[i].ToDecimal() == 0 ? 0 : option.GetShortTimePower(times[i].ToDecimal()))
                .ToCalcArray<V, VA, A, AA>(CalcItemProperties.PermissibleRegenerativePower);
            // The worst segment's ratio of actual to short-time permissible power, judged against
            // 100%.
            var shortPermRate = GetShortPermRate(this.PowersOfSegment, shortTimePowers, threshold);

            // For example, a consuming time of 0.6 over a total time of 2 gives a %ED of 30.
            this.EffectiveDutyCycle = (this.RegenerativeEnergyConsumingTime / totalTime * 100).ToCalcValue(CalcItemProperties.RegenerativeLoadTimeRate);
            // The overall result is Ng when either the continuous load rate or the short-time rate
            // is Ng; %ED is reported but not judged.
            this.TotalLoadRateResult = ResultHelper.JudgeResult(this.LoadRateWithResult.Result, shortPermRate.Result);

            calcHistory.Do((history) =>
            {
                history.AddSymbols(allowableContinuousPower);
                history.AddCalcs(this.LoadRateWithResult);
                history.AddCalcs(shortTimePowers);
                history.AddCalcs(shortPermRate);
                history.AddCalcs(this.EffectiveDutyCycle);
            });
        }

        /// <summary>
        /// The combined continuous and short-time judgement.
        /// </summary>
        public override ModelService.Component.Result.Result EntireResult => TotalLoadRateResult;

        internal CalcValueWithResult<V, VA> LoadRateWithResult { get; }

        internal CalcValue<V, VA> EffectiveDutyCycle { get; }

        internal Result TotalLoadRateResult { get; }

        /// <summary>
        /// Each segment's power is divided by its permissible power and scaled to percent, with a
        /// zero permissible power giving 0. The maximum is then kept. For example, powers [0, 60]
        /// against [0, 80] give [0, 75], so the value is 75.
        /// </summary>
        private static CalcValueWithResult<V, VA> GetShortPermRate(CalcArray<V, VA, A, AA> sectionalPowers, CalcArray<V, VA, A, AA> sectionalShortPowers, ThresholdSetting thresholdSetting)
        {
            var permissiblePowerRate = sectionalShortPowers.Zip(sectionalPowers, (sp, p) => sp == 0 ? 0 : p / sp * 100).Max().ToCalcValue(CalcItemProperties.RegenerativePermPowerRate);
            // Compared against 100, so a segment exceeding its short-time permissible power leads
            // to Ng, subject to the threshold setting's margins.
            var result = thresholdSetting.Judge(permissiblePowerRate.ToDecimal(), 100);
            var result2 = CalcValueWithResultHelper.AddResult(permissiblePowerRate, result, 100);

            return result2;
        }

        /// <summary>
        /// Returns no value when the permissible array is empty. Otherwise it computes the maximum
        /// of the same percent ratio as the short-time rate and judges it against 100.
        /// </summary>
        private static Option<CalcValueWithResult<V, VA>> GetContPermRate(CalcArray<V, VA, A, AA> sectionalContPowers, CalcArray<V, VA, A, AA> sectionalContShortPowers, ThresholdSetting thresholdSetting)
        {
            return (sectionalContShortPowers.Count != 0).AsOption(() =>
            {
                // 連続許容過負荷（秒）時間内許容過負荷率（％）定格電流・定格最大回生電力に対する比率のうち、最大の数値を返却
                // 連続許容過負荷（秒）時間に対する連続許容過負荷率.
                var contPermissiblePowerRate = sectionalContShortPowers.Zip(sectionalContPowers, (csp, cp) => csp == 0 ? 0 : cp / csp * 100).Max().ToCalcValue(CalcItemProperties.RegenerativeContPermPowerRate);
                var result = thresholdSetting.Judge(contPermissiblePowerRate.ToDecimal(), 100);
                var result2 = CalcValueWithResultHelper.AddResult(contPermissiblePowerRate, result, 100);
                return result2;
            });
        }
    }
}
