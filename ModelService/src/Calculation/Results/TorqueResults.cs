/*
 * Judges whether a motor candidate can supply the torque or thrust a drive needs. The constructor
 * builds four nested calculators in turn: load torque at stop, peak torque, short-time torque and
 * starting torque. It merges the last three into one peak-rate judgment, then builds the
 * effective-torque calculator and, for winder mechanisms only, an overload-protection check. Most
 * public members are thin pass-throughs to those calculators, and EntireResult merges their
 * judgments. The static helpers work segment by segment on the parallel motor-side arrays to
 * produce short-time torque rates and the speed at which a segment is most heavily loaded.
 */
using System;
using System.Collections.Generic;
using ModelService.Component;
using ModelService.Component.MModel;
using ModelService.Component.Result;
using ModelService.Component.Mechanism;
using Calculation;
using Calculation.History;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.Math;

namespace ModelService.Calculation.Results
{
    using static CalcValueWithResultHelper;

    /// <summary>
    /// トルクの計算結果。
    /// </summary>
    partial class TorqueResults<V, VA, A, AA> : IResults
        where VA : global::Calculation.IValueAdapter<V>, new()
        where A : IList<global::Calculation.CalcValue<V, VA>>
        where AA : global::Calculation.IArrayAdapter<V, VA, A>, new()
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="candidate">部品候補</param>
        /// <param name="drive">駆動計算データ</param>
        /// <param name="times">所要時間</param>
        /// <param name="totalTime">所要時間の和</param>
        /// <param name="effectiveLoadTorqueRateAtStopThreshold">負荷トルク(停止時)の実効値の判定閾値</param>
        /// <param name="peakLoadRateThreshold">ピーク負荷率の判定閾値</param>
        /// <param name="effectiveLoadRateThreshold">実効負荷率の判定閾値</param>
        /// <param name="option">回生計算オプション</param>
        /// <param name="motorSide">立ち上がりorn立ち下がり後の回転速度、出力トルクを内包します。</param>
        /// <param name="beginingTorque">加減速開始時のサーボプレス加圧開始点でのトルク</param>
        /// <param name="calcHistory">計算履歴</param>
        internal TorqueResults(MotorizeAxisKeyAbs candidate
            , IDriveData<V, VA> drive
            , SyneRia.Core.Option<RegenerativeOption> option
            , CalcArray<V, VA, A, AA> times
            , CalcValue<V, VA> totalTime
            , MotorSideResults<V, VA, A, AA> motorSide
            , ThresholdSetting effectiveLoadTorqueRateAtStopThreshold 
            , ThresholdSetting peakLoadRateThreshold
            , ThresholdSetting effectiveLoadRateThreshold
            , Option<CalcValue<HistoricalValue, HistoricalValueAdapter>> beginingTorque
            , Result speedRateResult
            , Option<CalcHistory> calcHistory
            , Option<ReduceRatingValues> reduceRating
            , MechanismType mechanismType
            )
        {
            // Rated torque is always written to the history when one is supplied. Max torque is
            // written only when MotorizeKeyHelper.IsInv returns false, which is the same condition
            // under which the stop-load calculator does its work.
            calcHistory.Do(history =>
            {
                history.AddSymbols(drive.MotorRatedTorque);
                // The max-torque symbol is skipped for candidates that MotorizeKeyHelper.IsInv
                // accepts.
                if (!MotorizeKeyHelper.IsInv(candidate)) history.AddSymbols(drive.MotorMaxTorque);
            });

            //負荷トルク(停止時)の実効値算出クラス生成
            this.EffectiveLoadTrqAtStopCalc = new EffectiveLoadTorqueAtStopCalc(
                            candidate, drive, times, motorSide, effectiveLoadTorqueRateAtStopThreshold, calcHistory
                            , reduceRating);

            // Ratio of max to rated torque as a percentage. For example, a max of 3 and a rated
            // value of 1 give 300. This becomes the upper value attached to both the peak-rate
            // result and the merged peak-or-thrust result.
            var maxValueOfPeakLoadRate = (drive.MotorMaxTorque / drive.MotorRatedTorque).ToDecimal() * 100m;

            //ピーク負荷率の算出クラス生成
            this.PeakTrqCalc = new PeakTorqueCalc(
                            candidate, drive, motorSide, peakLoadRateThreshold, maxValueOfPeakLoadRate, calcHistory);

            //一時的最大入力トルクの算出クラス生成
            this.ShortTimeTrqCalc = new ShortTimeTorqueCalc(
                            candidate, drive, option.GetOr(() => null), motorSide, peakLoadRateThreshold
                            , maxValueOfPeakLoadRate, speedRateResult, calcHistory);

            //始動部所要トルクのレート算出クラス生成
            this.BeginningMotorSideTrqCalc = new BeginningMotorSideTorqueCalc(
                candidate, beginingTorque
                , speedRateResult, peakLoadRateThreshold, calcHistory);

            // Must run after PeakTrqCalc, ShortTimeTrqCalc and BeginningMotorSideTrqCalc are
            // assigned. The three properties read here dereference those fields, so moving this
            // line earlier would throw a NullReferenceException. The merged judgment is then
            // attached to PeakTorqueRate, so the reported peak rate carries the short-time and
            // starting-torque verdicts as well as its own.
            var pwrResult = ResultHelper.JudgeResult(PeakTorqueRateWithResult.Result
                                , ShortTimeMaxTorqueOrThrustRateWithResult.GetResult()
                                , BeginningMotorSideTorqueResult);

            //ピークトルクorスラストのレート算出
            this.PeakTorqueOrThrustRateWithResult = CalcValueWithResultHelper.AddResult(
                            PeakTorqueRate, pwrResult, maxValueOfPeakLoadRate);
            //実効トルク値orスラストの定格トルク率算出クラス生成
            this.EffectiveTrqCalc = new EffectiveTorqueCalc(
                candidate, drive, motorSide, times, totalTime
                , effectiveLoadRateThreshold, calcHistory
                , reduceRating
                );

            //過負荷保護判定
            this.OverloadProtectionResult = JudgeOverloadProtection(mechanismType, candidate.MotorType, motorSide, drive.MotorRatedTorque, () =>
            {
                // The restriction is passed as a delegate, so GetLoadTrqJudgeVal runs only when a
                // winder check actually reaches JudgeOverloadProtectionPoint. It runs once per
                // point evaluated, not once per construction.
                return RestrictionSettingHelper.GetLoadTrqJudgeVal(reduceRating, candidate);
            });
        }
        /// <summary>
        /// 総合的な結果
        /// </summary>
        public Result EntireResult => ResultHelper.JudgeResult(
                      EffectiveLoadTorqueRateAtStopWithResult.GetResult()
                    , PeakTorqueOrThrustRateWithResult.Result
                    , TorqueOrThrustEffectiveLoadRateWithResult.Match(() => Result.Ok, v => v.Result)
                    , OverloadProtectionResult.Match(() => Result.Ok, result => result)
                );

