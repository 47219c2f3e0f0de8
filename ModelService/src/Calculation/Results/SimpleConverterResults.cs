/*
 * Judges whether a set of amplifier components can share one simple converter by checking their
 * summed capacity, their amplifier count and the regenerative load on the connected resistors. The
 * constructor does all the work once. It judges capacity and count against the converter's
 * permitted limits. It then follows one of two energy paths, depending on whether the converter is
 * a boost type. Finally it judges the average regenerative load rate and the peak regenerative
 * power. The results sit in get-only properties, which the evaluation properties combine into an
 * Ok, Warning or Ng verdict and into message keys for display.
 */
using Calculation;
using Calculation.Data;
using ModelService.Component;
using ModelService.Component.Result;
using SyneRia.Core;
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Calculation.Results
{
    /// <summary>
    /// 轴、通用轴或轴组转换器的计算结果
    /// </summary>
    /// <typeparam name="V">变量值类型</typeparam>
    /// <typeparam name="VA">变量值适配器</typeparam>
    /// <typeparam name="A">数组类型</typeparam>
    /// <typeparam name="AA">数组适配器</typeparam>
    /// <typeparam name="M">矩阵类型</typeparam>
    /// <typeparam name="MA">矩阵适配器</typeparam>
    internal class SimpleConverterResults<V, VA, A, AA, M, MA>
        where VA : IValueAdapter<V>, new()
        where A : IList<CalcValue<V, VA>>
        where AA : IArrayAdapter<V, VA, A>, new()
        where M : IList<CalcArray<V, VA, A, AA>>
        where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
    {
        /// <summary>
        /// Steps run in a fixed order because later ones read properties set earlier: AveragePower
        /// must exist before the load rate and the peak check, and LoadRateWithResult is built
        /// first and then replaced with a result that folds in the peak check.
        /// </summary>
        internal SimpleConverterResults(MotorizeKeySimpleConverter candidate, MultiAxisCalculationSources calSrc,
            IEnumerable<SimpleConverterComponent> components, CalcValue<V, VA> totalTime, CalcValue<V, VA> maxRegenerative,
            Option<ReduceRatingValues> reduceRating)
        {
            // The wrapped converter data supplies the limits, margins, capacitor charging and
            // boost flag used by every later step.
            SimpleConverter = new SimpleConverterData<V, VA>(candidate.SimpleConverter);
            var regAllocationThresholdSetting = calSrc.ThresholdSettings.RegenerativeLoadRate;

            // Capacity and unit count are each judged against the converter's own permissible
            // value; their results later gate EntireResult and CombinationErrors.
            TotalCapacity = GetTotalCapacity(components);
            TotalCapacityResult = ResultHelper.JudgeResult(TotalCapacity.ToDecimal(),
                SimpleConverter.PermissibleUnitCapacity.ToDecimal());

            AmpCount = GetAmpCount(components);
            UnitCountResult = ResultHelper.JudgeResult(AmpCount.ToDecimal(),
                SimpleConverter.PermissibleUnits.ToDecimal());

            // Only components whose resistor has a non-empty name contribute a resistor; these
            // feed both the continuous capacity and the peak check.
            var regenerativeResistors = GetRegenerativeResistors(components);
            // Boost path: amp energies are summed as reported, and the capacitor charging of the
            // converter plus all amps is applied at the total level to get the resistors' consumed
            // energy; ResistorConsumingEnergies is filled and RegEnergies stays unassigned.
            if (SimpleConverter.IsBoostTypeSimpleConverter)
            {
                TotalAmpOutputEnergies = GetTotalAmpEnergy(calSrc);
                ResistorConsumingEnergies = GetResistorConsumingEnergies(TotalAmpOutputEnergies,
                    GetTotalCapacitorCharging(components));
                AveragePower = MultiAxisCalc.CalcRegenerativePower<V, VA, A, AA>(ResistorConsumingEnergies, totalTime);
            }
            else
            {
                // Non-boost path: each amp's energies are adjusted for its own capacitor before
                // summing, and the regenerative part of the total fills RegEnergies;
                // ResistorConsumingEnergies stays unassigned.
                TotalAmpOutputEnergies = GetTotalAmpEnergy(calSrc, components);
                RegEnergies = ElectromagnetismCalc.RegenerativeEnergies<V, VA, A, AA>(TotalAmpOutputEnergies, false);
                AveragePower = MultiAxisCalc.CalcRegenerativePower<V, VA, A, AA>(RegEnergies, totalTime);
            }

            // Permissible continuous regenerative power combines the allowable continuous power of
            // every named resistor with the converter's AverageRatingMargin.
            RegenerativeCapacity =
                MultiAxisCalc.CalcPermissibleRegenerativePower<V, VA, A, AA>(
                    GetAllowableContinuousPowers(regenerativeResistors), SimpleConverter.AverageRatingMargin);

            LoadRate = MultiAxisCalc.CalcRegenerativeLoadRate<V, VA>(AveragePower, RegenerativeCapacity);
            // The judgement compares AveragePower with RegenerativeCapacity under a restriction
            // setting built from the threshold settings and the reduce-rating option; the
            // candidate is cast to MotorizeGroupKeyAbs, so a candidate of another type makes the
            // constructor throw.
            LoadRateWithResult = CalcValueWithResultHelper.AddResult(LoadRate,
                regAllocationThresholdSetting.Judge(AveragePower.ToDecimal(), RegenerativeCapacity.ToDecimal(),
                    regAllocationThresholdSetting.CreateRestrictionSetting(
                        RestrictionSettingHelper.GetRegenerativeLoadJudgeVal(reduceRating,
                            (MotorizeGroupKeyAbs) candidate))), 100m);

            // Must come after AveragePower is assigned, because GetPeakLoadRateResult reads it.
            PeakLoadRateResult = GetPeakLoadRateResult(maxRegenerative, regenerativeResistors);

            // LoadRateWithResult.Result now already reflects the peak check as well as the average
            // load rate, though LoadRateResult still checks PeakLoadRateResult on its own too.
            LoadRateWithResult =
                LoadRateWithResult.ChangeResult(
                    ResultHelper.JudgeResult(LoadRateWithResult.Result, PeakLoadRateResult));
        }

        /// <summary>
        /// 平均総合評価
        /// </summary>
        public Result EntireResult
        {
            get
            {
                // A capacity or unit-count failure gives Ng whatever the load rate is; only when
                // both are Ok does the regenerative evaluation decide, e.g. Ok, Ok and a Warning
                // load gives Warning.
                if (TotalCapacityResult == Result.Ok
                    && UnitCountResult == Result.Ok)
                    return LoadRateResult;

                return Result.Ng;
            }
        }

        /// <summary>
        /// 回生負荷率の評価
        /// </summary>
        public Result LoadRateResult
        {
            get
            {
                // Ok needs both results Ok, and any Ng outranks Warning, so Warning with Ng gives
                // Ng while Ok with Warning gives Warning.
                if (LoadRateWithResult.Result == Result.Ok
                    && PeakLoadRateResult == Result.Ok)
                    return Result.Ok;

                if (LoadRateWithResult.Result == Result.Ng
                    || PeakLoadRateResult == Result.Ng)
                    return Result.Ng;

                return Result.Warning;
            }
        }

        /// <summary>
        /// 定格超過許容時間
        /// </summary>
        internal CalcValue<V, VA> AverageRatingMargin => SimpleConverter.AverageRatingMargin;

        /// <summary>
        /// 全軸の電流定格値の合計値
        /// </summary>
        internal CalcValue<V, VA> TotalCapacity { get; }

        /// <summary>
        /// アンプ台数
        /// </summary>
        internal CalcValue<V, VA> AmpCount { get; }

        /// <summary>
        /// 複数軸の合計出力エネルギー
        /// </summary>
        internal CalcArray<V, VA, A, AA> TotalAmpOutputEnergies { get; }

        /// <summary>
        /// 回生抵抗器が消費するエネルギー
        /// </summary>
        internal CalcArray<V, VA, A, AA> ResistorConsumingEnergies { get; }

        /// <summary>
        /// アンプにより回生される小区間の回生エネルギー
        /// </summary>
        internal CalcArray<V, VA, A, AA> RegEnergies { get; }

        /// <summary>
        /// 複数軸の回生平均電力
        /// </summary>
        internal CalcValue<V, VA> AveragePower { get; }

        /// <summary>
        /// 回生抵抗器の許容回生電力
        /// </summary>
        internal CalcValue<V, VA> RegenerativeCapacity { get; }

        /// <summary>
        /// 複数軸の回生負荷率
        /// </summary>
        internal CalcValue<V, VA> LoadRate { get; }

        /// <summary>
        /// 複数軸の回生負荷率
        /// </summary>
        internal CalcValueWithResult<V, VA> LoadRateWithResult { get; }

        /// <summary>
        /// 複数軸の回生平均電力
        /// </summary>
        internal NumericInfo AveragePowerNumericInfo => CalcValueHelper.CreateNumericInfo(AveragePower, Component.Unit.UnitUtility.UnitType.Power);

        /// <summary>
        /// 複数軸の回生負荷率
        /// </summary>
        internal DataBarInfo LoadRateDataBarInfo =>
            CalcValueWithResultHelper.CreateDataBarInfo(LoadRateWithResult, RegenerativeLoadErrReason);

        /// <summary>
        /// Yields zero, one or two message keys, each with its argument after a backtick; a
        /// load-rate failure is not reported here but through RegenerativeLoadErrReason.
        /// </summary>
        internal IEnumerable<string> CombinationErrors
        {
            get
            {
                // The permissible capacity is divided by 1000 and shown with one decimal, so a
                // limit of 15000 appears as 15.0.
                if (TotalCapacityResult == Result.Ng)
                    yield return
                        $@"@MSG_ExceedCapacity`{(SimpleConverter.PermissibleUnitCapacity.ToDecimal() / 1000).ToString("0.0")}";
                // Boost-type converters get their own message key, in line with GetAmpCount
                // counting axes rather than drives for them.
                if (UnitCountResult == Result.Ng)
                    if (SimpleConverter.IsBoostTypeSimpleConverter)
                        yield return
                            $@"@MSG_ExceedConnectableAmpsForBoostTypeSimpleConverter`{SimpleConverter.PermissibleUnits.ToDecimal()}";
                    else
                        yield return $@"@MSG_ExceedConnectableAmps`{SimpleConverter.PermissibleUnits.ToDecimal()}";
            }
        }

        /// <summary>
        /// Names the cause shown with the load-rate data bar: the peak power when the peak check is
        /// Ng, otherwise the group average load rate, even when that one is Ok.
        /// </summary>
        internal string RegenerativeLoadErrReason
        {
            get
            {
                if (PeakLoadRateResult == Result.Ng)
                    return "MaxRegenerativePower";
                return "GroupRegenerativeLoadRate";
            }
        }

        /// <summary>
        /// Feeds LoadRateWithResult, LoadRateResult and the choice of RegenerativeLoadErrReason.
        /// </summary>
        private Result PeakLoadRateResult { get; }

        private Result TotalCapacityResult { get; }

        private Result UnitCountResult { get; }

        private SimpleConverterData<V, VA> SimpleConverter { get; }

        /// <summary>
        /// 全軸の電流定格値の合計値を取得する。
        /// </summary>
        /// <param name="components">構成コンポーネント</param>
        /// <returns>全軸の電流定格値の合計値</returns>
        private static CalcValue<V, VA> GetTotalCapacity(IEnumerable<SimpleConverterComponent> components)
        {
            // Each amplifier's TotalCapacity is scaled by 1000 before summing, e.g. amps of 1.5
            // and 2.0 give 1500 + 2000 = 3500.
            var totalCapacities =
                components.Select(c => c.Amp.TotalCapacity * 1000).ToCalcArray<V, VA, A, AA>(CalcItemProperties.AmpCapacity);
            return totalCapacities
                .Sum()
                .ToCalcValue(CalcItemProperties.DriveTotalCapacity);
        }

        private CalcValue<V, VA> GetAmpCount(IEnumerable<SimpleConverterComponent> components)
        {
            // For a boost-type converter the count uses the axis-total item, and each component is
            // asked for its count in boost mode; otherwise drives are counted.
            var itemProperty = SimpleConverter.IsBoostTypeSimpleConverter
                ? CalcItemProperties.AxisTotalCount
                : CalcItemProperties.DriveTotalCount;
            return
                components.Sum(component => component.GetAmpCount(SimpleConverter.IsBoostTypeSimpleConverter))
                    .ToCalcValue<V, VA>(itemProperty);
        }

        /// <summary>
        /// The returned sequence is lazy, so each consumer re-runs the filter over the components.
        /// </summary>
        private static IEnumerable<RegenerativeResistor> GetRegenerativeResistors(
            IEnumerable<SimpleConverterComponent> components) =>
            components.Where(c => c.Resistor.Name.Length > 0)
                .Select(c => new RegenerativeResistor(c.Resistor.AllowableContinuousPower, c.Resistor.MaxPower));

        private static CalcArray<V, VA, A, AA> GetAllowableContinuousPowers(IEnumerable<RegenerativeResistor> resistors) =>
            resistors.Select(r => r.PermissiblePower).ToCalcArray<V, VA, A, AA>(CalcItemProperties.AllowableContinuousPower);

        private CalcValue<V, VA> GetTotalCapacitorCharging(IEnumerable<SimpleConverterComponent> components)
        {
            // Adds the converter's own capacitor charging energy to the sum over all amps, e.g.
            // converter 20 plus amps 10 and 15 gives 45.
            var capacitorEnergies = components.Select(compo => compo.Amp.CapacitorCharging)
                .ToCalcArray<V, VA, A, AA>(CalcItemProperties.AmpCapacitorChargingEnergy);
            return (SimpleConverter.CapacitorCharging + capacitorEnergies.Sum())
                .ToCalcValue<V, VA>(CalcItemProperties.TotalCapacitorChargeableEnergy);
        }

        /// <summary>
        /// ユニットのエネルギーを取得する。
        /// </summary>
        /// <param name="calSrc">計算元マルチ軸駆動</param>
        /// <returns>ユニットのエネルギー</returns>
        private static CalcArray<V, VA, A, AA> GetTotalAmpEnergy(MultiAxisCalculationSources calSrc) =>
            MultiAxisCalc.CalcTotalAmpEnergy<V, VA, A, AA, M, MA>(GetSectionAmpEnergyMatrix(calSrc));

        //複数アンプの小区間エネルギー行列
        private static CalcMatrix<V, VA, A, AA, M, MA> GetSectionAmpEnergyMatrix(MultiAxisCalculationSources calSrc) =>
            calSrc.Select(src => src.AmpOutputEnergies.GetOr(Enumerable.Empty<decimal>))
                .ToCalcMatrix<V, VA, A, AA, M, MA>(CalcItemProperties.SectionAmpEnergy);

        /// <summary>
        /// Unlike the boost path's matrix, which takes each source's output energies as they are
        /// (empty when absent), each row here is first adjusted by the matching component's
        /// capacitor. Sources and components are paired by position through Zip, so any surplus in
        /// the longer sequence is dropped.
        /// </summary>
        private static CalcArray<V, VA, A, AA> GetTotalAmpEnergy(MultiAxisCalculationSources calSrc,
            IEnumerable<SimpleConverterComponent> components) =>
            MultiAxisCalc.CalcTotalAmpEnergy<V, VA, A, AA, M, MA>(
                GetAmpCapacitorConsideredEnergyMatrix(calSrc, components)
                    .ToCalcMatrix<V, VA, A, AA, M, MA>(CalcItemProperties.SectionAmpEnergyConsideredCapacitor));

        //コンデンサ分を考慮した、複数アンプの小区間エネルギー行列
        private static IEnumerable<IEnumerable<decimal>> GetAmpCapacitorConsideredEnergyMatrix(
            MultiAxisCalculationSources calSrc,
            IEnumerable<SimpleConverterComponent> components) => calSrc.Zip(components,
            (src, component) =>
                GetAmpCapacitorConsideredEnergies(src.AmpOutputEnergies.GetOr(Enumerable.Empty<decimal>),
                    component.Amp.CapacitorCharging)).Select(array => array.Select(value => value.ToDecimal()));

        /// <summary>
        /// The amp's capacitor charging energy first yields the chargeable energy per section,
        /// which then adjusts that amp's output energies; the false flag matches the non-boost path
        /// that calls this.
        /// </summary>
        private static CalcArray<V, VA, A, AA> GetAmpCapacitorConsideredEnergies(IEnumerable<decimal> ampOutputEnergies,
            decimal capacitor)
        {
            var outputEnergies =
                ampOutputEnergies.ToCalcArray<V, VA, A, AA>(CalcItemProperties.SectionAmpEnergy);
            var capacitorChargingEnergy = capacitor
                .ToCalcValue<V, VA>(CalcItemProperties.AmpCapacitorChargingEnergy);
            return ElectromagnetismCalc.AmpCapacitorConsideredEnergies<V, VA, A, AA>(outputEnergies,
                ElectromagnetismCalc.AmpCapacitorChargeableEnergies<V, VA, A, AA>(capacitorChargingEnergy, outputEnergies,
                    false));
        }

        /// <summary>
        /// Used only on the boost path, hence the true flags: the regenerative part of the summed
        /// energies and the capacitor's chargeable share of it are combined into what the resistors
        /// must absorb.
        /// </summary>
        private static CalcArray<V, VA, A, AA> GetResistorConsumingEnergies(CalcArray<V, VA, A, AA> totalAmpEnergies,
            CalcValue<V, VA> capacitorCharging)
        {
            var energies = ElectromagnetismCalc.RegenerativeEnergies<V, VA, A, AA>(totalAmpEnergies, true);
            var chargingEnergies = ElectromagnetismCalc.AmpCapacitorChargeableEnergies<V, VA, A, AA>(capacitorCharging,
                totalAmpEnergies, true);
            return ElectromagnetismCalc.RegenerativeResistorConsumingEnergies<V, VA, A, AA>(energies, chargingEnergies,
                true);
        }

        /// <summary>
        /// A zero AveragePower skips the peak capacity calculation and judges zero against zero, so
        /// maxRegenerative has no effect in that case.
        /// </summary>
        private Result GetPeakLoadRateResult(CalcValue<V, VA> maxRegenerative,
            IEnumerable<RegenerativeResistor> resistors)
        {
            // 複数軸の回生平均電力が0Wの場合は、最大回生電力も0Wとする
            if (AveragePower == 0)
                return ResultHelper.JudgeResult(decimal.Zero, decimal.Zero);

            // Peak capacity is derived from AveragePower, the named resistors and
            // MaximumRatingMargin, and the largest regenerative power is judged against it.
            var regenerativeCapacity = MultiAxisCalc.CalcPeakRegenerativeCapacity<V, VA>(AveragePower, resistors,
                SimpleConverter.MaximumRatingMargin);
            return ResultHelper.JudgeResult(maxRegenerative.ToDecimal(), regenerativeCapacity.ToDecimal());
        }
    }
}
