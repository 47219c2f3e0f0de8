/*
 * Selects drive components for a multi-axis group: common converters, multi-axis amplifiers,
 * simple converters and multifunction converters. Each public search method evaluates candidates
 * with the decimal value types and wraps the outcome in a GroupCalculationResult. Every result
 * also carries a Lazy<CalcHistory>. When that is read, it runs the same generic calculation again
 * with the Historical value types and a live CalcHistory, so the step-by-step record is built only
 * on demand. On that second pass the calculation method returns a CalculationResultForCalcHistory,
 * whose CalcHistory.Value is what the lazy yields; running out of memory there gives a history
 * flagged outOfMemory instead of an exception.
 */
using System;
using System.Linq;
using static Calculation.CalcValueExtensions;
using System.Collections.Generic;
using SyneRia.Core;
using ModelService.Calculation.Results;
using ModelService.Component;
using ModelService.Component.MModel;
using ModelService.Component.Unit;
using Calculation;
using Calculation.History;

namespace ModelService.Calculation
{
    /// <summary>
    /// Stateless extension methods. The six type parameters V, VA, A, AA, M and MA select the
    /// value, array and matrix representation and their adapters, so one method body serves both
    /// the plain decimal results and the history pass.
    /// </summary>
    public static class MultiAxisCalculation
    {
        /// <summary>
        /// Convertherを検索する
        /// </summary>
        public static IEnumerable<GroupCalculationResult> SearchOptimumConverter(
            this IEnumerable<ModelService.Component.MotorizeKeyCommonConverter> candidates, MultiAxisCalculationSources calSrc, IEnumerable<IDriveInfo> drives)
        {
            // The bus results depend only on calSrc, so they are built once here and shared by
            // every candidate in the loop rather than rebuilt per candidate.
            var busResults = new CommonBusResults<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter,
                DecimalMatrix, DecimalMatrixAdapter>(calSrc, Option<IEnumerable<decimal>>.None);
            // Iterator method: nothing is computed until the caller enumerates, and each candidate
            // is evaluated only when the next result is requested.
            foreach (var candidate in candidates)
            {
                // With Option.None the generic method takes its no-history branch, which always
                // builds a GroupCalculationResult, so this cast holds.
                var result  = (GroupCalculationResult)CreateResultCommonConverter(candidate, busResults, calSrc, drives, Option<CalcHistory>.None);
                yield return result;

                // The Ok result is yielded before the loop stops, so the sequence holds every
                // failing candidate in order followed by the first passing one; if none passes,
                // every candidate's result appears.
                if (result.Result == Component.Result.Result.Ok) { break; }
            }
        }
        
        /// <summary>
        /// Shared by the decimal search and the history pass; whether calcHistory holds a value
        /// decides which kind of result comes back.
        /// </summary>
        private static ICalculationResult CreateResultCommonConverter<
            V, VA, A, AA, M, MA>(
            this ModelService.Component.MotorizeKeyCommonConverter candidate, CommonBusResults<V, VA, A, AA, M, MA> power
            , MultiAxisCalculationSources calSrc, IEnumerable<IDriveInfo> drives, Option<CalcHistory> calcHistory)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>>
            where AA : IArrayAdapter<V, VA, A>, new() where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
        
        {
            // drives must contain at least one entry, since First throws on an empty sequence;
            // only the first drive's series name goes into the converter data.
            var cnvData = new CommonConverterData<V, VA>(candidate, drives.First().SeriesName); 
            var cnvResults = new CommonConverterResults<V, VA, A, AA, M, MA>(cnvData, power, drives, calSrc.ThresholdSettings, calcHistory);
            
            // Without a history the full group result is built. With one, the same history
            // instance that was handed to the converter results is wrapped and returned, and the
            // caller reads it back through CalcHistory.Value.
            ICalculationResult result = calcHistory.Match<ICalculationResult>(
                () => CreateResultCommonConverterWithoutHistory(candidate, power, cnvResults, calSrc, drives),
                    (history) => new CalculationResultForCalcHistory(new Lazy<CalcHistory>(() => history, false)));
            return result;
        }

