namespace Tests.Jobs.Selection
{
    using System.Linq;

    using global::GalaSoft.MvvmLight.Messaging;
    using global::ModelService.Calculation;
    using global::ModelService.Component.Result;

    using Xunit;

    /// <summary>
    /// The group jobs: a converter group of two ball-screw axes on the sample catalogues, with the
    /// converters XC-03 and XC-10 of the converter series XC. The group (SelectionGroup) takes the
    /// steps of its calculation, which raises errors through Application.Current, on axes that
    /// take the steps of theirs (SelectionAxis).
    /// </summary>
    [Collection("ModelService")]
    public class GroupJobTests
    {
        /// <summary>Two axes as in SelectionJobTests, XM-K2 selected on each, then the group.</summary>
        private static SelectionGroup CalculatedGroup()
        {
            var group = new SelectionGroup(2);
            foreach (var axis in group.Axes)
            {
                axis.WithBallScrewMotion().Calculate();
                axis.Item("XM-K2").Select.Value = true;
            }
            group.Calculate();
            return group;
        }

        private static string Name(GroupResultItem item)
            => ((TextValue)item.ColumnValues[GroupResultList.ModelName]).Value;

        private static decimal Value(GroupResultItem item, string column)
            => ((NumericValue)item.ColumnValues[column]).Value.Value;

        [Fact]
        public void TwoAxisGroupSumsThePowerAndTakesTheSmallestConverterThatPasses_ApplicationCurrentDispatcherAndCollectionViewSourceNeedWpf()
        {
            var group = CalculatedGroup();

            // Each axis drives with ω·T = 125.664 rad/s · 0.940918 N·m = 118.24 W on average while
            // accelerating, 8.72 W running and −103.60 W braking; the bus of the two takes the
            // sums, 236.5 W at peak. XC-03 allows 300 W / 1.5 = 200 W at peak: 118 %, NG; XC-10
            // allows 3000 / 1.5 = 2000 W: 11.8 %, and its RMS rate is
            // √((236.5²·0.05 + 17.4²·0.2 + 207.2²·0.05) / 0.4) = 111.8 W of 1000 W.
            var items = group.Results.ResultList.Items.Cast<GroupResultItem>().ToArray();
            Assert.Null(group.Results.ErrorMessage);
            Assert.Equal(new[] { "XC-03", "XC-10" }, items.Select(Name).OrderBy(name => name));
            var small = items.Single(item => Name(item) == "XC-03");
            var converter = items.Single(item => Name(item) == "XC-10");
            Assert.Equal(Result.Ng, small.Result.Value);
            Assert.Equal(Result.Ok, converter.Result.Value);
            // The list shows the powers in kW.
            Assert.Equal(0.2365m, Value(converter, GroupResultList.PeakPower), 4);
            Assert.Equal(11.82m, Value(converter, GroupResultList.PeakLoadRate), 2);
            Assert.Equal(0.1118m, Value(converter, GroupResultList.EffectivePower), 4);
        }

        [Fact]
        public void GroupResultShowsItsDetailEnergySavingAndCalculationProcess_ApplicationCurrentDispatcherAndCollectionViewSourceNeedWpf()
        {
            var group = CalculatedGroup();
            var converter = group.Results.ResultList.Items.Cast<GroupResultItem>().Single(item => Name(item) == "XC-10");

            converter.Select.Value = true;
            Assert.Same(converter, group.Detail.SelectedItem);
            // The list shows Select and Fix, and the detail the converter's values.
            var columns = group.Results.ResultList.Columns;
            Assert.True(columns[GroupResultList.Select].IsVisible && columns[GroupResultList.Fix].IsVisible);
            string Shown(string column) => group.Detail.ResultDetails.Single(value => value.Column.Name == column).DisplayValue;
            Assert.Equal("XC-10", Shown(GroupResultList.ModelName));
            // The powers in kW to the watt.
            Assert.Equal("0.236", Shown(GroupResultList.PeakPower));
            Assert.Equal("0.112", Shown(GroupResultList.EffectivePower));

            // The two axes run in step, so the shared bus saves nothing at the peaks: 0.2365 kW
            // running and 0.2072 kW regenerating, shared or not.
            var saving = group.Detail.EnergySavingInfos.ToArray();
            Assert.Equal(new[] { "PeakPowerRunnningPower", "PeakRegenerativePower" }, saving.Select(info => info.Caption));
            Assert.Equal(0.2365m, saving[0].PowerAtCommon, 4);
            Assert.Equal(saving[0].PowerAtCommon, saving[0].PowerAtNotCommon);
            Assert.Equal(0.2072m, saving[1].PowerAtCommon, 4);
            Assert.Equal(0m, saving[1].ReducedRate);

            // The group's calculation process adds the axes' powers segment by segment.
            var lines = converter.CalculationProcess.CalculationProcessForUITest.Replace("\r", "").Split('\n').Select(line => line.Trim()).ToArray();
            var total = System.Array.IndexOf(lines, "PT1 = P1,1 + P2,1");
            Assert.Equal("= 118.2 + 118.2", lines[total + 1]);
            Assert.Equal("= 236.5 [W]", lines[total + 2]);
        }

