namespace Tests.Jobs.Selection
{
    using System;
    using System.Linq;

    using global::BrareTra.UIKit;
    using global::ModelService.Calculation;
    using global::ModelService.Component;
    using global::ModelService.Component.Motion;
    using global::ModelService.Component.MotorDriveSelection;
    using global::ModelService.Component.Project;
    using global::ModelService.Component.Result;

    using Xunit;

    /// <summary>
    /// The selection and calculation jobs of one axis on the sample catalogues (motors XM-K,
    /// XM-S, drive XD, resistors XR), through the step view models and the calculation as the axis
    /// joins them. The axis (SelectionAxis) takes the steps of the calculator, which sends through
    /// the WPF Dispatcher, and of the selection managers' creation, which filters the condition
    /// views through CollectionViewSource.
    /// </summary>
    [Collection("ModelService")]
    public class SelectionJobTests
    {
        private static SelectionAxis BallScrewAxis()
            => new SelectionAxis().WithBallScrewMotion();

        private static decimal Value(ResultItem item, string column)
            => ((NumericValue)item.ColumnValues[column]).Value.Value;

        private static Result Judged(ResultItem item, string column)
            => ((DataBarValue)item.ColumnValues[column]).Result.Value;

        private static string[] Motors(SelectionAxis axis)
            => axis.Items.Select(item => item.MotorizeAxisKey.MotorInfo.Name).ToArray();

        [Fact]
        public void BallScrewAxisGivesTheSmallestMotorThatPasses_DispatcherAndCollectionViewSourceNeedWpf()
        {
            var axis = BallScrewAxis();

            axis.Calculate();

            // v = 0.1 / (0.3 − 0.05) = 0.4 m/s, i.e. ω = v·2π/PB = 251.327 rad/s (2400 r/min),
            // α = ω / 0.05 = 5026.55 rad/s².
            Assert.Equal(new[] { 0m, 0.4m, 0.4m, 0m }, axis.Motion.MotionPattern.MotionPatternPointData.SpeedCommandSegments.Select(s => s.StartPoint.Y.Value));
            Assert.Equal(new[] { CalculationStatus.CalculationStart, CalculationStatus.SeriesCalculationEnd, CalculationStatus.SeriesCalculationEnd, CalculationStatus.CalculationEnd }, axis.Statuses.ToArray());
            Assert.Null(axis.Results.ErrorMessage);

            // XM-K, with the drives that have a built-in resistor (the default): XM-K2 is the
            // first that passes, so the search stops there. r = PB/2π = 1.59155e-3 m; the load
            // inertia JL = 20·r² + JB = 1.50661e-4 kg·m² over the motor's 2.4e-5 is 6.28 (≤ 15).
            // Accelerating: F = 20·8 + 0.1·20·9.80665 = 179.613 N, T1 = JB·α + F·r/ηL + JM·α
            // = 0.502655 + 0.317626 + 0.120637 = 0.940918 N·m; running T2 = 19.6133·r/ηL
            // = 0.034684; braking T3 = −0.502655 − 140.387·r·ηL − 0.120637 = −0.824381; dwell 0.
            // Trms = √((T1²·0.05 + T2²·0.2 + T3²·0.05) / 0.4) = 0.44297 N·m, 69.2 % of 0.64.
            var best = axis.Item("XM-K2");
            Assert.Equal("XD-20A", best.MotorizeAxisKey.DriveInfo.Name);
            Assert.Equal(Result.Ok, best.Result.Value);
            Assert.Equal(0.9409m, Value(best, ResultList.PeakTorque), 4);
            Assert.Equal(0.4430m, Value(best, ResultList.EffectiveTorque), 4);
            Assert.Equal(69.21m, Value(best, ResultList.EffectiveLoadRate), 2);
            Assert.Equal(6.278m, Value(best, ResultList.InertiaRatio), 3);
            Assert.DoesNotContain("XM-K4", Motors(axis));

            // XM-S (2000 r/min, heavy rotors): none passes outright (the 1.5 kW one only with a
            // warning), so the search runs through the series and lists every one that fails after
            // the rest, in series order. The 2 kW one accelerates its own 4.25e-3 kg·m² as well,
            // T1 = 0.8203 + 21.3628 = 22.1831 N·m, and with T3 = −22.0666 its Trms = 11.062 N·m is
            // 115.8 % of 9.55.
            var heavy = axis.Item("XM-S20");
            Assert.Equal(22.1831m, Value(heavy, ResultList.PeakTorque), 4);
            Assert.Equal(115.84m, Value(heavy, ResultList.EffectiveLoadRate), 2);
            Assert.Equal(Result.Ng, heavy.Result.Value);
            Assert.Equal(new[] { "XM-K2", "XM-S15", "XM-S5", "XM-S10", "XM-S20" }, Motors(axis));
        }