        /// <summary>
        /// Assembles the displayed result from bus and converter results that are already computed;
        /// the four null arguments leave slots that this converter type does not fill.
        /// </summary>
        private static GroupCalculationResult CreateResultCommonConverterWithoutHistory<
            V, VA, A, AA, M, MA>(
            ModelService.Component.MotorizeKeyCommonConverter candidate, CommonBusResults<V, VA, A, AA, M, MA> power
            , CommonConverterResults<V, VA, A, AA, M, MA> cnvResults, MultiAxisCalculationSources calSrc, IEnumerable<IDriveInfo> drives)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>>
            where AA : IArrayAdapter<V, VA, A>, new() where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
        {
            // 演算結果1行
            var entireResult = cnvResults.EntireResult;

            // マルチ軸計算用ソースの計算
            var calcSource = new MultiAxisCalculationSource(power.SegmentOutputs.Select(p=>p.ToDecimal()),Option<IEnumerable<decimal>>.None,calSrc.TotalRegenerativePowers,
                power.Times.Select(t=>t.ToDecimal()),calSrc.SelectMany(src=>src.MotorCurrentCalculationSources));

            // 演算結果作成
            var result = new GroupCalculationResult(candidate, entireResult, candidate.ModelName,
                power.PeakPowerNumericInfo, cnvResults.PeakPowerRateDataBarInfo, power.RmsPowerNumericInfo,
                cnvResults.RmsPowerRateDataBarInfo, null, null, null, null, cnvResults.CombinationErrors,
                MultiAxisCalculationHelper.CreateLazyPlots(calSrc),
                candidate.CreateCalcHistoryForConvertor(calSrc, drives),
                MultiAxisCalculationHelper.CreateEnergySavingInfos(power), calcSource);
            return result;
        }

        /// <summary>
        /// Builds the deferred history for a common converter. Unlike the other history builders,
        /// the CalcHistory and the Historical bus results are created now, when the decimal result
        /// is assembled. Only the converter calculation waits for the first read of the Lazy.
        /// </summary>
        private static Lazy<CalcHistory> CreateCalcHistoryForConvertor(
            this ModelService.Component.MotorizeKeyCommonConverter candidate, MultiAxisCalculationSources source, IEnumerable<IDriveInfo> drives)
        {
            var calcHistory = new CalcHistory().AsOption();
            var busResult =
                new CommonBusResults<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter,
                    HistoricalMatrix, HistoricalMatrixAdapter>(source, Option<IEnumerable<decimal>>.None);
            // isThreadSafe is false, so the Lazy does no locking and its first read belongs on a
            // single thread.
            return new Lazy<CalcHistory>(() =>
            {
                try
                {
                    // Passing a filled calcHistory makes the generic method return a
                    // CalculationResultForCalcHistory, whose lazy simply hands back the captured
                    // instance.
                    return CreateResultCommonConverter<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter, HistoricalMatrix, HistoricalMatrixAdapter>(candidate, busResult, source, drives, calcHistory).CalcHistory.Value;
                }
                catch (OutOfMemoryException)
                {
                    // An OutOfMemoryException during the history pass becomes a history marked
                    // outOfMemory, so the decimal result can still be shown; other exceptions
                    // propagate out of Value.
                    return new CalcHistory(outOfMemory: true);
                }
            }, false);
        }
        
        /// <summary>
        /// アンプの決定
        /// </summary>
        public static GroupCalculationResult SearchOptimumMultiAxisAmp(this MotorizeKeyMultiAxisAmp candidate,
            MultiAxisCalculationSources calSrc, bool isParent)
        {
          
            // Evaluates a single amplifier rather than a sequence; the cast holds because the
            // no-history branch always builds a GroupCalculationResult.
            return (GroupCalculationResult) CreateResultMultiAxisAmp<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter, DecimalMatrix, DecimalMatrixAdapter>(candidate, calSrc, isParent, Option<CalcHistory>.None);
        }

