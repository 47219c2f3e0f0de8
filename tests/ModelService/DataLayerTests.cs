namespace Tests.ModelService
{
    using System.Globalization;

    using global::ModelService.Component;
    using global::ModelService.Component.Motion;
    using global::ModelService.Component.Unit;
    using global::SyneRia.Core;

    using Xunit;

    using static ModelData;

    /// <summary>
    /// Values entered and read back through the unit types the views bind (an element's display
    /// value and selected unit).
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

        /// <summary>The number the element shows.</summary>
        static decimal Shown(Element element)
            => decimal.Parse(element.ValueProvider.DisplayValue, CultureInfo.InvariantCulture);
    }
}