        [Fact]
        public void MotorConditionsNarrowTheCandidatesAndClearingRestoresThem_DispatcherAndCollectionViewSourceNeedWpf()
        {
            var axis = BallScrewAxis();
            var conditions = axis.MotorStep.SelectionManager.ConditionList;

            // Only 3000 r/min motors: the XM-S series (2000 r/min) drops out.
            conditions.GetConditionGroup(ConditionGroup.RatedSpeed).GetCondition("3000").Value = true;
            Assert.Equal(CalculationEvent.MotorDriveChanged, axis.Events.Last());
            axis.Calculate();
            Assert.Equal(new[] { "XM-K2" }, Motors(axis));

            // A manual capacity of 0.4 kW, then Clearing, once the alert is answered with OK:
            // the initial conditions come back with the capacity group off, as do the drive types
            // of the user's setting (servo, as chosen in the welcome wizard), and the calculation
            // is asked for again.
            var capacity = (RangeSelectionComboBoxGroup)conditions.CapacitykWCondition;
            capacity.IsEnabled = true;
            capacity.RangeSelectionOptions.LowerSelectedValue = "0.4";
            capacity.RangeSelectionOptions.UpperSelectedValue = "0.4";
            capacity.UpdateRangeValue();
            var userDriveTypes = ProjectSettingUtilty.InitProjectSetting.GetTargetDriveType();
            var userServo = userDriveTypes.EnableServo;
            userDriveTypes.EnableServo = true;
            AlertMessenger.Default.Register<AlertMessage>(this, alert => alert.Commands.First()(string.Empty));
            try
            {
                axis.MotorStep.ClearSettingCommand.Execute(null);
            }
            finally
            {
                AlertMessenger.Default.Unregister(this);
                userDriveTypes.EnableServo = userServo;
            }
            Assert.False(conditions.GetConditionGroup(ConditionGroup.RatedSpeed).GetCondition("3000").Value);
            Assert.False(capacity.IsEnabled);
            Assert.Equal(CalculationEvent.MotorDriveChanged, axis.Events.Last());
            axis.Calculate();
            // The automatic search again: XM-K stops at XM-K2, and the XM-S series runs to XM-S20.
            Assert.Contains("XM-S20", Motors(axis));
            Assert.DoesNotContain("XM-K4", Motors(axis));

            // Choosing a series by hand leaves only that series.
            axis.MotorStep.SelectionManager.ServoSelectors.Single(s => s.SeriesName == "XM-S").IsChecked = true;
            Assert.True(axis.MotorStep.SelectionManager.IsManualSelection);
            axis.Calculate();
            Assert.All(Motors(axis), motor => Assert.StartsWith("XM-S", motor));
        }

