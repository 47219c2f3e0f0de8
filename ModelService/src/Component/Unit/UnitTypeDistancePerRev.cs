/*
 * Lists the travel-per-revolution units, with m/rev as standard. The metric units derive from
 * SIUnitBaseAbs and the inch unit from USUnitBaseAbs. Each value is multiplied by StandardFactor
 * to give m/rev. The defaults are mm/rev in SI and in/rev in US.
 */
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypeDistancePerRev : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "DistancePerRev"; } }
        public override string DefaultSIUnit { get { return "mm/rev"; } }
        public override string DefaultUSUnit { get { return "in/rev"; } }
        private IUnit[] _units = new IUnit[] { new DistancePerRevMperREV(), new DistancePerRevMMperREV(), new DistancePerRevINperREV() };

        /// <summary>m/revを基準にしています.</summary>
        private class DistancePerRevMperREV : SIUnitBaseAbs
        {
            public override string Text { get { return "m/rev"; } }
            public override decimal StandardFactor { get; } = 1m;
        }

        /// <summary>m/revを基準にしています.</summary>
        private class DistancePerRevMMperREV : SIUnitBaseAbs
        {
            public override string Text { get { return "mm/rev"; } }
            /// <summary>
            /// 10 mm/rev × 0.001 = 0.01 m/rev.
            /// </summary>
            public override decimal StandardFactor { get; } = 1m / 1000m;
        }

        /// <summary>m/revを基準にしています.</summary>
        private class DistancePerRevINperREV : USUnitBaseAbs
        {
            public override string Text { get { return "in/rev"; } }
            /// <summary>
            /// 2.54/100 is 0.0254 m per inch, so 0.5 in/rev gives 0.0127 m/rev.
            /// </summary>
            public override decimal StandardFactor { get; } = 2.54m / 100m;
        }
    }
}