        /// <summary>
        /// Computes bus power figures using the candidate's reverse efficiencies, runs the
        /// regenerative calculation only when isParent is true, applies the amplifier selection
        /// conditions, and then returns either the group result or the wrapped history.
        /// </summary>
        private static ICalculationResult CreateResultMultiAxisAmp<V, VA, A, AA, M, MA>(this MotorizeKeyMultiAxisAmp candidate,
            MultiAxisCalculationSources calSrc, bool isParent, Option<CalcHistory> calcHistory) where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>>
            where AA : IArrayAdapter<V, VA, A>, new() where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
        {
          // Derating values come from the target amplifier's drive info together with the ambient
          // temperature and altitude. They are shared by the regenerative calculation and its
          // load-rate bar.
          var reduceRating = new ReduceRatingValues(candidate.TargetAmpKey.DriveInfo, calSrc.Temperature, calSrc.Altitude).AsOption();
          var commonBusResults = new CommonBusResults<V, VA, A, AA, M, MA>(calSrc, candidate.ReverseEfficiencies);
            
            // ヒストリー追加
            calcHistory.Do(history =>
            {
                // On the history pass these nine bus items are recorded in this fixed order,
                // before the regenerative results are constructed with the same history option.
                history.AddCalcs(commonBusResults.SegmentOutputs);
                history.AddCalcs(commonBusResults.RmsPower);
                history.AddCalcs(commonBusResults.PeakPower);
                history.AddCalcs(commonBusResults.PeakPowerRunning);
                history.AddCalcs(commonBusResults.PeakRegeneration);
                history.AddCalcs(commonBusResults.AveragePower);
                history.AddCalcs(commonBusResults.AveragePowerNotCommon);
                history.AddCalcs(commonBusResults.PeakPowerRunningNotCommon);
                history.AddCalcs(commonBusResults.PeakRegenerationNotCommon);
            });


            // Materialised once because the array feeds both the maximum below and the result
            // source.
            var power = calSrc.TotalRegenerativePowers.ToArray();
            // Max throws on an empty sequence, so TotalRegenerativePowers needs at least one
            // point. The largest Y value becomes the maximum regenerative power; for example,
            // points with Y of 120, 340 and 90 give 340.
            var maxRegenerative = power.Max(sp => sp.Y.Value).ToCalcValue<V, VA>(CalcItemProperties.MaxRegenerativePower);
            // When the bus results have no segment energies, this falls back to the default value
            // of the array type.
            var ampOutputEnergies = commonBusResults.SegmentEnergies.GetOr(() => default(CalcArray<V, VA, A, AA>));
           
            // 各アンプの情報を演算する
            var regenerativeResults = isParent.AsOption(() => new RegenerativeResultsSv<V, VA, A, AA>(candidate.TargetAmpKey, new ServoData<V, VA>(candidate.TargetAmpKey),ampOutputEnergies, commonBusResults.Times, commonBusResults.CycleTime, maxRegenerative, calSrc.ThresholdSettings.RegenerativeLoadRate, calcHistory, reduceRating));
            
            // 演算結果ソース
            var calcResultSrc = new MultiAxisCalculationSource(commonBusResults.SegmentOutputs.Select(p=>p.ToDecimal()).ToArray(), ampOutputEnergies.Select(e=>e.ToDecimal()).AsOption(),power,
                commonBusResults.Times.Select(t=>t.ToDecimal()).ToArray(), calSrc.SelectMany(src=>src.MotorCurrentCalculationSources));

            //Amp選定条件
            var multiAxisAmpResults = new MultiAxisAmpResults<V, VA, A, AA>(candidate, calSrc.AxisConditionList, regenerativeResults);
            
            // When regenerative results exist, the reported candidate gets the selected
            // regenerative option added, and the regenerative power, load-rate bar and option name
            // are filled. For a non-parent amplifier those three slots are null and the candidate
            // is reported unchanged.
            var result = calcHistory.Match<ICalculationResult>(() =>new GroupCalculationResult(regenerativeResults.Return(reg=>candidate.AddRegenerativeOption(reg.SelectedOption.Name),candidate), multiAxisAmpResults.EntireResult, candidate.ModelName,  commonBusResults.PeakPower.CreateNumericInfo(UnitUtility.UnitType.Power), null,
                commonBusResults.RmsPower.CreateNumericInfo(UnitUtility.UnitType.Power), null, regenerativeResults.Return(reg=>reg.PowerNumericInfo, null),
                regenerativeResults.Return(reg => reg.CreateLoadRateDataBarInfo(reduceRating), null), regenerativeResults.Return(reg=>reg.SelectedOption.Name, null), 
                MultiAxisCalculationHelper.CreateMultiAxisAmpResultWarningMessage(candidate, calSrc.AxisConditionList), 
                MultiAxisCalculationHelper.CreateMultiAxisAmpResultInfoMessage(candidate),
                 MultiAxisCalculationHelper.CreateLazyPlots(calSrc), candidate.CreateCalcHistoryForMultiAxisAmp(calSrc, isParent),
                MultiAxisCalculationHelper.CreateEnergySavingInfos(commonBusResults), calcResultSrc), history => new CalculationResultForCalcHistory(new Lazy<CalcHistory>(()=> history, false)));
            return result;
        }
        
