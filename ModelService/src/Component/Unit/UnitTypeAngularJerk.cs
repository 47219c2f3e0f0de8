/*
 * Lists the angular jerk units: rad/s³ as standard, revolution and degree per second cubed. Each
 * value is multiplied by StandardFactor to give rad/s³. Degree/s³ is the default in both systems.
 */
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypeAngularJerk : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "AngularJerk"; } }
        public override string DefaultSIUnit { get { return "degree/s³"; } }
        public override string DefaultUSUnit { get { return "degree/s³"; } }
        private IUnit[] _units = new IUnit[] { new AngularJerkRADperS3(), new AngularJerkRperS3(), new AngularJerkDEGREEperS3() };

        /// <summary>rad/s³を基準にしています.</summary>
        private class AngularJerkRADperS3 : CommonUnitBaseAbs
        {
            public override string Text { get { return "rad/s³"; } }
            public override decimal StandardFactor { get; } = 1m;
        }

        /// <summary>rad/s³を基準にしています.</summary>
        private class AngularJerkRperS3 : CommonUnitBaseAbs
        {
            public override string Text { get { return "r/s³"; } }
            /// <summary>
            /// One revolution is 2π rad, so 2 r/s³ ≈ 12.566 rad/s³.
            /// </summary>
            public override decimal StandardFactor { get; } = 2m * 3.1415926535897931m;
        }

        /// <summary>rad/s³を基準にしています.</summary>
        private class AngularJerkDEGREEperS3 : CommonUnitBaseAbs
        {
            public override string Text { get { return "degree/s³"; } }
            /// <summary>
            /// This is π/180, so 90 degree/s³ ≈ 1.5708 rad/s³.
            /// </summary>
            public override decimal StandardFactor { get; } = 3.1415926535897931m / 180m;
        }
    }
}
