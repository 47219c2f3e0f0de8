/*
 * Lists length units relative to one metre. m, cm and mm are SI only, and ft and in are US only,
 * so no unit appears in both modes. SI mode defaults to mm and US mode to in.
 */
using System.Collections.Generic;
using SyneRia.Math;

namespace ModelService.Component.Unit
{
    public class UnitTypeLength: UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "Length"; } }
        public override string DefaultSIUnit { get { return "mm"; } }
        public override string DefaultUSUnit { get { return "in"; } }
        private IUnit[] _units = new IUnit[] { new LengthM(), new LengthCM(), new LengthMM(), new LengthFT(), new LengthIN() };

        /// <summary>mを基準にしています.</summary>
        private class LengthM: SIUnitBaseAbs
        {
            public override string Text { get { return "m"; } }
            public override decimal StandardFactor { get; } = 1m;
        }
        /// <summary>mを基準にしています.</summary>
        private class LengthCM : SIUnitBaseAbs
        {
            public override string Text { get { return "cm"; } }
            /// <summary>
            /// 1 cm = 0.01 m.
            /// </summary>
            public override decimal StandardFactor { get; } = 1m/100m;
        }
        /// <summary>mを基準にしています.</summary>
        private class LengthMM : SIUnitBaseAbs
        {
            public override string Text { get { return "mm"; } }
            /// <summary>
            /// 1 mm = 0.001 m, so 250 mm is 0.25 m.
            /// </summary>
            public override decimal StandardFactor { get; } = 1m / 1000m;
        }
        /// <summary>mを基準にしています.</summary>
        private class LengthFT : USUnitBaseAbs
        {
            public override string Text { get { return "ft"; } }
            /// <summary>
            /// 12 × 2.54 cm = 0.3048 m per ft.
            /// </summary>
            public override decimal StandardFactor { get; } = 12m * 2.54m / 100m;
        }
        /// <summary>mを基準にしています.</summary>
        private class LengthIN : USUnitBaseAbs
        {
            public override string Text { get { return "in"; } }
            /// <summary>
            /// The inch is 2.54 cm, so 10 in is 0.254 m.
            /// </summary>
            public override decimal StandardFactor { get; } = 2.54m / 100m;
        }
    }
}