        [Fact]
        public void ChartConditionsOfTheAxesResetToTheirOwnLines()
        {
            var group = new SelectionGroup(2);
            var first = group.Axes[0].Setting.MultiAxisChartCondition;
            var second = group.Axes[1].Setting.MultiAxisChartCondition;
            Assert.NotEqual(first.Color, second.Color);
            var firstColor = first.Color;

            // Hiding a line tells the chart; a reset brings back the axis's own line.
            var hidden = 0;
            Messenger.Default.Register<MultiAxisChartCondition>(this, condition => hidden += condition.IsVisible ? 0 : 1);
            try
            {
                first.IsVisible = false;
                first.Color = second.Color;
                first.Reset();
            }
            finally
            {
                Messenger.Default.Unregister(this);
            }
            Assert.Equal(1, hidden);
            Assert.True(first.IsVisible);
            Assert.Equal(firstColor, first.Color);
        }

        [Fact]
        public void AxesOfOtherTimingAreSummedOnOneTimeGrid_ApplicationCurrentDispatcherAndCollectionViewSourceNeedWpf()
        {
            // Axis 1: the sloped ball screw of SelectionJobTests on XM-K2 (steps at 0.1, 0.4, 0.5,
            // 0.55, 0.65, 0.95, 1.05 and 1.1 s). Axis 2 on XM-K4: a level ball screw, lead 20 mm,
            // screw 0.3 kg·cm², 40 kg, μ 0.1, ηL 0.9, 600 mm in 0.8 s with 0.2 s ramps and a 0.3 s
            // dwell (steps at 0.2, 0.6, 0.8 and 1.1 s). r = 3.1831e-3 m, v = 1 m/s.
            var group = new SelectionGroup(2);
            var sloped = SelectionJobTests.SlopedBallScrewAxis(group.Axes[0]);
            var level = group.Axes[1];
            level.Set("PB", 0.02m);
            level.Set("JB", 0.00003m);
            level.Set("WT", 40m);
            level.Set("WL", 0m);
            level.Set("μ", 0.1m);
            level.Set("ηL", 0.9m);
            level.Set("θ", 0m);
            level.Trapezoid(0.6m, 0.8m, 0.2m, 0.3m);
            sloped.Calculate();
            level.Calculate();
            sloped.Item("XM-K2").Select.Value = true;
            level.Item("XM-K4").Select.Value = true;

            group.Calculate();

            // Axis 2 ramps up to ω = v/r = 314.16 rad/s with (JB + JM)·α + (40·5 + 39.227)·r/ηL
            // = 0.1131 + 0.8461 = 0.9592 N·m, 150.67 W at 157.08 rad/s on average, over both grid
            // intervals from 0 to 0.2 s; it runs with 43.6 W and brakes with −90.1 W. On the grid
            // of both axes' steps the bus takes 60.68 + 150.67 = 211.34 W at peak, 117.2 W rms.
            var converter = group.Results.ResultList.Items.Cast<GroupResultItem>().Single(item => Name(item) == "XC-10");
            Assert.Equal(0.21134m, Value(converter, GroupResultList.PeakPower), 5);
            Assert.Equal(0.1172m, Value(converter, GroupResultList.EffectivePower), 4);
            var lines = converter.CalculationProcess.CalculationProcessForUITest.Replace("\r", "").Split('\n').Select(line => line.Trim()).ToArray();
            Assert.Equal("= 60.7 + 150.7", lines[System.Array.IndexOf(lines, "PT2 = P1,2 + P2,2") + 1]);

            // Both axes regenerate together from 0.65 to 0.8 s, −44.5 − 90.1 = −134.6 W, shared or
            // not: the shared bus saves nothing there.
            converter.Select.Value = true;
            var regenerating = group.Detail.EnergySavingInfos.Single(info => info.Caption == "PeakRegenerativePower");
            Assert.Equal(0.1346m, regenerating.PowerAtCommon, 4);
            Assert.Equal(0m, regenerating.ReducedRate);
        }
    }
}