        [Fact]
        public void ManualCapacityCalculatesEachCandidateOfThatCapacity_DispatcherAndCollectionViewSourceNeedWpf()
        {
            var axis = BallScrewAxis();
            var capacity = (RangeSelectionComboBoxGroup)axis.MotorStep.SelectionManager.ConditionList.CapacitykWCondition;

            // Capacity set by hand to 0.4 kW: the one 0.4 kW motor is calculated and listed,
            // without the search for the smallest that passes.
            capacity.IsEnabled = true;
            capacity.RangeSelectionOptions.LowerSelectedValue = "0.4";
            capacity.RangeSelectionOptions.UpperSelectedValue = "0.4";
            capacity.UpdateRangeValue();
            Assert.Equal(CalculationEvent.MotorDriveChanged, axis.Events.Last());
            axis.Calculate();

            Assert.Equal(new[] { "XM-K4" }, Motors(axis));
            // T1 = 0.820281 + 4.2e-5·5026.55 = 1.031396 N·m; ratio 1.50661e-4 / 4.2e-5 = 3.59.
            var item = axis.Item("XM-K4");
            Assert.Equal(1.0314m, Value(item, ResultList.PeakTorque), 4);
            Assert.Equal(3.587m, Value(item, ResultList.InertiaRatio), 3);
            Assert.Equal(Result.Ok, item.Result.Value);
        }

        [Fact]
        public void ResistorSeriesBringsInTheSmallDriveAndTooSmallMotorsFail_DispatcherAndCollectionViewSourceNeedWpf()
        {
            var axis = BallScrewAxis();

            // The resistor series XR instead of the drives' built-in resistors: the 0.1 kW drive,
            // which has none, and its motors come in.
            axis.Setting.RegenerativeOptionSetting.RegenerativeResistor.SeriesSelectedValue = "XR";
            Assert.Equal(CalculationEvent.MotorDriveChanged, axis.Events.Last());
            axis.Calculate();
            // XM-K05 (ratio 33.5, more than twice the 15 allowed) is too big a miss to be listed.
            Assert.Equal(new[] { "XM-K1", "XM-K2" }, Motors(axis).Where(motor => motor.StartsWith("XM-K")).OrderBy(motor => motor));

            // XM-K1 is too small: JL / JM = 1.50661e-4 / 7.7e-6 = 19.6 against 15, and with
            // T1 = 0.820281 + 0.038704 = 0.858985, T3 = −0.703744 − 0.038704 = −0.742448,
            // Trms = √((T1²·0.05 + T2²·0.2 + T3²·0.05) / 0.4) = 0.4022 N·m, 125.7 % of 0.32.
            var small = axis.Item("XM-K1");
            Assert.Equal("XD-10A", small.MotorizeAxisKey.DriveInfo.Name);
            Assert.Equal(19.57m, Value(small, ResultList.InertiaRatio), 2);
            Assert.Equal(Result.Ng, Judged(small, ResultList.InertiaRatio));
            Assert.Equal(125.7m, Value(small, ResultList.EffectiveLoadRate), 1);
            Assert.Equal(Result.Ng, small.Result.Value);
            // XM-K2 passes, its braking taken by a resistor of the series.
            Assert.Equal(Result.Ok, axis.Item("XM-K2").Result.Value);
            Assert.StartsWith("XR-", ((TextValue)axis.Item("XM-K2").ColumnValues[ResultList.RegenerativeOption]).Value);
        }