        /// <summary>
        /// 負荷トルク(停止時)の実効値算出クラス
        /// </summary>
        private EffectiveLoadTorqueAtStopCalc EffectiveLoadTrqAtStopCalc { get; }
        /// <summary>
        /// 負荷トルク(停止時)の実効値
        /// </summary>
        internal Option<CalcValue<V, VA>> EffectiveLoadTorqueAtStop => this.EffectiveLoadTrqAtStopCalc.EffectiveLoadTorqueAtStop;
        /// <summary>
        /// 負荷トルク(停止時)の定格トルク率(判定結果付き)
        /// </summary>
        internal Option<CalcValueWithResult<V, VA>> EffectiveLoadTorqueRateAtStopWithResult => this.EffectiveLoadTrqAtStopCalc.EffectiveLoadTorqueRateAtStopWithResult;
        /// <summary>
        /// 負荷トルク(停止時)の定格トルク率の判定しきい値が有効
        /// </summary>
        internal bool IsValidEffectiveLoadTrqAtStopNgThreshold => this.EffectiveLoadTrqAtStopCalc.IsValidNgThreshold;

        /// <summary>
        /// ピーク負荷率の算出クラス
        /// </summary>
        private PeakTorqueCalc PeakTrqCalc { get; }
        /// <summary>
        /// 最大出力トルクorスラスト
        /// </summary>
        internal CalcValue<V, VA> PeakTorqueOrThrust => this.PeakTrqCalc.PeakTorqueOrThrust;

        /// <summary>
        /// ピークトルクor推力の定格トルク定格推力に対する比率
        /// </summary>
        internal CalcValue<V, VA> PeakTorqueRate => this.PeakTrqCalc.PeakTorqueRate;

        /// <summary>
        /// ピーク負荷率の判定結果付き
        /// </summary>
        internal CalcValueWithResult<V, VA> PeakTorqueRateWithResult => this.PeakTrqCalc.PeakTorqueRateWithResult;

        /// <summary>
        /// ピークトルク再生の負荷率に影響を与える回転数
        /// </summary>
        internal String PeakTorqueNgSpeed => this.ShortTimeTrqCalc.NgSpeed;

        /// <summary>
        /// ピークトルクorスラスト負荷率の判定結果
        /// </summary>
        internal CalcValueWithResult<V, VA> PeakTorqueOrThrustRateWithResult { get; }
        
        /// <summary>
        /// 一時的最大入力トルクの算出クラス
        /// </summary>
        private ShortTimeTorqueCalc ShortTimeTrqCalc { get; }
        /// <summary>
        /// 短時間最大定格トルク率/短時間最大定格推力率
        /// </summary>
        internal Option<CalcValueWithResult<V, VA>> ShortTimeMaxTorqueOrThrustRateWithResult => this.ShortTimeTrqCalc.ShortTimeMaxTorqueOrThrustRateWithResult;
        /// <summary>
        /// 短時間トルク再生率
        /// </summary>
        internal Option<CalcValueWithResult<V, VA>> RegenerativeTorqueWithResult => ShortTimeTrqCalc.RegenerativeTorqueWithResult;

        /// <summary>
        /// 始動部所要トルクレート算出クラス
        /// </summary>
        private BeginningMotorSideTorqueCalc BeginningMotorSideTrqCalc { get; }

        /// <summary>
        /// 始動部所要トルクレートの結果
        /// </summary>
        internal Result BeginningMotorSideTorqueResult => this.BeginningMotorSideTrqCalc.BeginningMotorSideTorqueResult;

