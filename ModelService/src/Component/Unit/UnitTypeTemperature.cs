/*
 * Lists temperature units, with ℃ as the standard. ℉ overrides both conversion methods instead of
 * giving a factor, since the conversion needs an offset that one multiplier cannot express.
 */
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypeTemperature : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "Temperature"; } }
        public override string DefaultSIUnit { get { return "℃"; } }
        public override string DefaultUSUnit { get { return "℉"; } }
        private IUnit[] _units = new IUnit[] { new TemperatureC(), new TemperatureF() };

        /// <summary>℃を基準にしています.</summary>
        private class TemperatureC : SIUnitBaseAbs
        {
            public override string Text { get { return "℃"; } }
            public override decimal StandardFactor { get; } = 1m;
        }
        /// <summary>℃を基準にしています.</summary>
        private class TemperatureF : USUnitBaseAbs
        {
            public override string Text { get { return "℉"; } }
            public override StandardValue ConvertToStandardValue(decimal value)
            {
                // Example: 212 ℉ gives (212 − 32) / 1.8 = 100 ℃.
                return new StandardValue((value-32)/1.8m);
            }
            public override decimal ConvertFromStandardValue(StandardValue value)
            {
                // The inverse: 100 ℃ gives 100 × 1.8 + 32 = 212 ℉.
                return value.Value*1.8m+32;
            }
        }
    }
}