        /// <summary>
        /// Everything, including the fresh CalcHistory, is created inside the lambda, so nothing
        /// runs until Value is first read.
        /// </summary>
        private static Lazy<CalcHistory> CreateCalcHistoryForMultiAxisAmp(this MotorizeKeyMultiAxisAmp candidate, MultiAxisCalculationSources source, bool isParent)
        {
            return new Lazy<CalcHistory>(() =>
            {
                try
                {
                    return CreateResultMultiAxisAmp<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter, HistoricalMatrix, HistoricalMatrixAdapter>(candidate, source , isParent, new CalcHistory().AsOption()).CalcHistory.Value;
                }
                catch (OutOfMemoryException)
                {
                    return new CalcHistory(outOfMemory: true);
                }
            }, false);
        }

        /// <summary>
        /// 簡易コンバータの検索
        /// </summary>
        public static IEnumerable<GroupCalculationResult> SearchOptimumSimpleConverter(
            this IEnumerable<ModelService.Component.MotorizeKeySimpleConverter> candidates,
            MultiAxisCalculationSources calSrc, IEnumerable<SimpleConverterComponent> components)
        {
            // Same early-stop contract as the common converter search: failing candidates are
            // yielded in order, and the first Ok one ends the sequence.
            foreach (var candidate in candidates)
            {
                var result  = (GroupCalculationResult)CreateResultSimpleConverter<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter, DecimalMatrix, DecimalMatrixAdapter>(candidate, calSrc, components, Option<CalcHistory>.None);
                yield return result;

                if (result.Result == Component.Result.Result.Ok) { break; }
            }
        }