        [Fact]
        public void InertiaRatioJudgementAndThresholdsAskForTheCalculationAgain_DispatcherAndCollectionViewSourceNeedWpf()
        {
            var axis = BallScrewAxis();
            axis.Setting.RegenerativeOptionSetting.RegenerativeResistor.SeriesSelectedValue = "XR";
            axis.Calculate();
            Assert.Equal(Result.Ng, Judged(axis.Item("XM-K1"), ResultList.InertiaRatio));

            // The list shows the columns its file marks, Select and Fix with them; the display
            // settings list the columns after the frozen ones, and Copy copies the shown values.
            var columns = axis.Results.ResultList.Columns;
            Assert.All(new[] { ResultList.Select, ResultList.Fix, ResultList.Motor, ResultList.InertiaRatio }, name => Assert.True(columns[name].IsVisible, name));
            Assert.Contains(columns[ResultList.InertiaRatio], axis.Results.DisplaySettingList);
            Assert.DoesNotContain(columns[ResultList.Select], axis.Results.DisplaySettingList);
            var copied = axis.Results.GetCopyString(new object[] { axis.Item("XM-K1") }).Replace("\r", "").Split('\n');
            Assert.Contains("XM-K1", copied[1].Split('\t'));
            Assert.Equal(copied[0].Split('\t').Length, copied[1].Split('\t').Length);

            // Turning the inertia-ratio judgement off (the alert only informs) shows it in the
            // status bar and asks for the calculation again, which then does not judge it.
            var inertiaRatio = (DataBarColumn)axis.Results.ResultList.Columns[ResultList.InertiaRatio];
            inertiaRatio.IsDisableJudgmentChecked = true;
            axis.Results.DisableJudgmentSettingCommand.Execute(true);
            Assert.Equal("DisableJudgmentOfInertiaRatio", axis.Results.StatusBarContent.HintCaption);
            Assert.Equal(CalculationEvent.ResultSettingsChanged, axis.Events.Last());
            axis.Calculate();
            Assert.NotEqual(Result.Ng, Judged(axis.Item("XM-K1"), ResultList.InertiaRatio));

            // A threshold moved asks for it too, and so does the reset (once for the threshold it
            // moves back, once for the command).
            axis.Events.Clear();
            var effective = (DataBarColumn)axis.Results.ResultList.Columns[ResultList.EffectiveLoadRate];
            effective.OkThreshold = 60;
            Assert.Equal(new[] { CalculationEvent.ResultSettingsChanged }, axis.Events.ToArray());
            axis.Results.ResetThresholdSettingCommand.Execute(null);
            Assert.Equal(80, effective.OkThreshold);
            Assert.Equal(Enumerable.Repeat(CalculationEvent.ResultSettingsChanged, 3), axis.Events);
        }

        [Fact]
        public void SelectedCandidateShowsItsDetailAndAFixedOneStaysInTheList_DispatcherAndCollectionViewSourceNeedWpf()
        {
            var axis = BallScrewAxis();
            axis.Calculate();

            // Selecting XM-K2 shows it in the detail, with its torque as a step chart over the
            // cycle: 0.941 N·m for 0.05 s, 0.035 for 0.2 s, −0.824 for 0.05 s, 0 in the dwell.
            var best = axis.Item("XM-K2");
            best.Select.Value = true;
            Assert.Same(best, axis.Detail.SelectedItem);
            Assert.Same(best.MotorizeKey, axis.Results.ResultList.SelectedCandidate);
            // The detail lists the candidate's values of the columns its file marks.
            string Shown(string column) => axis.Detail.ResultDetails.Single(value => value.Column.Name == column).DisplayValue;
            Assert.Equal("XM-K2", Shown(ResultList.Motor));
            Assert.Same(best.ColumnValues[ResultList.PeakTorque], axis.Detail.ResultDetails.Single(value => value.Column.Name == ResultList.PeakTorque));
            Assert.DoesNotContain(axis.Detail.ResultDetails, value => value.Column.Name == ResultList.Select);
            // Shown in the file's formats: the inertia to three decimals, the ratio, a multiple of
            // the motor's inertia, with no unit, and the powers in kW to the watt.
            Assert.Equal("1.507", Shown(ResultList.MaxLoadInertia));
            Assert.Equal("6.3", Shown(ResultList.InertiaRatio));
            Assert.Equal(ResultList.InertiaRatio, ((NumericColumn)axis.Results.ResultList.Columns[ResultList.InertiaRatio]).NameWithUnit);
            Assert.Equal("0.001", Shown(ResultList.RegenerativePower));
            Assert.Equal("0.019", Shown(ResultList.MotorOutput));
            var torque = axis.Detail.ChartSetting.WavePlots[global::ModelService.Component.Mechanism.SpecificationType.Torque.ToString()].Points.ToArray();
            Assert.Equal(new[] { 0d, 0d, 0.05, 0.05, 0.25, 0.25, 0.3, 0.3, 0.4, 0.4 }, torque.Select(p => Math.Round(p.X, 3)));
            Assert.Equal(new[] { 0d, 0.941, 0.941, 0.035, 0.035, -0.824, -0.824, 0, 0, 0 }, torque.Select(p => Math.Round(p.Y, 3)));

            // Fixed, XM-S20 is calculated again as a candidate of its own, and the selection is kept
            // on a candidate of its own, apart from the rows of the series search.
            axis.Item("XM-S20").Fix.Value = true;
            Assert.Single(axis.Results.ResultList.FixedCandidates);
            axis.Calculate();
            Assert.Single(axis.Items, item => item.MotorizeAxisKey.MotorInfo.Name == "XM-K2" && item.Select.Value && item.HiddenSelect);
            Assert.Single(axis.Items, item => item.MotorizeAxisKey.MotorInfo.Name == "XM-S20" && item.Fix.Value && item.HiddenFix);
            Assert.Equal(2, axis.Items.Count(item => item.MotorizeAxisKey.MotorInfo.Name == "XM-K2"));
        }