        /// <summary>
        /// 実効トルクor実効スラストの算出クラス
        /// </summary>
        private EffectiveTorqueCalc EffectiveTrqCalc { get; }
        /// <summary>
        /// 実効トルクor実効スラスト
        /// </summary>
        internal Option<CalcValue<V, VA>> EffectiveTorqueOrThrust => this.EffectiveTrqCalc.EffectiveTorqueOrThrust;

        /// <summary>
        /// 実効トルクの定格トルク率orスラストの定格スラスト率(判定結果付き)
        /// </summary>
        /// <remarks>実効負荷率</remarks>
        internal Option<CalcValueWithResult<V, VA>> TorqueOrThrustEffectiveLoadRateWithResult => this.EffectiveTrqCalc.TorqueOrThrustEffectiveLoadRateWithResult;

        /// <summary>
        /// 実効トルクの定格トルク率orスラストの定格スラスト率(判定結果付き)の判定しきい値が有効
        /// </summary>
        internal bool IsValidEffectiveTrqNgThreshold => this.EffectiveTrqCalc.IsValidNgThreshold;

        /// <summary>
        /// 過負荷保護判定
        /// </summary>
        internal Option<Result> OverloadProtectionResult { get; }

        /// <summary>
        /// 一時的最大入力トルクに使用する値配列を取得します。
        /// </summary>
        /// <param name="candidate">部品候補</param>
        /// <param name="motorSide">モータ側目標の計算結果</param>
        /// <param name="peakLoadRateThreshold">ピーク負荷率の判定閾値</param>
        /// <param name="beginningTrq">加減速開始時のサーボプレス加圧開始点でのトルク</param>
        /// <param name="endTrq">加減速終了時のサーボプレス加圧開始点でのトルク</param>
        /// <returns>指定プロパティより取得した値配列を返します。</returns>
        public static IEnumerable<ShortTimeRateResult> GetResultShortTimeTorqueRate(MotorizeAxisKeyAbs candidate
            , MotorSideResults<V, VA, A, AA> motorSide
            , ThresholdSetting peakLoadRateThreshold
            , CalcArray<V, VA, A, AA> beginningTrq, CalcArray<V, VA, A, AA> endTrq)
        {
            // i walks the begin-torque, end-torque and motor-side arrays in step, so all of them
            // must be at least as long as beginningTrq.
            var i = 0;
            // The as-cast yields null when the candidate is not a MotorizeKeyInverter; the null is
            // passed on unchanged.
            var invKey = candidate as MotorizeKeyInverter;
            foreach (var beginTrq in beginningTrq)
            {
                // Only segments whose begin and end torques are both positive produce a result.
                // The output can therefore be shorter than the input, and its positions no longer
                // match the segment indices. This guard also keeps the later divisions by these
                // torques away from zero.
                if (beginTrq > 0 && endTrq[i] > 0)
                {
                    // Absolute values are used, so the direction of travel does not affect the
                    // speeds compared or passed on.
                    var beginVelo = motorSide.BeginningVelocities[i].Abs();
                    var endVelo = motorSide.EndVelocities[i].Abs();
                    // The signed torque is kept here because its sign is needed for the
                    // regeneration test below. Only its magnitude is passed on as the motor
                    // torque.
                    var trq = motorSide.OutputTorquesOrThrusts[i];

                    // isAcc is true when speed magnitude rises across the segment, for example 10
                    // to 30 gives -20 < 0. isRegene is true when torque and average velocity have
                    // opposite signs, so their product is negative.
                    yield return GetSegmentResultShortTimeTorqueRate(invKey, peakLoadRateThreshold, beginTrq, endTrq[i], trq.Abs()
                        , beginVelo, endVelo, beginVelo - endVelo < 0, (trq * motorSide.AverageVelocities[i]) < 0);
                }
                // Incremented for skipped segments too; otherwise endTrq[i] and the motor-side
                // arrays would drift out of step with beginTrq.
                i++;
            }
        }