        /// <summary>
        /// Calculates the simple converter load with the given components and retries with
        /// option-equipped components if the load rate fails. It then records the components
        /// actually used on the candidate.
        /// </summary>
        private static ICalculationResult CreateResultSimpleConverter<V, VA, A, AA, M, MA>(
            this ModelService.Component.MotorizeKeySimpleConverter candidate, MultiAxisCalculationSources calSrc,
            IEnumerable<SimpleConverterComponent> components, Option<CalcHistory> calcHistory)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
        {
            // 共通バス情報作成
            var commonBusResults = new CommonBusResults<V, VA, A, AA, M, MA>(calSrc);
            // As in the amplifier calculation, the power points must be non-empty for Max to
            // succeed.
            var power = calSrc.TotalRegenerativePowers.ToArray();
            var maxRegenerative = power.Max(sp => sp.Y.Value).ToCalcValue<V, VA>(CalcItemProperties.MaxRegenerativePower);

            // components must not be empty; derating is taken from the first component's amplifier
            // only.
            var reduceRating = new ReduceRatingValues(components.First().Amp, calSrc.Temperature, calSrc.Altitude).AsOption();
            
            var simpleCnvResults = new SimpleConverterResults<V, VA, A, AA, M, MA>(candidate,
                calSrc, components, commonBusResults.CycleTime, maxRegenerative, reduceRating); 
           
            // resultComponents starts as the given components and is replaced only by the retry
            // below. It decides which components appear in the info message and are stored on the
            // candidate.
            var resultComponents = components;
            var candidateComponentsWithOption = MultiAxisCalculationHelper.CreateSimpleConverterComponentWithOption(candidate.SimpleConverter, components, simpleCnvResults.AveragePower.ToDecimal(), maxRegenerative.ToDecimal());
            // The retry happens only when the first pass gives an Ng load rate and the helper
            // offers at least one option-equipped component set. The helper derives that set from
            // the first pass's average power and the maximum regenerative power. Otherwise the
            // first-pass results stand, even if they failed.
            if (simpleCnvResults.LoadRateResult == Component.Result.Result.Ng && candidateComponentsWithOption.Any())
            {
                resultComponents = candidateComponentsWithOption;
                simpleCnvResults = new SimpleConverterResults<V, VA, A, AA, M, MA>(candidate,
                    calSrc, candidateComponentsWithOption, commonBusResults.CycleTime, maxRegenerative, reduceRating);
            }

            // 演算結果ソース
            var calcResultSrc = new MultiAxisCalculationSource(commonBusResults.SegmentOutputs.Select(p=>p.ToDecimal()),Option<IEnumerable<decimal>>.None, power,
                commonBusResults.Times.Select(t=>t.ToDecimal()), calSrc.SelectMany(src=>src.MotorCurrentCalculationSources));

            // 使用コンポーネントを更新する
            candidate.Components = resultComponents;
            
            // Deferred so the energy results are built only when something reads Value; the
            // history pass below always reads it.
            var electricEnergy = new Lazy<ElectricEnergyResults<V, VA, A, AA>>(()=> new ElectricEnergyResults<V, VA, A, AA>(calSrc, candidate.SimpleConverter.CalculatedCapacitorCharging, commonBusResults.Times));
            
            calcHistory.Do(history =>
            {
                // Clearing first guarantees the history holds only the items added below, in this
                // order.
                history.Clear();
                history.AddSymbols(simpleCnvResults.AverageRatingMargin);
                history.AddCalcs(simpleCnvResults.TotalCapacity);
                history.AddCalcs(simpleCnvResults.AmpCount);
                history.AddCalcs(commonBusResults.SegmentOutputs);
                history.AddCalcs(commonBusResults.RmsPower);
                history.AddCalcs(commonBusResults.PeakPower);
                history.AddCalcs(electricEnergy.Value.ElectricEnergy);
                history.AddCalcs(electricEnergy.Value.ElectricEnergyNotCommon);
                history.AddCalcs(simpleCnvResults.TotalAmpOutputEnergies);

                // Exactly one of the two energy series is recorded: the regenerative energies when
                // the results provide them, otherwise the energy consumed in the resistor.
                if (simpleCnvResults.RegEnergies != null)
                {
                    history.AddCalcs(simpleCnvResults.RegEnergies);
                }
                else
                {
                    history.AddCalcs(simpleCnvResults.ResistorConsumingEnergies);
                }
                history.AddCalcs(simpleCnvResults.AveragePower);
                history.AddCalcs(simpleCnvResults.RegenerativeCapacity);
                history.AddCalcs(simpleCnvResults.LoadRate);
            });
            
            // The info message reflects resultComponents, which may be the retried set. The
            // history lazy is given the original components and repeats the retry decision itself.
            var result = calcHistory.Match<ICalculationResult>(()=>new GroupCalculationResult(candidate, simpleCnvResults.EntireResult, candidate.ModelName,
                commonBusResults.PeakPowerNumericInfo, null,
                commonBusResults.RmsPowerNumericInfo, null, simpleCnvResults.AveragePowerNumericInfo, simpleCnvResults.LoadRateDataBarInfo, null, null, MultiAxisCalculationHelper.CreateSimpleConverterResultInfoMessage(resultComponents, simpleCnvResults.CombinationErrors),
                MultiAxisCalculationHelper.CreateLazyPlots(calSrc),
                candidate.CreateCalcHistoryForSimpleConverter(calSrc, components), MultiAxisCalculationHelper.CreateEnergySavingInfos(electricEnergy), calcResultSrc), (history)=> new CalculationResultForCalcHistory(new Lazy<CalcHistory>(()=> history, false)));
            return result;
        }

