/*
 * Builds the results of a multi-axis power calculation. It creates lazily evaluated energy-saving
 * info lists and lazily built time/power (and input current) plot maps drawn as step waveforms. It
 * also selects regenerative resistor options for the amp components of a simple converter until
 * the regenerative capacity covers the given average and peak power. In that search,
 * CreateSimpleConverterComponentWithOption first checks whether one option is enough. If so,
 * SearchSingleOption tries options from the smallest up; if not, SearchMultiOption puts the
 * largest option into one more component and repeats. Both rely on UpdateComponents to place an
 * option and IsSelectionComplete, via CreateRegenerativeCapacity, to test it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyneRia.Extensions;
using CCalc = Calculation;
using CData = Calculation.Data;
using MD = ModelService.Component.MotorDriveSelection;
using MU = SyneRia.Extensions;
using MM = ModelService.Component.MModel;
using MR = ModelService.Component.Result;
using ModelService.Component;
using ModelService.Component.Mechanism;
using ModelService.Calculation.Results;

namespace ModelService.Calculation
{
    /// <summary>
    /// 多軸電力計算のヘルパークラス
    /// </summary>
    public static class MultiAxisCalculationHelper
    {
        /// <summary>
        /// Reads the two peak infos from results only when the Lazy's Value is first requested, not
        /// when this method runs.
        /// </summary>
        internal static Lazy<IEnumerable<EnergySavingInfo>> CreateEnergySavingInfos<V, VA, A, AA, M, MA>(CommonBusResults<V, VA, A, AA, M, MA> results)
            where VA : CCalc.IValueAdapter<V>, new()
            where A : IList<CCalc.CalcValue<V, VA>>
            where AA : CCalc.IArrayAdapter<V, VA, A>, new()
            where M : IList<CCalc.CalcArray<V, VA, A, AA>>
            where MA : CCalc.IMatrixAdapter<V, VA, A, AA, M>, new()
        {
            return new Lazy<IEnumerable<EnergySavingInfo>>(() => new[] { results.PeakPowerRunningEnergySavingInfo, results.PeakRegenerativeEnergySavingInfo });
        }

        /// <summary>
        /// electricEnergy.Value is read inside the factory, so the electric energy calculation is
        /// deferred until this Lazy is evaluated too.
        /// </summary>
        internal static Lazy<IEnumerable<EnergySavingInfo>> CreateEnergySavingInfos<V, VA, A, AA>(Lazy<ElectricEnergyResults<V, VA, A, AA>> electricEnergy)
            where VA : CCalc.IValueAdapter<V>, new()
            where A : IList<CCalc.CalcValue<V, VA>>
            where AA : CCalc.IArrayAdapter<V, VA, A>, new()
        {
            return new Lazy<IEnumerable<EnergySavingInfo>>(() => new[] { electricEnergy.Value.ElectricEnergySavingInfo });
        }

        public static IEnumerable<EnergySavingInfo> CreateUncalculatedInfos()
        {
            // A one-element status sequence; the decimal instantiation of the generic results type
            // is only the route to its static placeholder info.
            return new[] { ElectricEnergyResults<decimal, CCalc.DecimalAdapter, CCalc.DecimalArray, CCalc.DecimalArrayAdapter>.UncalculatedElectricEnergySavingInfo };
        }

        public static IEnumerable<EnergySavingInfo> CreateCalculatingInfos()
        {
            return new[] { ElectricEnergyResults<decimal, CCalc.DecimalAdapter, CCalc.DecimalArray, CCalc.DecimalArrayAdapter>.CalculatingElectricEnergySavingInfo };
        }

        public static IEnumerable<EnergySavingInfo> CreateErrorInfos()
        {
            return new[] { ElectricEnergyResults<decimal, CCalc.DecimalAdapter, CCalc.DecimalArray, CCalc.DecimalArrayAdapter>.ErrorElectricEnergySavingInfo };
        }

        /// <summary>
        /// Plots the total power of all axes against the first axis's AbsTime, so the axes are
        /// expected to share one time base; First throws if calSrc is empty. The false argument
        /// makes the Lazy non-thread-safe, so it must not be evaluated from several threads at
        /// once.
        /// </summary>
        internal static Lazy<StandardValuePointsMap<SpecificationType>> CreateLazyPlots(MultiAxisCalculationSources calSrc)
        {
            return new Lazy<StandardValuePointsMap<SpecificationType>>(() =>
            {
                // 各軸の受電電力の合計値を求める
                IEnumerable<decimal> sumPowers = MU.IEnumerableExtensions.Cons<decimal>(
                    MU.IEnumerableExtensions.Cons<decimal>(decimal.Zero, calSrc
                        .Select(ax => ax.Powers)
                        .SumSequence((src, dst) => src + dst)
                        .ConvertStepWaveform()),
                    decimal.Zero);

                // Prepending zero and doubling turns AbsTime [1,2] into [0,0,1,1,2,2]; with the
                // power sequence starting [0,p1,p1,p2,p2], Zip pairs (0,0),(0,p1),(1,p1),(1,p2): a
                // vertical jump at each time followed by a flat hold.
                IEnumerable<decimal> times = MU.IEnumerableExtensions.Cons<decimal>(decimal.Zero, calSrc.First().AbsTime)
                    .ConvertStepWaveform();

                // Zip stops at the shorter of the two sequences, so any extra trailing elements in
                // either one are dropped.
                var points = times.Zip(sumPowers, (x, y) => new StandardValuePoint(new StandardValue(x), new StandardValue(y)));

                var map = new StandardValuePointsMap<SpecificationType>();
                map.Add(SpecificationType.Output, points);
                return map;
            }, false);
        }

        /// <summary>
        /// Same output plot as the overload above, plus a second curve for the given input currents
        /// stored under SpecificationType.Current.
        /// </summary>
        internal static Lazy<StandardValuePointsMap<SpecificationType>> CreateLazyPlots(MultiAxisCalculationSources calSrc, IEnumerable<decimal> inputCurrents)
        {
            return new Lazy<StandardValuePointsMap<SpecificationType>>(() =>
            {
                // 各軸の受電電力の合計値を求める
                IEnumerable<decimal> sumPowers = MU.IEnumerableExtensions.Cons<decimal>(
                    MU.IEnumerableExtensions.Cons<decimal>(decimal.Zero, calSrc
                        .Select(ax => ax.Powers)
                        .SumSequence((src, dst) => src + dst)
                        .ConvertStepWaveform()),
                    decimal.Zero);

                // Pads and doubles the currents exactly like the powers, so both curves line up
                // with the same times sequence.
                IEnumerable<decimal> paddedInputCurrents = MU.IEnumerableExtensions.Cons<decimal>(
                    MU.IEnumerableExtensions.Cons<decimal>(decimal.Zero, inputCurrents.ConvertStepWaveform()),
                    decimal.Zero);

                IEnumerable<decimal> times = MU.IEnumerableExtensions.Cons<decimal>(decimal.Zero, calSrc.First().AbsTime)
                    .ConvertStepWaveform();

                var map = new StandardValuePointsMap<SpecificationType>();
                map.Add(SpecificationType.Output, times.Zip(sumPowers, (x, y) => new StandardValuePoint(new StandardValue(x), new StandardValue(y))));
                map.Add(SpecificationType.Current, times.Zip(paddedInputCurrents, (x, y) => new StandardValuePoint(new StandardValue(x), new StandardValue(y))));

                return map;
            }, false);
        }

        /// <summary>
        /// Repeats every value once, e.g. [a,b] becomes [a,a,b,b], so each sample yields the two
        /// points of a step edge. The sequence is produced lazily.
        /// </summary>
        private static IEnumerable<decimal> ConvertStepWaveform(this IEnumerable<decimal> vals)
        {
            foreach (var val in vals) {
                yield return val;
                yield return val;
            }            
        }

        /// <summary>
        /// オプションを設定しない簡易コンバータコンポーネントを作成します。
        /// 計算前用です。
        /// </summary>
        /// <param name="name">コンポーネント表示名</param>
        /// <param name="amp">アンプ情報</param>
        /// <param name="isUsedOtherCompanyMotor">他社ACサーボモータを使用するフラグ</param>
        /// <returns></returns>
        public static SimpleConverterComponent CreateSimpleConvereterComponentWithoutOption(string name, MM.AmpInfo amp, bool isUsedOtherCompanyMotor)
        {
            // Uses the amp's built-in brake when it has one; otherwise it uses the
            // NoneBuiltinRegenerativeBrake placeholder, so Resistor is never left unset.
            if (amp.HasBuiltinRegenerativeBrake) {
                return new SimpleConverterComponent(name, amp, amp.BuiltinRegenerativeBrake, isUsedOtherCompanyMotor);
            }
            else {
                return new SimpleConverterComponent(name, amp, MM.RegenerativeOptionInfo.NoneBuiltinRegenerativeBrake, isUsedOtherCompanyMotor);
            }
        }

        /// <summary>
        /// オプションを検索し、選定した簡易コンバータコンポーネントをすべて返します。
        /// </summary>
        /// <param name="converter">簡易コンバータ情報</param>
        /// <param name="components">アンプ情報とオプション情報の組み合わせのシーケンス</param>
        /// <param name="averagePower">実効トルクでの当コンバータの回生電力</param>
        /// <param name="peakPower">最大トルクでの当コンバータの回生電力</param>
        /// <returns></returns>
        public static IEnumerable<SimpleConverterComponent> CreateSimpleConverterComponentWithOption(MM.SimpleConverterInfo converter, IEnumerable<SimpleConverterComponent> components, decimal averagePower, decimal peakPower)
        {
            // When neither power is positive, nothing needs absorbing. The method returns an empty
            // sequence, not the input components.
            if (averagePower <= 0 && peakPower <= 0) {
                return Enumerable.Empty<SimpleConverterComponent>();
            }

            // Collects every non-built-in option supported by any amp, largest allowable
            // continuous power first, with ties broken by larger max power. The query is deferred
            // and re-evaluated on each use.
            var options = components.SelectMany(c => c.Amp.SupportOptions.Where(b => b.Name != MD.RegenerativeOptionGroup.Builtin))
                                    .OrderByDescending(op => op.AllowableContinuousPower)
                                    .ThenByDescending(op => op.MaxPower);

            if (options.Any()) {
                // Each candidate is placed into the first eligible component and checked on its
                // own; a single passing option is enough to choose the single-option search.
                if (options.Any(op => IsSelectionComplete(UpdateComponents(components, op), converter, averagePower, peakPower))) {
                    // 一つの回生抵抗で選定できる場合
                    return SearchSingleOption(converter, components, averagePower, peakPower);
                }
                else {
                    // 1つの回生抵抗では選定できない場合
                    // 複数の回生抵抗を使うパターンの選定
                    var max = options.First();

                    // Otherwise the largest option (the first after the descending sort) is
                    // installed, and the search continues for the remaining components.
                    return SearchMultiOption(converter, UpdateComponents(components, max), averagePower, peakPower);
                }
            }

            // Reached when no amp supports any non-built-in option.
            return Enumerable.Empty<SimpleConverterComponent>();
        }

        private static IEnumerable<SimpleConverterComponent> SearchSingleOption(MM.SimpleConverterInfo converter, IEnumerable<SimpleConverterComponent> components, decimal averagePower, decimal peakPower)
        {
            // A component is still open when its resistor is the built-in one or has an empty
            // name. Only open components' options are tried, smallest first, and DistinctBy keeps
            // the first, smallest entry for each name.
            var incompletes = components.Where(c => (c.Resistor.Name == MD.RegenerativeOptionGroup.Builtin) || (c.Resistor.Name.Length == 0));
            // 許容連続回生電力のオプションの小さい順にソートする
            var options = incompletes.SelectMany(c => c.Amp.SupportOptions.Where(b => b.Name != MD.RegenerativeOptionGroup.Builtin))
                                     .OrderBy(op => op.AllowableContinuousPower)
                                     .ThenBy(op => op.MaxPower)
                                     .DistinctBy(op => op.Name);
            // とりあえず単一で選定してみる
            foreach (var option in options) {

                // Each trial starts from the same input components, so a failed option leaves
                // nothing behind for the next one.
                var newComponents = UpdateComponents(components, option);

                // The first, smallest option that passes yields the whole updated component list
                // and ends the search; if none passes, nothing is yielded.
                if (IsSelectionComplete(newComponents, converter, averagePower, peakPower)) {
                    foreach (var result in newComponents) {
                        yield return result;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Each call fills one more open component with the largest remaining option, then checks
        /// again with the components produced so far.
        /// </summary>
        private static IEnumerable<SimpleConverterComponent> SearchMultiOption(MM.SimpleConverterInfo converter, IEnumerable<SimpleConverterComponent> components, decimal averagePower, decimal peakPower)
        {
            var incompletes = components.Where(c => (c.Resistor.Name == MD.RegenerativeOptionGroup.Builtin) || (c.Resistor.Name.Length == 0));
            // 許容連続回生電力のオプションの大きい順にソートする
            var options = incompletes.SelectMany(c => c.Amp.SupportOptions.Where(b => b.Name != MD.RegenerativeOptionGroup.Builtin))
                                     .OrderByDescending(op => op.AllowableContinuousPower)
                                     .ThenByDescending(op => op.MaxPower);

            // Once one more option would complete the selection, the smallest such option is
            // picked through SearchSingleOption.
            if (options.Any(op => IsSelectionComplete(UpdateComponents(components, op), converter, averagePower, peakPower))) {
                // 一つの回生抵抗で選定できる場合
                foreach (var result in SearchSingleOption(converter, components, averagePower, peakPower)) {
                    yield return result;
                }
            }
            else {
                // Still short of capacity: install the largest option into the next open component
                // and go one level deeper.
                if (incompletes.Count() >= 1 && options.Any()) {

                    var max = options.First();

                    foreach (var result in SearchMultiOption(converter, UpdateComponents(components, max), averagePower, peakPower)) {
                        yield return result;
                    }
                }
                else {
                    // With no open component or option left, the components are yielded as they
                    // stand, even though the capacity check has not passed.
                    foreach (var result in components) {
                        yield return result;
                    }
                }
            }
        }

        // 簡易コンバータに選定したオプションを入れ込んで選定が通るかだけを調べる
        private static bool IsSelectionComplete(IEnumerable<SimpleConverterComponent> components,
                                                MM.SimpleConverterInfo converter,
                                                decimal averagePower, decimal peakPower)
        {
            // The peak capacity depends on averagePower as well as on the resistors, so the same
            // components can pass for one load and fail for another.
            var regenerative = components.CreateRegenerativeCapacity(converter, averagePower);

            // 回生電力内に収まっている
            return regenerative.AverageCapacity >= averagePower && regenerative.PeakCapacity >= peakPower;
        }

        // コンポーネントの配列から回生オプションと合致するオプションコンポーネントを上書きして新しいコンポーネント配列を作る
        private static IEnumerable<SimpleConverterComponent> UpdateComponents(IEnumerable<SimpleConverterComponent> components, MM.IRegenerativeOptionInfo option)
        {
            // isFind limits the replacement to the first open component whose amp lists the option
            // in RegenerativeBrakes; all other components pass through unchanged. If none match,
            // the output equals the input. The cast throws InvalidCastException if option is not a
            // RegenerativeOptionInfo.
            bool isFind = false;
            foreach (var component in components) {
                if (!isFind && component.Amp.RegenerativeBrakes.Contains(option.Name) && ((component.Resistor.Name == MD.RegenerativeOptionGroup.Builtin) || (component.Resistor.Name.Length == 0))) {
                    isFind = true;
                    yield return new SimpleConverterComponent(component.Name, component.Amp, (MM.RegenerativeOptionInfo)option, component.IsUsedOtherCompanyMotor);
                }
                else {
                    yield return component;
                }
            }
        }

        internal static IEnumerable<string> CreateMultiAxisAmpResultWarningMessage(MotorizeKeyMultiAxisAmp candidate, IEnumerable<MD.ConditionGroupList> axisConditionList)
        {
            // The overload protection message key is always yielded first, whatever the candidate.
            yield return "MSG_OverloadProtection";

            if (candidate.GetResultSameDriveModelName() == MR.Result.Warning) {
                yield return "MSG_DifferentMultiAxisAmpModel";
            }

            // One shared message covers a warning from either the waterproof or the dustproof
            // check.
            if ((MD.ConditionGroupListHelper.GetResultSameWaterproof(axisConditionList) == MR.Result.Warning) || (MD.ConditionGroupListHelper.GetResultSameDustproof(axisConditionList) == MR.Result.Warning)) {
                yield return "MSG_DifferentDriveCondition";
            }
        }

        internal static IEnumerable<string> CreateMultiAxisAmpResultInfoMessage(MotorizeKeyMultiAxisAmp candidate)
        {
            // The info message is only produced when the drive series runs on a 200 supply
            // voltage.
            if (candidate.TargetAmpKey.DriveSeries.PowerSupplyVoltage == 200) {
                yield return "MSG_PowerSupplyInformation";
            }
        }

        internal static IEnumerable<string> CreateSimpleConverterResultInfoMessage(IEnumerable<SimpleConverterComponent> components, IEnumerable<string> errs)
        {
            // Selects components that use an added option, meaning the resistor name is neither
            // built-in nor empty.
            var extraResistorAmp = components.Where(c => c.Resistor.Name != MD.RegenerativeOptionGroup.Builtin)
                                             .Where(c => c.Resistor.Name.Length > 0);

            if (extraResistorAmp.Any()) {
                // For amps A and B with options R1 and R2 this builds
                // "@MSG_NecessaryRegenerativeOptions`A:R1\nB:R2"; the check below trims the last
                // newline.
                var str = "@" + "MSG_NecessaryRegenerativeOptions" + "`";
                foreach (var amp in extraResistorAmp) {
                    str += amp.Name + ":" + amp.Resistor.Name + "\n";
                }

                if (str.Last() == '\n') {
                    str = str.Substring(0, str.Length - 1);
                }

                // The regenerative options message is placed before the existing errs; when no
                // options were added, errs is returned as is.
                return MU.IEnumerableExtensions.Cons<string>(str, errs);
            }
            else {
                return errs;
            }
        }
    }

    /// <summary>
    /// 簡易コンバータコンポーネントを表します。
    /// </summary>
    public class SimpleConverterComponent
    {
        /// <summary>
        /// コンポーネントを初期化します。
        /// </summary>
        /// <param name="name">表示名</param>
        /// <param name="amp">簡易コンバータ情報</param>
        /// <param name="resistor">簡易コンバータ用オプション</param>
        /// <param name="isUsedOtherCompanyMotor">他社ACサーボモータを使用するフラグ</param>
        public SimpleConverterComponent(string name, MM.AmpInfo amp, MM.RegenerativeOptionInfo resistor, bool isUsedOtherCompanyMotor)
        {
            this.Name = name;
            this.Amp = amp;
            this.Resistor = resistor;
            this.IsUsedOtherCompanyMotor = isUsedOtherCompanyMotor;
        }

        /// <summary>
        /// 表示名を取得します。
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 簡易コンバータ情報を取得します。
        /// </summary>
        public MM.AmpInfo Amp { get; }

        /// <summary>
        /// 簡易コンバータ用オプションを取得します。
        /// </summary>
        public MM.RegenerativeOptionInfo Resistor { get; }

        /// <summary>
        /// 他社ACサーボモータを使用する場合は<c>true</c>。
        /// </summary>
        public bool IsUsedOtherCompanyMotor { get; }

        /// <summary>
        /// 並列接続台数を計算します。
        /// </summary>
        /// <param name="isBoostTypeSimpleConverter">直流リンク用簡易コンバーター(ブースタ型)を使用する場合は<c>true</c>、<c>false</c>の場合は単一接続にして台数制限を適用させない。</param>
        /// <returns>並列接続台数</returns>
        public int GetAmpCount(bool isBoostTypeSimpleConverter)
        {
            // A boost-type converter counts every connectable amp in parallel; any other type
            // counts as a single unit, so no unit limit applies.
            if (isBoostTypeSimpleConverter) {
                return Amp.ConnectableMotorCount;
            }
            else {
                return 1;
            }
        }
    }

    internal static class SimpleConverterComponentHelper
    {
        /// <summary>
        /// Every component with a non-empty resistor name counts, built-in ones included. The
        /// average capacity comes from the continuous powers and the average margin; the peak
        /// capacity comes from averagePower, the resistors and the peak margin.
        /// </summary>
        internal static RegenerativeCapacity CreateRegenerativeCapacity(this IEnumerable<SimpleConverterComponent> components, MM.SimpleConverterInfo simpleConverter, decimal averagePower)
        {
            var amps = components.Where(c => c.Resistor.Name.Length > 0);
            var resistors = amps.Select(c => new CData.RegenerativeResistor(c.Resistor.AllowableContinuousPower, c.Resistor.MaxPower));
            var resistorsFour = CCalc.CalcArrayExtensions.ToCalcArray<decimal, CCalc.DecimalAdapter, CCalc.DecimalArray, CCalc.DecimalArrayAdapter>(resistors.Select(r => r.PermissiblePower), CCalc.CalcItemProperties.AllowableContinuousPower);

            var averageCapacity = CCalc.MultiAxisCalc.CalcPermissibleRegenerativePower(resistorsFour, new CCalc.CalcValue<decimal, CCalc.DecimalAdapter>(simpleConverter.AverageRegenerativeMargin));
            var peakCapacity = CCalc.MultiAxisCalc.CalcPeakRegenerativeCapacity(new CCalc.CalcValue<decimal, CCalc.DecimalAdapter>(averagePower), resistors, new CCalc.CalcValue<decimal, CCalc.DecimalAdapter>(simpleConverter.PeakRegenerativeMargin));

            return new RegenerativeCapacity(averageCapacity.ToDecimal(), peakCapacity.ToDecimal());
        }
    }

    /// <summary>
    /// Holds the two results that IsSelectionComplete compares against the required average and
    /// peak power.
    /// </summary>
    internal struct RegenerativeCapacity
    {
        internal RegenerativeCapacity(decimal average, decimal peak)
        {
            this.AverageCapacity = average;
            this.PeakCapacity = peak;
        }

        internal decimal AverageCapacity { get; }
        internal decimal PeakCapacity { get; }
    }
}