        /// <summary>
        /// Judges the motor torque as a percentage of the available torque at each end of the
        /// segment. For example, a motor torque of 12 against a begin torque of 10 gives 120, and
        /// against an end torque of 15 gives 80. The begin torque is replaced only in a narrow
        /// case: the begin end fails and the end end does not, and the candidate is an induction
        /// motor that is accelerating without regenerating. The replacement is then the short-time
        /// maximum at the begin speed, if it covers the motor torque and the converted end speed
        /// has reached FirstBendingSpeed.
        /// </summary>
        private static ShortTimeRateResult GetSegmentResultShortTimeTorqueRate(MotorizeKeyInverter candidate
            , ThresholdSetting peakLoadRateThreshold
            , CalcValue<V, VA> beginningTrq, CalcValue<V, VA> endTrq
            , CalcValue<V, VA> motorTrq
            , CalcValue<V, VA> beginningVelocities
            , CalcValue<V, VA> endVelocities
            , bool isAcc, bool isRegene)
        {
            // The caller passes only positive torques, so this decimal division cannot hit a zero
            // divisor. Both judgments pass 100 as the second argument.
            var beginRateJudge = peakLoadRateThreshold.Judge(
                                            motorTrq.ToDecimal() / beginningTrq.ToDecimal() * 100, 100);
            var endRateJudge = peakLoadRateThreshold.Judge(
                                            motorTrq.ToDecimal() / endTrq.ToDecimal() * 100, 100);
            // bt and et default to the inputs; only bt can be overridden below.
            var bt = beginningTrq;
            var et = endTrq;
            // Requires the begin judgment to be Ng and the end judgment to be Ok or Warning. Any
            // other end result leaves the torques unchanged.
            if ((beginRateJudge == Result.Ng && endRateJudge == Result.Ok)
                 || (beginRateJudge == Result.Ng && endRateJudge == Result.Warning))
            {
                // candidate is the inverter cast from the caller and is dereferenced here, inside
                // the Ng branch.
                if (candidate.IsInductionMotor && isAcc && !isRegene )
                {
                    // The short-time maximum is evaluated at the begin-end speed, which is the end
                    // that failed.
                    var shortTime = MotorizeKeyHelper.GetShortTimeMaxTorqueOrThrust(candidate, beginningVelocities.ToDecimal()
                        , true, true, null, false);
                    // Both conditions must hold. The substitute must be at least the motor torque,
                    // and the end speed converted by ConvertMotorRatedTypeSpeed must be at or
                    // above FirstBendingSpeed.
                    if(shortTime >= motorTrq
                     && candidate.FirstBendingSpeed <= candidate.ConvertMotorRatedTypeSpeed(endVelocities.ToDecimal()))
                    {
                        bt = shortTime;
                    }
                }
            }

            // The NG speed is chosen from the possibly replaced bt, so a substitution can shift
            // the reported speed to the end end.
            return new ShortTimeRateResult(bt, et, motorTrq, GetNgSpeed(bt, et, motorTrq, beginningVelocities, endVelocities));
        }
        /// <summary>
        /// Returns the speed at the end with the higher load ratio, which is the end with the
        /// smaller available torque. For example, mt 12, bt 10 and et 15 give 1.2 against 0.8, so
        /// bv is returned. A tie returns ev. A value is always present, never None.
        /// </summary>
        private static Option<CalcValue<V, VA>> GetNgSpeed(CalcValue<V, VA> bt, CalcValue<V, VA> et, CalcValue<V, VA> mt
                                                         , CalcValue<V, VA> bv, CalcValue<V, VA> ev)
        {
            return (mt / bt) > (mt / et) ? bv.AsOption() : ev.AsOption();
        }

        /// <summary>
        /// 一時的最大入力トルクに使用する値配列を取得します。
        /// </summary>
        /// <param name="candidate">部品候補</param>
        /// <param name="trqs">モータ側出力トルク配列</param>
        /// <param name="aves">立ち上がりorn立ち下がり平均速度配列</param>
        /// <param name="velos">立ち上がりorn立ち下がり速度配列</param>
        /// <param name="option">インバーター回生計算オプション</param>
        /// <param name="prop">属性情報</param>
        /// <returns>指定プロパティより取得した値配列を返します。</returns>
        public static CalcArray<V, VA, A, AA> GetShortTimeTorques(
                                                     MotorizeAxisKeyAbs candidate,
                                                     CalcArray<V, VA, A, AA> trqs,
                                                     CalcArray<V, VA, A, AA> aves,
                                                     CalcArray<V, VA, A, AA> velos,
                                                     RegenerativeOption option,
                                                     CalcItemProperty prop)
        {
            // For each position, takes the short-time maximum torque at that position's absolute
            // velocity. The regeneration flag is true when torque and average velocity have
            // opposite signs. The results are collected into a CalcArray tagged with prop.
            return velos.ZipEx(trqs, aves, (velo, trq, ave) => MotorizeKeyHelper.GetShortTimeMaxTorqueOrThrust(candidate, velo.Abs().ToDecimal(), true, false, option, (trq * ave) < 0)).ToCalcArray<V, VA, A, AA>(prop);
        }
        /// <summary>
        /// レッド追加対応（ピーク負荷率の警告表示文字を返す）
        /// </summary>
        /// <param name="candidate">部品候補</param>
        /// <returns>警告表示文字</returns>
        public String[] GetPeakTrqOrThrustRateMessageOption(MotorizeAxisKeyAbs candidate)
        {
            // The array shape carries the verdict. When the merged peak result is Ng, two entries
            // are returned: a cause key, then the NG speed. Otherwise only the NG speed is
            // returned.
            if (this.PeakTorqueOrThrustRateWithResult.Result == Result.Ng)
            {
                // IsOverGearTrqLimit has a private setter, so only ShortTimeTorqueCalc itself can
                // raise this flag.
                if (this.ShortTimeTrqCalc.IsOverGearTrqLimit)
                {
                    //レッド追加対応
                    //モータ容量、減速機定格、加速度が加わり、モータ容量または減速機定格トルク/推力オーバーになる場合
                    //他の理由にも該当する場合には「補助ツール操作」へ誘導しない様に調整。
                    return new string[] { "@CauseGearReducer", this.PeakTorqueNgSpeed };
                }
                else
                {
                    //レッド追加対応
                    //モータ容量、減速機定格、加速度以外が加わり、モータ容量または減速機定格トルク/推力オーバーになる場合
                    //ここを通る場合は原因文字列は空
                    return new string[] { string.Empty, this.PeakTorqueNgSpeed };
                }
            }

            // Non-Ng results, including Warning, return just the speed text with no cause entry.
            return new string[] { this.PeakTorqueNgSpeed };
        }

