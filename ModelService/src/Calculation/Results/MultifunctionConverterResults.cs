/*
 * Computes a converter's selection results from per-axis segment powers and instantaneous powers,
 * and judges them against its ratings. The public constructor checks capacity, adds info messages,
 * builds per-axis power matrices, and turns them into total inverter input powers. It then derives
 * converter input currents, peak currents, load rates and an electronic thermal result, and
 * attaches pass/fail results from the threshold settings. When a calculation history is supplied,
 * the constructor records the converter's constants and every intermediate value into it.
 * EntireResult, the info builders and the warning helper then read the stored properties without
 * recalculating anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModelService.Component.MModel;
using ModelService.Component.Result;
using SyneRia.Core;
using ModelService.Component.Unit;
using SyneRia.Extensions;
using Calculation;
using Calculation.History;

namespace ModelService.Calculation.Results
{
    /// <summary>
    /// Holds the results for one converter. Every property is set once in the constructor and never
    /// changed afterwards.
    /// </summary>
    internal class MultifunctionConverterResults<V, VA, A, AA, M, MA> : IResults
        where VA : IValueAdapter<V>, new()
        where A : IList<CalcValue<V, VA>>
        where AA : IArrayAdapter<V, VA, A>, new()
        where M : IList<CalcArray<V, VA, A, AA>>
        where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
    {
        /// <summary>
        /// Single-axis form: one inverter without a common bus. The segment powers are the motor
        /// output powers, and the instantaneous powers are velocity times torque at the start and
        /// at the end of each segment, in pairs, as the single-axis calculation source holds them.
        /// </summary>
        internal MultifunctionConverterResults(MultifunctionConverterInfo converter,
            PowerResults<V, VA, A, AA> power, MotorSideResults<V, VA, A, AA> motorSide,
            CalcArray<V, VA, A, AA> times, CalcValue<V, VA> totalTime, decimal minVoltage, decimal maxVoltage,
            decimal voltage, InverterData<V, VA> inverterData, ThresholdSetting peakPowerRunningThreshold,
            ThresholdSetting peakRegenerationThreshold, ThresholdSetting thremalLoadRateThreshold, Option<CalcHistory> calcHistory)
            : this(converter,
                  new[] { power.OutputPowersOfSegment.Select(p => p.ToDecimal()).ToArray() },
                  new[] { motorSide.BeginningVelocities.Zip(motorSide.OutputTorquesOrThrusts, (v, t) => (v * t).ToDecimal())
                      .Zip(motorSide.EndVelocities.Zip(motorSide.OutputTorquesOrThrusts, (v, t) => (v * t).ToDecimal()), (b, e) => new[] { b, e })
                      .SelectMany(pair => pair).ToArray() },
                  times, totalTime, minVoltage, maxVoltage, voltage, new[] { inverterData },
                  peakPowerRunningThreshold, peakRegenerationThreshold, thremalLoadRateThreshold,
                  Option<CommonBusResults<V, VA, A, AA, M, MA>>.None, calcHistory)
        {
        }

        /// <summary>
        /// Each inner sequence in powers and instantaneousPowers belongs to one axis, in the same
        /// order as inverterDataList. The motor efficiency and drive loss arrays built below line
        /// up with those axes by position. The single-axis constructor pairs each velocity with the
        /// torque at the same index using Zip, which stops at the shortest list. For example,
        /// beginning velocities [1,2], end velocities [3,4] and torques [10,20] give the
        /// instantaneous powers [10,30,40,80].
        /// </summary>
        internal MultifunctionConverterResults(MultifunctionConverterInfo converter,
            IEnumerable<IEnumerable<decimal>> powers, IEnumerable<IEnumerable<decimal>> instantaneousPowers,
            CalcArray<V, VA, A, AA> times, CalcValue<V, VA> totalTime, decimal minVoltage, decimal maxVoltage,
            decimal voltage, IEnumerable<InverterData<V, VA>> inverterDataList, ThresholdSetting peakPowerRunningThreshold,
            ThresholdSetting peakRegenerationThreshold, ThresholdSetting thremalLoadRateThreshold, Option<CommonBusResults<V, VA, A, AA, M, MA>> commonbusResult, Option<CalcHistory> calcHistory)
        {
            // Single throws unless exactly one thermal coefficient entry has a SeriesName
            // contained in the converter name. A name that matches no series, or more than one,
            // fails here before any other result is set.
            var converterData = new MultifunctionConverterData<V, VA>(converter, ApplicationInfo.ElectronicThermalCoefficient.Single(coef => converter.Name.Contains(coef.SeriesName)));

            this.InfoMessage = Enumerable.Empty<string>();
            // Stored for EntireResult, which reports Ng when this is true no matter what the load
            // rates are.
            this.IsDiscordHarmonicAndVoltage = IsHarmonicVoltageSpecOver(converter, maxVoltage);

            //総インバータ容量
            if (converter.SelectionCondition.Function == ConverterFunction.PowerRegeneration)
            {
                // In power-regeneration mode no total capacitance is computed, so the history
                // later skips it and no capacitance message is added.
                this.TotalInverterCapacitance = Option<CalcValue<V, VA>>.None;
                // Single throws unless exactly one inverter is given, so this mode supports
                // exactly one axis. The combination is valid only when the drive's rated output is
                // strictly greater than the converter's rated capacity.
                var inv = inverterDataList.Single();
                this.IsValidCombination = (inv.DriveRatedOutput > converterData.RatedCapacity);
            }
            else
            {
                // Sums the drive capacitances of all axes. The combination is valid when that
                // total does not exceed the converter's connectable capacitance. Return falls back
                // to false when the option holds no value.
                this.TotalInverterCapacitance = MultiAxisCalc.CalcTotalInverterCapacitance(
                    inverterDataList.Select(inv => inv.DriveCapacitance).ToCalcArray<V, VA, A, AA>(CalcItemProperties.DriveCapacitance)).AsOption();

                //コンバータの接続容量チェック
                this.IsValidCombination = this.TotalInverterCapacitance.Return(total => total <= converterData.ConnectableCapacitance, false);

                //情報系メッセージ
                if (!this.IsValidCombination)
                {
                    this.InfoMessage = this.InfoMessage.Cons("MSG_ExceedCapacitance");
                }
            }


            // The minimum and maximum voltages are added after the message key, each separated by
            // a backtick, so the message text can show both values.
            this.InfoMessage = this.InfoMessage.Cons(string.Format("@MSG_PowerSupplyVoltage_FRXCInfo`{0}`{1}", minVoltage, maxVoltage));
            // For harmonic suppression, a warning is added when the summed motor rated output of
            // all axes falls below the converter's required motor capacity in watts.
            if (converter.SelectionCondition.Function == ConverterFunction.HarmonicSuppression
                && inverterDataList.Sum(inv => inv.MotorRatedOutput.ToDecimal()) < converter.RequiredMotorCapacityWatt)
            {
                this.InfoMessage = this.InfoMessage.Cons("MSG_ReductionHarmonicSuppressionEffect");
            }

            //コンバータ入力電力
            CalcMatrix<V, VA, A, AA, M, MA> powerMatrix, instantaneousPowerMatrix;
            CalcArray<V, VA, A, AA> motorEfficiency, driveLoss;
            // Each row of the matrix is one axis and each column is one segment. The instantaneous
            // matrix has two columns per segment, one for the start and one for the end.
            powerMatrix = MultiAxisCalc.ToCalcMatrix<V, VA, A, AA, M, MA>(powers, CalcItemProperties.SectionPower);
            instantaneousPowerMatrix = MultiAxisCalc.ToCalcMatrix<V, VA, A, AA, M, MA>(instantaneousPowers, CalcItemProperties.InstantaneousMotorOutput);
            motorEfficiency = inverterDataList.Select(inv => inv.MotorEfficiency).ToCalcArray<V, VA, A, AA>(CalcItemProperties.MotorEfficiency);
            driveLoss = inverterDataList.Select(inv => inv.DriveLoss).ToCalcArray<V, VA, A, AA>(CalcItemProperties.DriveLoss);

            // Segment totals across the axes are passed in with the matrix, together with each
            // axis's efficiency and drive loss, to get the inverter input power per axis and
            // segment.
            var inputPowers = MultiAxisCalc.CalcInverterInputPowers(powerMatrix, MultiAxisCalc.CalcTotalPowers(powerMatrix), motorEfficiency, driveLoss, CalcItemProperties.InverterInputPower);
            var totalInstantaneousInputPowers = MultiAxisCalc.CalcTotalInstantaneousPowers(instantaneousPowerMatrix);
            var instantaneousInputPowers = MultiAxisCalc.CalcInverterInputPowers(instantaneousPowerMatrix, totalInstantaneousInputPowers, motorEfficiency, driveLoss, CalcItemProperties.InstantaneousInverterInputPower);

            // The per-axis input powers are turned back into decimals and rebuilt as a matrix so
            // they can be summed into one total input power per segment. The next line does the
            // same with the instantaneous values.
            var totalInput = MultiAxisCalc.CalcTotalInverterInputPowers(MultiAxisCalc.ToCalcMatrix<V, VA, A, AA, M, MA>(inputPowers.Select(array => array.Select(value => value.ToDecimal())), CalcItemProperties.InverterInputPower), CalcItemProperties.TotalInverterInputPower);
            var instantaneousTotalInput = MultiAxisCalc.CalcTotalInverterInputPowers(MultiAxisCalc.ToCalcMatrix<V, VA, A, AA, M, MA>(instantaneousInputPowers.Select(array => array.Select(value => value.ToDecimal())), CalcItemProperties.InstantaneousInverterInputPower), CalcItemProperties.InstantaneousTotalInverterInputPower);

            this.RegenerativePower = MultiAxisCalc.CalcRegenerativePower(totalInput, times, totalTime);
            // The regenerative load rate is always marked Ok with a limit of 100. It is not among
            // the results that EntireResult combines.
            this.RegenerativePowerLoadRate = MultiAxisCalc.CalcRegenerativeLoadRate(this.RegenerativePower, converterData.RatedCapacity).AddResult(Result.Ok, 100);

            // Gives the share of total time, in percent, taken by segments whose total input power
            // is negative. With totals [5,-3,-2], times [1,2,1] and a total time of 4, the result
            // is (2+1)/4*100 = 75. A total time of zero makes the decimal division throw.
            this.EffectiveDutyCycle = totalInput.Zip(times, (power, time) => new { power, time })
                .Where(pt => pt.power < 0)
                .Sum(pt => pt.time.ToDecimal())
                / totalTime.ToDecimal() * 100;

            // The same minimum supply voltage is used for both the segment currents and the
            // instantaneous currents below.
            var minimumVoltage = minVoltage.ToCalcValue<V, VA>(CalcItemProperties.MinimumVoltage);

            //変換器入力電流
            this.ConverterInput = MultiAxisCalc.CalcTotalConverterInputCurrents(totalInput, 
                converterData.ConverterLoss, 
                converterData.ReactorLoss, 
                minimumVoltage,
                converterData.PowerFactorPowerRunning,
                converterData.PowerFactorRegeneration,
                CalcItemProperties.TotalConverterInputCurrent);
            var instantaneousConverterInput = MultiAxisCalc.CalcTotalConverterInputCurrents(instantaneousTotalInput, 
                converterData.ConverterLoss, 
                converterData.ReactorLoss, 
                minimumVoltage,
                converterData.PowerFactorPowerRunning,
                converterData.PowerFactorRegeneration,
                CalcItemProperties.InstantaneousInverterInputCurrent);

            //ピーク力行電流
            this.PeakPowerRunningCurrent = MultiAxisCalc.CalcPeakPowerRunningCurrent(instantaneousConverterInput);

            //ピーク力行負荷率
            this.PeakPowerRunningLoadRate = MultiAxisCalc.CalcPeakPowerRunningLoadRate(this.PeakPowerRunningCurrent,
                                                                                        converterData.RatedCurrentPowerRunning);
            // Judge is given the load rate and a factor of 100. The threshold attached for display
            // is the NG threshold multiplied by 100, which turns it into a percentage.
            this.PeakPowerRunningLoadRateWithResult = this.PeakPowerRunningLoadRate.AddResult(
                peakPowerRunningThreshold.Judge(PeakPowerRunningLoadRate.ToDecimal(), 100),
                peakPowerRunningThreshold.NgThreshold * 100);


            //ピーク回生電流
            this.PeakRegenerationCurrent = MultiAxisCalc.CalcPeakRegenerationCurrent(instantaneousConverterInput);

            //ピーク回生負荷率
            this.PeakRegenerationLoadRate = MultiAxisCalc.CalcPeakRegenerationLoadRate(this.PeakRegenerationCurrent,
                                                                                        converterData.RatedCurrentRegeneration);
            this.PeakRegenerationLoadRateWithResult = this.PeakRegenerationLoadRate.AddResult(
                peakRegenerationThreshold.Judge(PeakRegenerationLoadRate.ToDecimal(), 100),
                peakRegenerationThreshold.NgThreshold * 100);

            // Per-segment load rates are taken against the rated running current and the rated
            // regeneration current. They feed the thermal calculation, which also uses the segment
            // times and the accumulation reference time.
            this.ConverterLoadRates = MultiAxisCalc.CalcConverterLoadRates(this.ConverterInput, converterData.RatedCurrentPowerRunning,
                                                                            converterData.RatedCurrentRegeneration);

            //電子サーマル負荷率
            this.ElectricThermalResult = MultiAxisCalc.CalcThermalLoadRate(this.ConverterLoadRates,
                                                                            converterData.ElectronicThermalCoefficient,
                                                                            times,
                                                                            converterData.AccumulationReferenceTime);
            // The thermal load rate is judged against its threshold setting, but the limit
            // attached for display is a fixed 100.
            this.ElectricThermalLoadRateWithResult = this.ElectricThermalLoadRate.AddResult(
                thremalLoadRateThreshold.Judge(ElectricThermalLoadRate.ToDecimal(), 100),
                100);

            //計算履歴
            calcHistory.Do(history =>
            {
                //固定値を先に AddSymbols で登録しておく
                history.AddSymbols(
                    converterData.RatedCapacity,
                    converterData.ConnectableCapacitance,
                    converterData.PowerFactorPowerRunning,
                    converterData.PowerFactorRegeneration,
                    converterData.RatedCurrentPowerRunning,
                    converterData.RatedCurrentRegeneration,
                    converterData.ConverterLoss,
                    converterData.ReactorLoss,
                    converterData.AccumulationReferenceTime,
                    minimumVoltage
                );

                // TotalInverterCapacitance is recorded only when it has a value, that is, outside
                // power-regeneration mode. In the same way, the common-bus values are recorded
                // only when a common-bus result is given.
                this.TotalInverterCapacitance.Do(r => history.AddCalcs(r));
                commonbusResult.Do(r =>
                {
                    history.AddCalcs(r.SegmentOutputs);
                    history.AddCalcs(totalInstantaneousInputPowers);
                    history.AddCalcs(r.PeakPowerRunning);
                    history.AddCalcs(r.PeakRegeneration);
                });
                history.AddCalcs(inputPowers);
                history.AddCalcs(instantaneousInputPowers);
                history.AddCalcs(totalInput);
                history.AddCalcs(instantaneousTotalInput);
                // Without a common bus, the regenerative power and its load rate are recorded
                // here. With a common bus they are left out, and the common-bus averages are
                // recorded at the end instead.
                if (!commonbusResult.HasValue)
                {
                    history.AddCalcs(this.RegenerativePower);
                    history.AddCalcs(this.RegenerativePowerLoadRate);
                }
                history.AddCalcs(this.ConverterInput);
                history.AddCalcs(instantaneousConverterInput);
                history.AddCalcs(this.PeakPowerRunningCurrent);
                history.AddCalcs(this.PeakRegenerationCurrent);
                history.AddCalcs(ConverterLoadRates);
                history.AddCalcs(this.PeakPowerRunningLoadRateWithResult);
                history.AddCalcs(this.PeakRegenerationLoadRateWithResult);
                history.AddCalcs(this.ThermaAccumulationTime);
                history.AddCalcs(this.ElectricThermalLoadRateWithResult);

                commonbusResult.Do(r =>
                {
                    history.AddCalcs(r.AveragePower);
                    history.AddCalcs(r.AveragePowerNotCommon);
                    history.AddCalcs(r.PeakPowerRunningNotCommon);
                    history.AddCalcs(r.PeakRegenerationNotCommon);
                });
            });
        }

        public Result EntireResult
        {
            get
            {
                // A capacity mismatch or a harmonic-voltage mismatch makes the result Ng before
                // any load rate is looked at. Otherwise the peak running, peak regeneration and
                // thermal results are combined.
                if (!this.IsValidCombination || this.IsDiscordHarmonicAndVoltage)
                {
                    return Result.Ng;
                }
                else
                {
                    return ResultHelper.JudgeResult(
                        this.PeakPowerRunningLoadRateWithResult.Result,
                        this.PeakRegenerationLoadRateWithResult.Result,
                        this.ElectricThermalLoadRateWithResult.Result);
                }
            }
        }

        internal IEnumerable<string> InfoMessage { get; }

        internal Option<CalcValue<V, VA>> TotalInverterCapacitance { get; }

        internal decimal EffectiveDutyCycle { get; }

        internal CalcValue<V, VA> RegenerativePower { get; }

        internal CalcValueWithResult<V, VA> RegenerativePowerLoadRate { get; }

        internal CalcValue<V, VA> PeakPowerRunningCurrent { get; }

        internal CalcValue<V, VA> PeakRegenerationCurrent { get; }

        internal CalcArray<V, VA, A, AA> ConverterInput { get; }

        internal CalcArray<V, VA, A, AA> ConverterLoadRates { get; }

        private CalcValue<V, VA> PeakPowerRunningLoadRate { get; }

        internal CalcValueWithResult<V, VA> PeakPowerRunningLoadRateWithResult { get; }

        private CalcValue<V, VA> PeakRegenerationLoadRate { get; }

        internal CalcValueWithResult<V, VA> PeakRegenerationLoadRateWithResult { get; }

        private MultiAxisCalc.ElectricThermalResult<V, VA> ElectricThermalResult { get; }

        /// <summary>
        /// Taken from the thermal result calculated in the constructor, like
        /// ElectricThermalLoadRate below.
        /// </summary>
        internal CalcValue<V, VA> ThermaAccumulationTime { get { return this.ElectricThermalResult.AccumulationTime; } }

        private CalcValue<V, VA> ElectricThermalLoadRate { get { return this.ElectricThermalResult.LoadRate; } }

        internal CalcValueWithResult<V, VA> ElectricThermalLoadRateWithResult { get; }

        internal bool IsValidCombination { get; }

        private bool IsDiscordHarmonicAndVoltage { get; }

        internal NumericInfo CreatePeakPowerRunningCurrentInfo(Option<MultifunctionConverterInfo> converterInfo)
        {
            // Returns null when no converter is given, or when the converter is in
            // power-regeneration mode, so peak running current is shown only for the other modes.
            return converterInfo.Return(converter =>
            {
                if (converter.SelectionCondition.Function != ConverterFunction.PowerRegeneration)
                {
                    return this.PeakPowerRunningCurrent.CreateNumericInfo(UnitUtility.UnitType.Current);
                }
                else
                {
                    return null;
                }
            }, (NumericInfo)null);
        }

        internal DataBarInfo CreatePowerRunningLoadRateInfo(Option<MultifunctionConverterInfo> converterInfo)
        {
            // Follows the same rule as CreatePeakPowerRunningCurrentInfo: null when there is no
            // converter or the mode is power regeneration, otherwise a data bar for the peak
            // running load rate.
            return converterInfo.Return(converter =>
            {
                if (converter.SelectionCondition.Function != ConverterFunction.PowerRegeneration)
                {
                    return this.PeakPowerRunningLoadRateWithResult.CreateDataBarInfo("ConverterPowerRunningLoadRate");
                }
                else
                {
                    return null;
                }
            }, (DataBarInfo)null);
        }

        /// <summary>
        /// Runs lazily as an iterator and yields at most one message. The converter's rated upper
        /// voltage limit is added after a backtick, followed by the text ".000".
        /// </summary>
        public IEnumerable<string> CreateWarningMessage(MultifunctionConverterInfo converter, decimal maxVoltage)
        {
            if (IsHarmonicVoltageSpecOver(converter, maxVoltage))
            {
                yield return ("@MSG_VoltageHarmonicDiff`" + converter.RatedVoltage.UpperLimit.ToString() + ".000");
            }
        }

        public static bool IsHarmonicVoltageSpecOver(MultifunctionConverterInfo converter, decimal maxVoltage)
        {
            // A null converter makes the conditional access give null, so the check is false and
            // the method returns false.
            if (converter?.SelectionCondition.Function == ConverterFunction.HarmonicSuppression)
            {
                // Only the upper limits 230 and 480 are checked, and the maximum voltage must be
                // strictly higher to count. For example, a 230 converter fed up to 240 gives true,
                // while exactly 230 gives false. Any other upper limit never counts as over.
                if ((converter.RatedVoltage.UpperLimit == 230 && maxVoltage > 230)
                    || (converter.RatedVoltage.UpperLimit == 480 && maxVoltage > 480))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
