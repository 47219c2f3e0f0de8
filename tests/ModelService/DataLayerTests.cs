namespace Tests.ModelService
{
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;

    using global::ModelService.Component;
    using global::ModelService.Component.MModel;
    using global::ModelService.Component.Motion;
    using global::ModelService.Component.MotorDriveSelection;
    using global::ModelService.Component.Project;
    using global::ModelService.Component.Unit;
    using global::SyneRia.Core;

    using Xunit;

    using static ModelData;

    /// <summary>
    /// Values entered and read back through the unit types the views bind (an element's display
    /// value and selected unit), and the condition groups that narrow the motor list.
    /// </summary>
    [Collection("ModelService")]
    public class DataLayerTests
    {
        [Fact]
        public void ValueEnteredInOneUnitReadsBackInAnother()
        {
            var lead = Element("PB", 0.01m, "Length", "mm");
            Assert.Equal(10m, Shown(lead));

            // 10 mm = 0.3937 in, shown rounded up at three decimals.
            lead.UnitTypeProvider.SetSelectedUnit("in");
            Assert.Equal(0.394m, Shown(lead));
            Assert.Equal(0.01m, lead.StandardValue.Value);

            lead.ValueProvider.DisplayValue = "2";
            Assert.Equal(0.0508m, lead.StandardValue.Value);
            lead.UnitTypeProvider.SetSelectedUnit("mm");
            Assert.Equal(50.8m, Shown(lead));

            // ℉ is not a plain factor: 40 ℃ = 104 ℉, and 212 ℉ = 100 ℃.
            var temperature = Element("Ta", 40m, "Temperature", "℉");
            Assert.Equal(104m, Shown(temperature));
            temperature.ValueProvider.DisplayValue = "212";
            Assert.Equal(100m, temperature.StandardValue.Value);
        }

        [Fact]
        public void EntryOutsideTheRangeOfItsUnitIsRejected()
        {
            var ranges = "<ElementValidationInfo><MinValue>1</MinValue><MaxValue>100</MaxValue><Unit>mm</Unit></ElementValidationInfo>"
                + "<ElementValidationInfo><MinValue>0.04</MinValue><MaxValue>4</MaxValue><Unit>in</Unit></ElementValidationInfo>";
            var lead = Element("PB", 0.01m, "Length", "in", ranges);

            // 5 in is beyond the inch range (though 5 is within the millimetre one): an error, and
            // the kept value stays.
            lead.ValueProvider.DisplayValue = "5";
            Assert.True(lead.HasError);
            Assert.Equal(0.01m, lead.StandardValue.Value);

            lead.ValueProvider.DisplayValue = "3";
            Assert.False(lead.HasError);
            Assert.Equal(0.0762m, lead.StandardValue.Value);
        }

        [Fact]
        public void MotorSideSpeedFollowsDistancePerRevolutionAndPoles()
        {
            // As the motion unit manager sets them up: 0.15 m/s with 3 mm per motor revolution is
            // 50 r/s = 3000 r/min.
            var speed = Element("V", 0.15m, "Speed", "mm/s");
            speed.UnitTypeProvider.SetDistancePerRevolution(new Option<decimal>(0.003m), UnitConvertDirection.StandardValueToValue, false);
            speed.UnitTypeProvider.SetPole(4, UnitConvertDirection.StandardValueToValue, false);
            speed.UnitTypeProvider.SetSelectedUnit(typeof(SpeedMotorSideRperMIN));
            Assert.Equal(3000m, Shown(speed));

            // A new distance per revolution while editing keeps the 3000 r/min entered: 0.3 m/s at 6 mm.
            speed.UnitTypeProvider.SetDistancePerRevolution(new Option<decimal>(0.006m), UnitConvertDirection.ValueToStandardValue, false);
            Assert.Equal(3000m, Shown(speed));
            Assert.Equal(0.3m, speed.StandardValue.Value);

            // A 4-pole motor turns 2·f/4 r/s at f Hz: 50 r/s is 100 Hz.
            speed.UnitTypeProvider.SetSelectedUnit(typeof(SpeedHz));
            Assert.Equal(100m, Shown(speed));
        }

        [Fact]
        public void UnitSystemAndSavedUnitsGiveTheUnitsShown()
        {
            try
            {
                UnitUtility.SelectedUnitMode = UnitMode.US;
                Assert.Equal("in", new UnitTypeProvider(UnitUtility.UnitType.Length).SelectedUnit.Text);

                // The saved choice overrides the default of the mode, and elements take it on.
                var saved = new UnitTypeLength { SystemSelectedUnitText = "cm" };
                UnitUtility.Initialize(UnitMode.SI, new UnitTypeAbs[] { saved });
                var lead = Element("PB", 0.01m, "Length", "mm");
                lead.SetSelectedUnit(UnitUtility.GetUnitTypes());
                Assert.Equal("cm", lead.UnitTypeProvider.SelectedUnit.Text);
                Assert.Equal(1m, Shown(lead));
            }
            finally
            {
                UnitUtility.SelectedUnitMode = UnitMode.SI;
            }
        }

        [Fact]
        public void MotorListIsNarrowedBySelectedConditions()
        {
            var catalogue = Read<MotorSeriesCollection>($"<MotorSeriesCollection {XmlNs}><Name>XM-K</Name><MotorSerieses>"
                + "<MotorSeriesAbs i:type=\"RotateMotorSeries\"><MotorSeriesName>XM-K</MotorSeriesName><PowerSupplyVoltage>200</PowerSupplyVoltage><MotorInfos>"
                + Motor("XM-K05", 0.05m, true) + Motor("XM-K10", 0.1m, false) + Motor("XM-K20", 0.2m, true)
                + "</MotorInfos></MotorSeriesAbs></MotorSerieses></MotorSeriesCollection>");
            var voltage = Group(ConditionGroup.PowerSupplyVoltage, "200", "400");
            var capacity = Group(ConditionGroup.CapacitykW, "0.05", "0.1", "0.2");
            var brake = Group(ConditionGroup.BrakeOption, "true", "false");
            var conditions = new ConditionGroupList("BallScrew", new ObservableCollection<ConditionGroup>
            {
                voltage, capacity, brake, Group(ConditionGroup.Gear, "false", "true"),
            });
            string[] Motors() => FilteringMotorResult
                .GetValidMotors(FilteringMotorResult.FilterRotaryServoMotor(new[] { new MotorSelector(catalogue) }, new RotaryMotorFilter(conditions, new GroupCategory(MultiAxisType.None, ParentType.None, 1))), "XM-K")
                .SelectMany(series => ((MotorSeriesAbs)series).MotorInfos.Select(m => m.Name)).ToArray();
            Select(voltage, "200");
            Select(conditions.GearCondition, "false");

            // 0.1 or 0.2 kW with brake.
            Select(capacity, "0.1", "0.2");
            Select(brake, "true");
            Assert.Equal(new[] { "XM-K20" }, Motors());

            // A disabled group, and a group with nothing selected, do not narrow.
            brake.IsEnabled = false;
            Assert.Equal(new[] { "XM-K10", "XM-K20" }, Motors());
            Select(capacity);
            Assert.Equal(new[] { "XM-K05", "XM-K10", "XM-K20" }, Motors());

            // No motor of 400 V.
            Select(voltage, "400");
            Assert.Empty(Motors());
        }

        /// <summary>The number the element shows.</summary>
        static decimal Shown(Element element)
            => decimal.Parse(element.ValueProvider.DisplayValue, CultureInfo.InvariantCulture);

        static string Motor(string name, decimal output, bool brake)
            => $"<MotorInfoAbs i:type=\"RotateMotorInfo\"><Name>{name}</Name><Output>{output}</Output><HasBrake>{(brake ? "true" : "false")}</HasBrake></MotorInfoAbs>";

        /// <summary>A condition group as the selection profiles give it, its options not selected.</summary>
        static ConditionGroup Group(string category, params string[] options)
        {
            var group = new ConditionGroup(ControlType.CheckBox, new GroupNameInfos("Standard"), category, category, false, string.Empty,
                new ObservableCollection<Condition>(), Enumerable.Empty<ConditionGroup>(), false, true);
            group.AddConditions(options);
            return group;
        }

        /// <summary>Ticks the given options and clears the others, as the condition check boxes do.</summary>
        static void Select(ConditionGroup group, params string[] options)
        {
            foreach (var condition in group)
            {
                condition.Value = options.Contains(condition.Spec.SpecName);
            }
        }
    }
}