        /// <summary>
        /// 周期の判定
        /// </summary>
        /// <param name="motorSideResults">モータ側目標計算結果</param>
        /// <returns>判定結果</returns>
        private static Option<Result> JudgeOverloadProtection(MechanismType mechanismType, MotorType motorType, MotorSideResults<V, VA, A, AA> motorSideResults, CalcValue<V, VA> motorRatedTrq, Func<decimal> restriction)
        {
            //ワインダ・アンワインダの場合のみ周期判定を行う
            if (mechanismType == MechanismType.WinderUnwinder)
            {
                // Computed once and shared by the constant-point and dwell checks.
                var servolockThreshold = GetServolockThreshold(motorType);

                // With &&, the dwell check runs only when every constant-point check passes, and
                // restriction() is evaluated only for the points actually reached.
                if (JudgeOverloadProtectionConstForWinder(servolockThreshold, motorSideResults, motorRatedTrq, restriction)
                    && JudgeOverloadProtectionDwellForWinder(servolockThreshold, motorSideResults, motorRatedTrq, restriction))
                {
                    // Some(Ok) is returned only if every checked point stays within its limit.
                    return new Option<Result>(Result.Ok);
                }
                else
                {
                    return new Option<Result>(Result.Ng);
                }
            }
            else
            {
                // None means the check does not apply; EntireResult maps None to Ok.
                return Option<Result>.None;
            }
        }

        /// <summary>
        /// 始点と終点で定格トルク200%(300%)超えの判定
        /// </summary>
        /// <param name="servolockThreshold"></param>
        /// <param name="motorSideResults"></param>
        /// <returns></returns>
        private static bool JudgeOverloadProtectionConstForWinder(decimal servolockThreshold, MotorSideResults<V, VA, A, AA> motorSideResults, CalcValue<V, VA> motorRatedTrq, Func<decimal>restriction)
        {
            // Checks indices 10 and 129 on both the beginning and end velocity arrays. Each is
            // paired with the output torque at the same index, so every array must hold at least
            // 130 entries. The chain stops at the first failure.
            return JudgeOverloadProtectionPoint(10, servolockThreshold, motorSideResults.BeginningVelocities, motorSideResults.OutputTorquesOrThrusts, motorRatedTrq, restriction)
                && JudgeOverloadProtectionPoint(10, servolockThreshold, motorSideResults.EndVelocities, motorSideResults.OutputTorquesOrThrusts, motorRatedTrq, restriction)
                && JudgeOverloadProtectionPoint(129, servolockThreshold, motorSideResults.BeginningVelocities, motorSideResults.OutputTorquesOrThrusts, motorRatedTrq, restriction)
                && JudgeOverloadProtectionPoint(129, servolockThreshold, motorSideResults.EndVelocities, motorSideResults.OutputTorquesOrThrusts, motorRatedTrq, restriction);
        }
        /// <summary>
        /// 停止区間で定格トルク200%(300%)超え判定
        /// </summary>
        /// <param name="servolockThreshold"></param>
        /// <param name="motorSideResults"></param>
        /// <param name="motorRatedTrq"></param>
        /// <param name="restriction"></param>
        /// <returns></returns>
        private static bool JudgeOverloadProtectionDwellForWinder(decimal servolockThreshold, MotorSideResults<V, VA, A, AA> motorSideResults, CalcValue<V, VA> motorRatedTrq, Func<decimal> restriction)
        {
            // The dwell point at index 140 is checked only when there are exactly 141 entries,
            // which makes it the last one.
            if (motorSideResults.BeginningVelocities.Count == 141)
            {
                return JudgeOverloadProtectionPoint(140, servolockThreshold, motorSideResults.BeginningVelocities, motorSideResults.OutputTorquesOrThrusts, motorRatedTrq, restriction)
                    && JudgeOverloadProtectionPoint(140, servolockThreshold, motorSideResults.EndVelocities, motorSideResults.OutputTorquesOrThrusts, motorRatedTrq, restriction);
            }
            else
            {
                // For any other length the dwell check passes without inspecting torques.
                return true;
            }
        }

        /// <summary>
        /// 定格トルク200%(300%)超え判定
        /// </summary>
        /// <param name="index"></param>
        /// <param name="servolockThreshold"></param>
        /// <param name="motorSideResults"></param>
        /// <returns></returns>
        private static bool JudgeOverloadProtectionPoint(int index, decimal servolockThreshold, CalcArray<V, VA, A, AA> velocities, CalcArray<V, VA, A, AA> torques, CalcValue<V, VA> motorRatedTrq, Func<decimal>restriction)
        {
            // Above the servolock speed the limit is the full rated torque times the restriction;
            // at or below it the limit is rated torque divided by 1.5 times the restriction. For
            // example, rated 2 and restriction 3 give a limit of 6 while moving and 4 when locked.
            // Only magnitudes are compared, so sign is ignored.
            if (Math.Abs(velocities[index].ToDecimal()) > servolockThreshold)
            {
                return Math.Abs(torques[index].ToDecimal()) <= motorRatedTrq * restriction();
            }
            else
            {
                return Math.Abs(torques[index].ToDecimal()) <= (motorRatedTrq / 1.5m) * restriction();
            }
        }
        /// <summary>
        /// 回転数がこの値以下ならサーボロック
        /// </summary>
        /// <param name="motorType"></param>
        /// <returns></returns>
        private static decimal GetServolockThreshold(MotorType motorType)
        {
            //回転形サーボは50rpm、リニアは5リニア換算
            if (motorType == MotorType.RotaryServo)
            {
                // RotaryServo uses 50 passed through ConverRpmToRads.
                return 50m.ConverRpmToRads();
            }
            else
            {
                // Every other motor type, not just linear ones, uses 5 passed through the same
                // conversion.
                return 5m.ConverRpmToRads();
            }
        }

