/*
 * Lists force units relative to one newton. SI mode offers and defaults to N, and US mode to lbf.
 */
using SyneRia.Math;
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypeForce : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "Force"; } }
        public override string DefaultSIUnit { get { return "N"; } }
        public override string DefaultUSUnit { get { return "lbf"; } }
        private IUnit[] _units = new IUnit[] { new ForceN(), new ForceLBF() };
        
        /// <summary>Nを基準にしています.</summary>
        private class ForceN : SIUnitBaseAbs
        {
            public override string Text { get { return "N"; } }
            public override decimal StandardFactor { get; } = 1m;
        }
        /// <summary>Nを基準にしています.</summary>
        private class ForceLBF : USUnitBaseAbs
        {
            public override string Text { get { return "lbf"; } }
            /// <summary>
            /// One pound of mass under standard gravity: 9.80665 × 0.45359237 ≈ 4.44822 N per lbf.
            /// </summary>
            public override decimal StandardFactor { get; } = 9.80665m * 0.45359237m;
        }
    }
}