        [Fact]
        public void CalculationProcessShowsTheFormulasWithTheValuesPutIn_DispatcherAndCollectionViewSourceNeedWpf()
        {
            var axis = BallScrewAxis();
            axis.Calculate();

            var process = axis.Item("XM-K2").CalculationProcess.CalculationProcessForUITest.Replace("\r", "");
            var lines = process.Split('\n').Select(line => line.Trim()).ToArray();

            // The inputs first: symbol, caption, value and unit, e.g. the lead in its standard unit.
            var lead = lines.Single(line => line.StartsWith("PB ")).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[] { "0.010", "m" }, lead.Skip(lead.Length - 2));
            var trms = Array.IndexOf(lines, "Trms = √((TM1 * TM1 * t1 + TM2 * TM2 * t2 + TM3 * TM3 * t3 + TM4 * TM4 * t4) / tf)");
            Assert.Equal("= √((0.941 * 0.941 * 0.0500 + 0.035 * 0.035 * 0.2000 + (-0.824 * (-0.824) * 0.0500) + 0.000 * 0.000 * 0.1000) / 0.4000)", lines[trms + 1]);
            Assert.Equal("= 0.443 [N・m]", lines[trms + 2]);
            var rate = Array.IndexOf(lines, "αrms = Trms / TR * 100");
            Assert.Equal("= 0.443 / 0.640 * 100", lines[rate + 1]);
            Assert.Equal("= 69.21 [%]  ..... <OK>", lines[rate + 2]);
            // Values that are not judged end at their unit.
            Assert.Contains("= 0.941 [N・m]", lines);
            Assert.DoesNotContain("<None>", process);

            // The hierarchical process files the same steps under the headlines of the ball
            // screw: the torque check holds the effective load rate with its judgement.
            var torqueCheck = axis.Item("XM-K2").HierarchicalCalculationProcess.Expressions.Single(headline => headline.Caption == "TorqueCheck").Children.Single();
            var effective = torqueCheck.Children.Single(step => step.Caption == "EffectiveLoadRate").Expressions.Single();
            Assert.Equal("69.21", effective.Value);
            Assert.Equal(Result.Ok, effective.Result);
        }

        [Fact]
        public void MissingMotionAndNoCandidateGiveTheirStatus_DispatcherAndCollectionViewSourceNeedWpf()
        {
            // No motion pattern yet: the setting is incomplete.
            var axis = new SelectionAxis();
            axis.Calculate();
            Assert.Equal(new[] { CalculationStatus.CalculationStart, CalculationStatus.IncompleteSetting }, axis.Statuses.ToArray());
            Assert.Equal("MSG_IncompleteSetting", axis.Results.ErrorMessage);

            // No motor takes an ambient temperature of 55 ℃ (the samples go to 40 ℃).
            axis = BallScrewAxis();
            var temperature = axis.MotorStep.SelectionManager.ConditionList.TemperatureCondition;
            temperature.Conditions.Single(c => c.Value).Value = false;
            temperature.GetCondition("55").Value = true;
            axis.Calculate();
            Assert.Equal(new[] { CalculationStatus.CalculationStart, CalculationStatus.NoMotorDrive }, axis.Statuses.ToArray());
            Assert.Equal("MSG_NoMotorDrive", axis.Results.ErrorMessage);
            Assert.Empty(axis.Items);
        }

