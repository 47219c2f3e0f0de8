/*
 * Lists angular speed units with factors relative to one rad/s. Every unit is common, so SI and US
 * modes offer the same five units and both default to degree/s.
 */
using SyneRia.Math;
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypeAngularSpeed: UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "AngularSpeed"; } }
        public override string DefaultSIUnit { get { return "degree/s"; } }
        public override string DefaultUSUnit { get { return "degree/s"; } }
        private IUnit[] _units = new IUnit[] { new AngularSpeedRADperS(), new AngularSpeedRperS(), new AngularSpeedRperMIN(), new AngularSpeedDEGREEperS(), new AngularSpeedDEGREEperMIN() };
        
        /// <summary>rad/sを基準にしています.</summary>
        internal class AngularSpeedRADperS : CommonUnitBaseAbs
        {
            public override string Text { get { return "rad/s"; } }
            public override decimal StandardFactor { get; } = 1m;
        }
        /// <summary>rad/sを基準にしています.</summary>
        internal class AngularSpeedRperS : CommonUnitBaseAbs
        {
            public override string Text { get { return "r/s"; } }
            /// <summary>
            /// This is 2π, so 1 r/s ≈ 6.28319 rad/s.
            /// </summary>
            public override decimal StandardFactor { get; } = 6.2831853071795862m;
        }
        /// <summary>rad/sを基準にしています.</summary>
        internal class AngularSpeedRperMIN : CommonUnitBaseAbs
        {
            public override string Text { get { return "r/min"; } }
            /// <summary>
            /// 2π / 60 ≈ 0.104720 rad/s per r/min.
            /// </summary>
            public override decimal StandardFactor { get; } = 2m * 3.1415926535897931m / 60m;
        }
        /// <summary>rad/sを基準にしています.</summary>
        internal class AngularSpeedDEGREEperS : CommonUnitBaseAbs
        {
            public override string Text { get { return "degree/s"; } }
            /// <summary>
            /// 2π / 360 reduces to π / 180 ≈ 0.0174533 rad/s per degree/s.
            /// </summary>
            public override decimal StandardFactor { get; } = 2m * 3.1415926535897931m / (2m * 180m);
        }
        /// <summary>rad/sを基準にしています.</summary>
        internal class AngularSpeedDEGREEperMIN : CommonUnitBaseAbs
        {
            public override string Text { get { return "degree/min"; } }
            /// <summary>
            /// A further division by 60 gives ≈ 0.000290888 rad/s per degree/min.
            /// </summary>
            public override decimal StandardFactor { get; } = 2m * 3.1415926535897931m / (2m * 180m * 60m);
        }
    }
}