        /// <summary>
        /// 負荷トルク(停止時)の実効値算出クラス
        /// </summary>
        public class EffectiveLoadTorqueAtStopCalc
        {
            /// <summary>
            /// Both outputs start as None, and IsValidNgThreshold keeps its default of false. They
            /// are filled only when MotorizeKeyHelper.IsInv returns false; otherwise the calculator
            /// reports nothing, and EntireResult passes its None to GetResult.
            /// </summary>
            public EffectiveLoadTorqueAtStopCalc(MotorizeAxisKeyAbs candidate
                , IDriveData<V, VA> drive
                , CalcArray<V, VA, A, AA> times
                , MotorSideResults<V, VA, A, AA> motorSide
                , ThresholdSetting effectiveLoadTorqueRateAtStopThreshold
                , Option<CalcHistory> calcHistory
                , Option<ReduceRatingValues> reduceRating
                )
            {
                this.EffectiveLoadTorqueAtStop = Option<CalcValue<V, VA>>.None;
                this.EffectiveLoadTorqueRateAtStopWithResult = Option<CalcValueWithResult<V, VA>>.None;

                if (!MotorizeKeyHelper.IsInv(candidate))
                {
                    //駆動軸の負荷トルク(停止時)の実効値を求める
                    var effectiveLoadTorquesAtStop = MachineryDynamicsCalc.EffectiveLoadTorquesAtStop(
                        times, motorSide.AverageVelocities, motorSide.OutputTorquesOrThrusts, drive.IsLinear);
                    // Takes the largest per-segment value via MaxEffectiveLoadTorqueAtStop and
                    // wraps it as an option, so the rate below is computed only when that option
                    // holds a value.
                    this.EffectiveLoadTorqueAtStop = MachineryDynamicsCalc
                        .MaxEffectiveLoadTorqueAtStop(effectiveLoadTorquesAtStop, drive.IsLinear)
                        .AsOption();

                    //負荷トルク(停止時)の定格トルク率

                    var restrictionSetting = effectiveLoadTorqueRateAtStopThreshold.CreateRestrictionSetting(RestrictionSettingHelper.GetLoadTrqAtStopJudgeVal(reduceRating, candidate)); //unbalance

                    // No restriction setting counts as a valid threshold. A restriction equal to
                    // UnbalanceTrqRestrict is also forced to valid. Any other setting reports its
                    // own IsValidNgThreshold.
                    this.IsValidNgThreshold = restrictionSetting.Match(
                        () => true,
                        (v) => {
                            if(v.Value == RestrictionSettingHelper.UnbalanceTrqRestrict)
                            {
                                return true; //アンバランス荷重の場合は負荷トルク(停止時)の判定結果を無視する。
                            }
                            else
                            {
                                return v.IsValidNgThreshold;
                            }
                        }); 

                    // Bind skips the rate when no stop torque exists. The rate is derived from
                    // rated torque and judged against the restriction setting, with 100 passed to
                    // Judge and as the attached upper value.
                    this.EffectiveLoadTorqueRateAtStopWithResult = this.EffectiveLoadTorqueAtStop.Bind(torque =>
                    {
                        var rate = MachineryDynamicsCalc.EffectiveLoadTorqueRateAtStop(drive.MotorRatedTorque, torque, drive.IsLinear);
                        return CalcValueWithResultHelper.AddResult(rate, effectiveLoadTorqueRateAtStopThreshold.Judge(rate.ToDecimal(), 100, restrictionSetting), 100);
                    });

                    // History entries are added in calculation order.
                    calcHistory.Do(history =>
                    {
                        // The per-segment list is recorded only when it is non-empty; the max and
                        // rate are always passed, even as None.
                        if (effectiveLoadTorquesAtStop.Count > 0) history.AddCalcs(effectiveLoadTorquesAtStop);
                        history.AddCalcs(this.EffectiveLoadTorqueAtStop);
                        history.AddCalcs(this.EffectiveLoadTorqueRateAtStopWithResult);
                    });
                }

            }
            /// <summary>
            /// 負荷トルク(停止時)の実効値
            /// </summary>
            internal Option<CalcValue<V, VA>> EffectiveLoadTorqueAtStop { get; }
            /// <summary>
            /// 負荷トルク(停止時)の定格トルク率(判定結果付き)
            /// </summary>
            internal Option<CalcValueWithResult<V, VA>> EffectiveLoadTorqueRateAtStopWithResult { get; }
            /// <summary>
            /// 負荷トルク(停止時)の定格トルク率の判定しきい値が有効
            /// </summary>
            internal bool IsValidNgThreshold { get; }
        }

