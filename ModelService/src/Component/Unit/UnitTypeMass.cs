/*
 * Lists mass units relative to one kilogram. SI mode offers kg and g with kg as default, and US
 * mode offers lb and oz with lb as default.
 */
using SyneRia.Math;
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypeMass : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "Mass"; } }
        public override string DefaultSIUnit { get { return "kg"; } }
        public override string DefaultUSUnit { get { return "lb"; } }
        private IUnit[] _units = new IUnit[] { new MassKG(), new MassG(), new MassLB(), new MassOZ() };

        /// <summary>kgを基準にしています.</summary>
        private class MassKG : SIUnitBaseAbs
        {
            public override string Text { get { return "kg"; } }
            public override decimal StandardFactor { get; } = 1m;
        }
        /// <summary>kgを基準にしています.</summary>
        private class MassG : SIUnitBaseAbs
        {
            public override string Text { get { return "g"; } }
            /// <summary>
            /// 1 g = 0.001 kg.
            /// </summary>
            public override decimal StandardFactor { get; } = 1m / 1000m;
        }
        /// <summary>kgを基準にしています.</summary>
        private class MassLB : USUnitBaseAbs
        {
            public override string Text { get { return "lb"; } }
            /// <summary>
            /// The pound is 0.45359237 kg.
            /// </summary>
            public override decimal StandardFactor { get; } = 0.45359237m;
        }
        /// <summary>kgを基準にしています.</summary>
        private class MassOZ : USUnitBaseAbs
        {
            public override string Text { get { return "oz"; } }
            /// <summary>
            /// Sixteen ounces make a pound, so 1 oz ≈ 0.0283495 kg.
            /// </summary>
            public override decimal StandardFactor { get; } = 0.45359237m / 16m;
        }
    }
}
