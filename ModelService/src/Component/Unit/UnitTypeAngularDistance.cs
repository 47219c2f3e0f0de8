/*
 * Lists the angular distance units: rad as standard, revolution and degree. Each value is
 * multiplied by StandardFactor to give rad. Degree is the default in both unit systems.
 */
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypeAngularDistance : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "AngularDistance"; } }
        public override string DefaultSIUnit { get { return "degree"; } }
        public override string DefaultUSUnit { get { return "degree"; } }
        private IUnit[] _units = new IUnit[] { new AngularDistanceRAD(), new AngularDistanceR(), new AngularDistanceDEGREE() };

        /// <summary>radを基準にしています.</summary>
        private class AngularDistanceRAD : CommonUnitBaseAbs
        {
            public override string Text { get { return "rad"; } }
            public override decimal StandardFactor { get; } = 1m;
        }

        /// <summary>radを基準にしています.</summary>
        private class AngularDistanceR : CommonUnitBaseAbs
        {
            public override string Text { get { return "r"; } }
            /// <summary>
            /// One revolution is 2π rad, so 0.5 r ≈ 3.1416 rad.
            /// </summary>
            public override decimal StandardFactor { get; } = 2m * 3.1415926535897931m;
        }

        /// <summary>radを基準にしています.</summary>
        private class AngularDistanceDEGREE : CommonUnitBaseAbs
        {
            public override string Text { get { return "degree"; } }
            /// <summary>
            /// This is π/180, so 360 degree × 0.0174533 ≈ 6.2832 rad.
            /// </summary>
            public override decimal StandardFactor { get; } = 3.1415926535897931m / 180m;
        }
    }
}