        /// <summary>
        /// ピーク負荷率の算出クラス
        /// </summary>
        public class PeakTorqueCalc
        {
            /// <summary>
            /// Peak torque is taken from the motor-side output torques, and the rate divides it by
            /// rated torque. The judgment compares the raw peak against motor max torque rather
            /// than comparing the rate. The attached upper value is the percentage ceiling computed
            /// by the outer constructor.
            /// </summary>
            public PeakTorqueCalc(MotorizeAxisKeyAbs candidate
                , IDriveData<V, VA> drive
                , MotorSideResults<V, VA, A, AA> motorSide
                , ThresholdSetting peakLoadRateThreshold
                , decimal maxValueOfPeakLoadRate
                , Option<CalcHistory> calcHistory)
            {
                //最大出力トルクorスラスト
                this.PeakTorqueOrThrust = MachineryDynamicsCalc.PeakTorqueOrThrust(motorSide.OutputTorquesOrThrusts, drive.IsLinear);
                //ピークトルクor推力の定格トルク定格推力に対する比率
                this.PeakTorqueRate = MachineryDynamicsCalc
                    .PeakLoadRate(drive.MotorRatedTorque, this.PeakTorqueOrThrust, drive.IsLinear);

                //ピークトルクor推力の定格トルク定格推力に対する比率
                this.PeakTorqueRateWithResult = CalcValueWithResultHelper.AddResult(PeakTorqueRate, peakLoadRateThreshold.Judge(
                            this.PeakTorqueOrThrust.ToDecimal(), drive.MotorMaxTorque.ToDecimal()), maxValueOfPeakLoadRate);
                // Only the peak value and the judged rate are logged; the bare PeakTorqueRate is
                // not logged separately.
                calcHistory.Do(history =>
                {
                    history.AddCalcs(this.PeakTorqueOrThrust);
                    history.AddCalcs(this.PeakTorqueRateWithResult);
                });
            }
            /// <summary>
            /// 最大出力トルクorスラスト
            /// </summary>
            internal CalcValue<V, VA> PeakTorqueOrThrust { get; }

            /// <summary>
            /// ピークトルクor推力の定格トルク定格推力に対する比率
            /// </summary>
            internal CalcValue<V, VA> PeakTorqueRate { get; }

            /// <summary>
            /// ピーク負荷率の判定結果付き
            /// </summary>
            internal CalcValueWithResult<V, VA> PeakTorqueRateWithResult {get;}
        }

        /// <summary>
        /// Holds one segment's short-time rate together with the speed at which that segment is
        /// most heavily loaded.
        /// </summary>
        public struct ShortTimeRateResult
        {
            public ShortTimeRateResult(CalcValue<V, VA> bt, CalcValue<V, VA> et
                , CalcValue<V, VA> mt, Option<CalcValue<V, VA>> nv)
            {
                // nv is stored as given; the caller's GetNgSpeed always supplies a value.
                this.Nv = nv;
                // The rate is derived from the begin, end and motor torques by
                // ShortTimeTorqueRates when the struct is built, and the torques themselves are
                // not kept.
                ShortTimeRate = MachineryDynamicsCalc.ShortTimeTorqueRates(bt, et, mt);
            }
            /// <summary>
            /// Speed chosen by GetNgSpeed.
            /// </summary>
            public Option<CalcValue<V, VA>> Nv { get; }
            public CalcValue<V, VA> ShortTimeRate { get; }
        }

        /// <summary>
        /// 一時的最大入力トルクの算出クラス
        /// </summary>
        public partial class ShortTimeTorqueCalc
        {
            /// <summary>
            /// 短時間最大定格トルク率/短時間最大定格推力率
            /// </summary>
            internal Option<CalcValueWithResult<V, VA>> ShortTimeMaxTorqueOrThrustRateWithResult { get; }
            /// <summary>
            /// モータ回転数
            /// </summary>
            internal String NgSpeed { get; }
            /// <summary>
            /// 短時間トルク再生率
            /// </summary>
            internal Option<CalcValueWithResult<V, VA>> RegenerativeTorqueWithResult { get; }

            /// <summary>
            /// Formats a speed for display. Linear speeds are rounded and suffixed "m/s". Rotary
            /// speeds are converted with ConvertRadsToRpm, rounded and suffixed "r/min".
            /// </summary>
            private static string ToNgSpeed(decimal spd, bool isLinear)
            {
                if (isLinear)
                {
                    return spd.Round().ToString() + "m/s";
                }
                else
                {
                    return spd.ConvertRadsToRpm().Round().ToString() + "r/min";
                }
            }

            /// <summary>
            /// Read by GetPeakTrqOrThrustRateMessageOption to choose the cause key when the merged
            /// peak result is Ng.
            /// </summary>
            public bool IsOverGearTrqLimit { get; private set; }
        }

