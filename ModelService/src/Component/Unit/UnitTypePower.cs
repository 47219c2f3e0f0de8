/*
 * Lists the power units, W as standard and kW. A value times StandardFactor gives W. kW is the
 * default in both unit systems.
 */
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypePower : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "Power"; } }
        public override string DefaultSIUnit { get { return "kW"; } }
        public override string DefaultUSUnit { get { return "kW"; } }
        private IUnit[] _units = new IUnit[] { new PowerW(), new PowerKW() };

        /// <summary>Wを基準にしています.</summary>
        private class PowerW : CommonUnitBaseAbs
        {
            public override string Text { get { return "W"; } }
            public override decimal StandardFactor { get; } = 1m;
        }

        /// <summary>Wを基準にしています.</summary>
        private class PowerKW : CommonUnitBaseAbs
        {
            public override string Text { get { return "kW"; } }
            /// <summary>
            /// 1.5 kW × 1000 = 1500 W.
            /// </summary>
            public override decimal StandardFactor { get; } = 1000m;
        }
    }
}