        /// <summary>
        /// A ball screw up a 45° slope: lead 20 mm, screw 0.5 kg·cm², table 6 kg and load 9 kg,
        /// μ 0.05, ηL 0.9; +200 mm, then −200 mm, each in 0.5 s with 0.1 s ramps and a 0.05 s
        /// dwell (a 1.1 s cycle).
        /// </summary>
        internal static SelectionAxis SlopedBallScrewAxis(SelectionAxis axis)
        {
            axis.Set("PB", 0.02m);
            axis.Set("JB", 0.00005m);
            axis.Set("WT", 6m);
            axis.Set("WL", 9m);
            axis.Set("μ", 0.05m);
            axis.Set("ηL", 0.9m);
            axis.Mechanism.SelectedLoadMechanism["θ"].ValueProvider.DisplayValue = "45";
            axis.Trapezoid(0.2m, 0.5m, 0.1m, 0.05m);
            axis.Trapezoid(-0.2m, 0.5m, 0.1m, 0.05m);
            return axis;
        }

        [Fact]
        public void RegenerationReachesTheResistorThroughTheMotorsReverseEfficiency_DispatcherAndCollectionViewSourceNeedWpf()
        {
            var axis = SlopedBallScrewAxis(new SelectionAxis());

            axis.Calculate();

            // XM-K4 (on XD-40A): r = PB/2π = 3.1831e-3 m, ω = 0.5 m/s / r = 157.08 rad/s. Down the
            // slope the load drives: running F = 15·g·(sin 45° − 0.05·cos 45°) = 98.81 N, the motor
            // gives −ω·F·r·ηL = −44.47 W for 0.3 s, ED6 = −13.34 J; braking, with (JB + JM)·α =
            // 0.1445 N·m, ED7 = −5.05 J. Through ηRev 0.85 the drive takes back 11.34 J and 4.29 J;
            // its 9 J capacitor takes 9 J of the first, so the built-in 10 W resistor burns
            // (2.34 + 4.29) / 1.1 = 6.03 W, 60.3 %: XM-K4 is the smallest motor that passes, as
            // XM-K2 leaves 10.40 W, 104 %, to its 10 W resistor.
            var chosen = axis.Item("XM-K4");
            Assert.Equal(Result.Ok, chosen.Result.Value);
            Assert.Equal(0.00603m, Value(chosen, ResultList.RegenerativePower), 5);
            Assert.Equal(60.25m, Value(chosen, ResultList.RegenerativeLoadRate), 2);
            Assert.Equal(Result.Ng, Judged(axis.Item("XM-K2"), ResultList.RegenerativeLoadRate));
            Assert.DoesNotContain("XM-K7", Motors(axis));

            // The calculation process takes the regenerative energy through ηRev.
            var lines = chosen.CalculationProcess.CalculationProcessForUITest.Replace("\r", "").Split('\n').Select(line => line.Trim()).ToArray();
            var energy = Array.IndexOf(lines, "EA6 = ED6 * ηRev");
            Assert.Equal(new[] { "= -13.34 * 0.850", "= -11.34 [J]" }, lines.Skip(energy + 1).Take(2));
            Assert.Contains("ER6 = -EA6", lines);
        }

        [Fact]
        public void CrankAxisIsCalculated_DispatcherAndCollectionViewSourceNeedWpf()
        {
            var axis = new SelectionAxis("Crank");
            axis.Motion.AddSectionCommand.Execute(SectionType.Trapezoid);

            axis.Calculate();

            // The template turns the crank π/2 rad in 0.3 s with 0.05 s ramps: (π/2) / 0.25 = 2π
            // rad/s, 360 °/s at most.
            Assert.Equal(new[] { CalculationStatus.CalculationStart, CalculationStatus.SeriesCalculationEnd, CalculationStatus.SeriesCalculationEnd, CalculationStatus.CalculationEnd }, axis.Statuses.ToArray());
            Assert.Null(axis.Results.ErrorMessage);
            Assert.Contains(axis.Items, item => item.Result.Value == Result.Ok);
            Assert.All(axis.Items, item => Assert.Equal(360m, Value(item, ResultList.MaxSpeed), 6));
        }
    }
}
