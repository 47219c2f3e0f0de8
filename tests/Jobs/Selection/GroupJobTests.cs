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
            Assert.Equal("XC-10", group.Detail.ResultDetails.Single(value => value.Column.Name == GroupResultList.ModelName).DisplayValue);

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
    }
}