        /// <summary>
        /// 実効トルクor実効スラストの算出クラス
        /// </summary>
        public class EffectiveTorqueCalc
        {
            /// <summary>
            /// Effective torque is always computed and exposed. When MotorizeKeyHelper.IsInv is
            /// true, the rate is only written to history: the judged rate stays None, so
            /// EntireResult treats it as Ok, and IsValidNgThreshold stays false.
            /// </summary>
            public EffectiveTorqueCalc(MotorizeAxisKeyAbs candidate
                , IDriveData<V, VA> drive
                , MotorSideResults<V, VA, A, AA> motorSide
                , CalcArray<V, VA, A, AA> times
                , CalcValue<V, VA> totalTime
                , ThresholdSetting effectiveLoadRateThreshold
                , Option<CalcHistory> calcHistory
                , Option<ReduceRatingValues> reduceRating
                )
            {
                this.EffectiveTorqueOrThrust = Option<CalcValue<V, VA>>.None;
                this.TorqueOrThrustEffectiveLoadRateWithResult = Option<CalcValueWithResult<V, VA>>.None;

                //実効トルクor実効スラスト
                var effectiveTorque = MachineryDynamicsCalc.EffectiveLoadTorqueOrThrust(
                    totalTime, times, motorSide.OutputTorquesOrThrusts, drive.IsLinear);
                // Assigned for every candidate, unlike the judged rate below.
                this.EffectiveTorqueOrThrust = effectiveTorque.AsOption();

                //実効トルクの定格トルク率orスラストの定格スラスト率
                var torqueOrThrustEffectiveLoadRate = MachineryDynamicsCalc
                    .TorqueOrThrustEffectiveLoadRate(drive.MotorRatedTorque, effectiveTorque, drive.IsLinear);

                if (MotorizeKeyHelper.IsInv(candidate))
                {
                    calcHistory.Do(history =>
                    {
                        history.AddCalcs(this.EffectiveTorqueOrThrust);
                        history.AddCalcs(torqueOrThrustEffectiveLoadRate);
                    });
                }
                else
                {
                    // The restriction value comes from GetLoadTrqJudgeVal, the same source the
                    // overload-protection check uses.
                    var restrictionSetting = effectiveLoadRateThreshold.CreateRestrictionSetting(RestrictionSettingHelper.GetLoadTrqJudgeVal(reduceRating, candidate));

                    // A missing restriction setting counts as a valid threshold.
                    this.IsValidNgThreshold = restrictionSetting.Match(() => true, v => v.IsValidNgThreshold);

                    // The judgment compares raw effective torque with rated torque under the
                    // restriction. The attached value is the percentage rate, with 100 as its
                    // upper value.
                    this.TorqueOrThrustEffectiveLoadRateWithResult = CalcValueWithResultHelper.AddResult(torqueOrThrustEffectiveLoadRate
                        , effectiveLoadRateThreshold.Judge(effectiveTorque.ToDecimal(), drive.MotorRatedTorque.ToDecimal(), restrictionSetting)
                        , 100).AsOption();

                    // Here the judged rate is logged, whereas the other branch logs the bare rate.
                    calcHistory.Do(history =>
                    {
                        history.AddCalcs(this.EffectiveTorqueOrThrust);
                        history.AddCalcs(this.TorqueOrThrustEffectiveLoadRateWithResult);
                    });
                }
            }
            /// <summary>
            /// 実効トルクor実効スラスト
            /// </summary>
            internal Option<CalcValue<V, VA>> EffectiveTorqueOrThrust { get; }
            /// <summary>
            /// 実効トルクの定格トルク率orスラストの定格スラスト率(判定結果付き)
            /// </summary>
            internal Option<CalcValueWithResult<V, VA>> TorqueOrThrustEffectiveLoadRateWithResult { get; }
            /// <summary>
            /// 実効トルクの定格トルク率orスラストの定格スラスト率の判定しきい値が有効
            /// </summary>
            internal bool IsValidNgThreshold { get; }
        }

        /// <summary>
        /// 始動部所要トルクレートの算出クラス
        /// </summary>
        public class BeginningMotorSideTorqueCalc
        {
            /// <summary>
            /// The result starts as Result.None and stays None whenever speedRateResult is Ng,
            /// which ResultHelper.JudgeResult then receives as-is. A missing starting torque gives
            /// Ok.
            /// </summary>
            public BeginningMotorSideTorqueCalc(MotorizeAxisKeyAbs candidate
                , Option<CalcValue<HistoricalValue, HistoricalValueAdapter>> beginingTorque
                , Result speedRateResult
                , ThresholdSetting peakLoadRateThreshold
                , Option<CalcHistory> calcHistory)
            {
                this.BeginningMotorSideTorqueResult = Result.None;

                if (speedRateResult != Result.Ng)
                {
                    this.BeginningMotorSideTorqueResult = beginingTorque.Match(() =>
                    {
                        return Result.Ok;
                    }, v =>
                    {
                        // The reference is the short-time starting torque at speed 0.
                        var zeroSpeedTorque = new CalcValue<V, VA>(
                            MotorizeKeyHelper.GetShortTimeBeginningTorqueOrThrust(candidate, 0), CalcItemProperties.MotorBeginningTorque);
                        // Rate as a percentage. For example, a starting torque of 4 against a
                        // zero-speed torque of 5 gives 80. The historical value is cast into the
                        // V/VA value type so it can be divided.
                        var beginningTrq = new CalcValue<V, VA>((CalcValue<V, VA>)v / zeroSpeedTorque * 100, CalcItemProperties.BeginningTorqueRate);

                        // Judged by the peak-load threshold, with 100 passed for both the
                        // reference and the upper value.
                        var result = CalcValueWithResultHelper.AddResult(beginningTrq, peakLoadRateThreshold, 100 ,100);
                        calcHistory.Do(history =>
                        {
                            history.AddCalcs(zeroSpeedTorque);
                            history.AddCalcs(result);
                        });
                        // Only the verdict is kept; the rate itself survives only in the history.
                        return result.Result;
                    });
                }
            }
            /// <summary>
            /// Merged into the peak-rate judgment built by the outer constructor.
            /// </summary>
            internal Result BeginningMotorSideTorqueResult { get; }
        }

    }
}
