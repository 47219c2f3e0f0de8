/*
 * Defines current with a single unit, A, with factor 1, so conversions leave values unchanged. A
 * is the default in both unit systems.
 */
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypeElectricCurrent : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "Current"; } }
        public override string DefaultSIUnit { get { return "A"; } }
        public override string DefaultUSUnit { get { return "A"; } }

        /// <summary>
        /// Current is not chosen in the display unit settings; UnitUtility resolves it directly.
        /// </summary>
        public override bool IsDisplayUnitSetting { get { return false; } }
        /// <summary>
        /// With one unit in the array, Units has only A to offer.
        /// </summary>
        private IUnit[] _units = new IUnit[] { new ElectricCurrentA() };

        /// <summary>Aを基準にしています.</summary>
        private class ElectricCurrentA : CommonUnitBaseAbs
        {
            public override string Text { get { return "A"; } }
            public override decimal StandardFactor { get; } = 1m;
        }
    }
}