        /// <summary>
        /// Rebuilds from the original components on the history pass, and that pass also reassigns
        /// candidate.Components.
        /// </summary>
        private static Lazy<CalcHistory> CreateCalcHistoryForSimpleConverter(this ModelService.Component.MotorizeKeySimpleConverter candidate, MultiAxisCalculationSources source, IEnumerable<SimpleConverterComponent> components)
        {
            return new Lazy<CalcHistory>(() =>
            {
                try
                {
                    return CreateResultSimpleConverter<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter, HistoricalMatrix, HistoricalMatrixAdapter>(candidate, source, components, new CalcHistory().AsOption()).CalcHistory.Value;
                }
                catch (OutOfMemoryException)
                {
                    return new CalcHistory(outOfMemory: true);
                }
            }, false);
        }

        ///<summary>
        /// マルチファンクションドライブ検索
        /// </summary>
        public static IEnumerable<GroupCalculationResult> SearchOptimumMultifunctionConverter(
            this IEnumerable<ModelService.Component.MotorizeKeyMultifunctionConverter> candidates,
            MultiAxisCalculationSources calSrc, IEnumerable<MotorizeKeyInverter> keys)
        {
            // Unlike the other searches, this yields at most one result: the first Ok candidate,
            // or the last candidate's result when none passes. For example, with candidates A, B
            // and C where only B passes, only B's result is returned; if none pass, C's is
            // returned. An empty candidate sequence yields nothing.
            foreach (var candidate in candidates)
            {
                var result = (GroupCalculationResult)CreateResultMultifunctionConverter<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter, DecimalMatrix, DecimalMatrixAdapter>(candidate, calSrc, keys, Option<CalcHistory>.None);
                // candidates.Last() is evaluated on every iteration, so the sequence is enumerated
                // again each time.
                if(result.Result == Component.Result.Result.Ok || candidate == candidates.Last())
                {
                    yield return result;
                    break;
                }
            }
        }

