/*
 * Lists the angular acceleration units, each converted to rad/s² by multiplying by its
 * StandardFactor. The factors combine a revolution (2π) or a degree (π/180) with the time base. A
 * per-minute-squared unit divides by 3600. Degree/s² is the default in both systems.
 */
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypeAngularAcceleration : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "AngularAcceleration"; } }
        public override string DefaultSIUnit { get { return "degree/s²"; } }
        public override string DefaultUSUnit { get { return "degree/s²"; } }
        /// <summary>
        /// Units yields the units in this order.
        /// </summary>
        private IUnit[] _units = new IUnit[] { new AngularAccelerationRADperS2(), new AngularAccelerationRperS2(), new AngularAccelerationRperMIN2(), new AngularAccelerationDEGREEperS2(), new AngularAccelerationDEGREEperMIN2() };

        /// <summary>rad/s²を基準にしています.</summary>
        internal class AngularAccelerationRADperS2 : CommonUnitBaseAbs
        {
            public override string Text { get { return "rad/s²"; } }
            public override decimal StandardFactor { get; } = 1m;
        }

        /// <summary>rad/s²を基準にしています.</summary>
        internal class AngularAccelerationRperS2 : CommonUnitBaseAbs
        {
            public override string Text { get { return "r/s²"; } }
            /// <summary>
            /// One revolution is 2π rad, so 1 r/s² ≈ 6.2832 rad/s².
            /// </summary>
            public override decimal StandardFactor { get; } = 2m * 3.1415926535897931m;
        }

        /// <summary>rad/s²を基準にしています.</summary>
        internal class AngularAccelerationRperMIN2 : CommonUnitBaseAbs
        {
            public override string Text { get { return "r/min²"; } }
            /// <summary>
            /// Dividing by 60² turns per minute squared into per second squared: 60 r/min² × 2π /
            /// 3600 ≈ 0.1047 rad/s².
            /// </summary>
            public override decimal StandardFactor { get; } = 2m * 3.1415926535897931m / (60m * 60m);
        }

        /// <summary>rad/s²を基準にしています.</summary>
        internal class AngularAccelerationDEGREEperS2 : CommonUnitBaseAbs
        {
            public override string Text { get { return "degree/s²"; } }
            /// <summary>
            /// This is π/180, so 180 degree/s² gives π ≈ 3.1416 rad/s².
            /// </summary>
            public override decimal StandardFactor { get; } = 3.1415926535897931m / 180m;
        }

        /// <summary>rad/s²を基準にしています.</summary>
        internal class AngularAccelerationDEGREEperMIN2 : CommonUnitBaseAbs
        {
            public override string Text { get { return "degree/min²"; } }
            /// <summary>
            /// This is π/180 divided by 3600, so 1 degree/min² ≈ 0.00000485 rad/s².
            /// </summary>
            public override decimal StandardFactor { get; } = 3.1415926535897931m / (180m * 60m * 60m);
        }
    }
}
