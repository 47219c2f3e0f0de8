/*
 * Lists the angle-per-revolution units, with rad/rev as standard. A value times StandardFactor
 * gives rad/rev. Degree/rev is the default in both unit systems.
 */
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypeAngularDistancePerRev : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "AngularDistancePerRev"; } }
        public override string DefaultSIUnit { get { return "degree/rev"; } }
        public override string DefaultUSUnit { get { return "degree/rev"; } }
        private IUnit[] _units = new IUnit[] { new AngularDistancePerRevRADperREV(), new AngularDistancePerRevDEGREEperREV() };

        /// <summary>rad/revを基準にしています.</summary>
        private class AngularDistancePerRevRADperREV : CommonUnitBaseAbs
        {
            public override string Text { get { return "rad/rev"; } }
            public override decimal StandardFactor { get; } = 1m;
        }

        /// <summary>rad/revを基準にしています.</summary>
        private class AngularDistancePerRevDEGREEperREV : CommonUnitBaseAbs
        {
            public override string Text { get { return "degree/rev"; } }
            /// <summary>
            /// This is π/180, so 30 degree/rev ≈ 0.5236 rad/rev.
            /// </summary>
            public override decimal StandardFactor { get; } = 3.1415926535897931m / 180m;
        }
    }
}