        /// <summary>
        /// Not an extension method, unlike the other calculations. keys must be non-empty because
        /// the first key's Volt is passed to the converter results.
        /// </summary>
        private static ICalculationResult CreateResultMultifunctionConverter<V, VA, A, AA, M, MA>(
            ModelService.Component.MotorizeKeyMultifunctionConverter candidate, MultiAxisCalculationSources calSrc, IEnumerable<MotorizeKeyInverter> keys, Option<CalcHistory> calcHistory)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>>
            where AA : IArrayAdapter<V, VA, A>, new() where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
        {
            // Deferred projection: InverterData objects are created each time the results
            // enumerate it.
            var inverterData = keys.Select(key => new InverterData<V, VA>(key));

            // The bus results are passed to the converter results as an option, alongside the
            // per-source powers and instantaneous powers.
            var commonBusResults = new CommonBusResults<V, VA, A, AA, M, MA>(calSrc, Option<IEnumerable<decimal>>.None);
            // MinVoltage and MaxVoltage are read through Value, so both must be set in the
            // sources. The three converter load-rate thresholds come from the threshold settings.
            var results = new MultifunctionConverterResults<V, VA, A, AA, M, MA>(candidate.MultifunctionConverter, calSrc.Select(a => a.Powers), calSrc.Select(a => a.InstantaneousPowers), commonBusResults.Times,
                commonBusResults.CycleTime, calSrc.MinVoltage.Value, calSrc.MaxVoltage.Value, keys.First().Volt, inverterData, calSrc.ThresholdSettings.ConverterPowerRunningLoadRate,
                calSrc.ThresholdSettings.ConverterRegenerativeLoadRate, calSrc.ThresholdSettings.ConverterThermalLoadRate, commonBusResults.AsOption(), calcHistory);

            // マルチ軸計算用ソースの計算
            var calcResultSrc = new MultiAxisCalculationSource(commonBusResults.SegmentOutputs.Select(p => p.ToDecimal()).ToArray(), Option<IEnumerable<decimal>>.None,null,
                commonBusResults.Times.Select(t => t.ToDecimal()).ToArray(), calSrc.SelectMany(src => src.MotorCurrentCalculationSources));


            // Here currents take the place of the power figures: power-running and regeneration
            // currents with their load-rate bars, plus a thermal load-rate bar. The plots also
            // receive the converter input series.
            var result  = calcHistory.Match<ICalculationResult>(()=>
                new GroupCalculationResult(candidate, results.EntireResult, candidate.ModelName, candidate.MultifunctionConverter.SelectionCondition.Function,
                    candidate.MultifunctionConverter.SelectionCondition.TemperatureDerating, candidate.MultifunctionConverter.Accessories[AccessoryType.Reactor],
                    results.PeakPowerRunningCurrent.CreateNumericInfo(UnitUtility.UnitType.Current),
                    results.PeakPowerRunningLoadRateWithResult.CreateDataBarInfo("GroupConverterPowerRunningLoadRate"),
                    results.PeakRegenerationCurrent.CreateNumericInfo(UnitUtility.UnitType.Current),
                    results.PeakRegenerationLoadRateWithResult.CreateDataBarInfo("GroupConverterRegenerationLoadRate"),
                    results.ElectricThermalLoadRateWithResult.CreateDataBarInfo("GroupConverterThermalLoadRate"),
                    results.CreateWarningMessage(candidate.MultifunctionConverter, calSrc.MaxVoltage.Value),
                    results.InfoMessage,
                    MultiAxisCalculationHelper.CreateLazyPlots(calSrc,  results.ConverterInput.  Select(i => i.ToDecimal())), CreateCalcHistoryForMultifunctionConverter(candidate, calSrc, keys),
                    MultiAxisCalculationHelper.CreateEnergySavingInfos(commonBusResults), calcResultSrc), (history) => new CalculationResultForCalcHistory(new Lazy<CalcHistory>(()=> history, false)));
            return result;
        }
        
        /// <summary>
        /// Same deferred history pattern. The fresh CalcHistory is passed into the converter
        /// results, so the calculation itself records into it.
        /// </summary>
        private static Lazy<CalcHistory> CreateCalcHistoryForMultifunctionConverter(ModelService.Component.MotorizeKeyMultifunctionConverter candidate, MultiAxisCalculationSources source, IEnumerable<MotorizeKeyInverter> keys)
        {
            return new Lazy<CalcHistory>(() =>
            {
                try
                {
                    return CreateResultMultifunctionConverter<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter, HistoricalMatrix, HistoricalMatrixAdapter> (candidate, source, keys, new CalcHistory().AsOption()).CalcHistory.Value;
                }
                catch (OutOfMemoryException)
                {
                    return new CalcHistory(outOfMemory: true);
                }
            }, false);
        }
    }
}
