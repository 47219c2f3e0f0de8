/*
 * Lists speed units relative to one m/s. Metric units are SI only and foot and inch units are US
 * only. SI mode offers m/s, mm/s, m/min and mm/min with mm/s as default. US mode offers ft/s,
 * in/s, ft/min and in/min with in/s as default.
 */
using System.Collections.Generic;
using SyneRia.Math;

namespace ModelService.Component.Unit
{
    public class UnitTypeSpeed: UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "Speed"; } }
        public override string DefaultSIUnit { get { return "mm/s"; } }
        public override string DefaultUSUnit { get { return "in/s"; } }
        private IUnit[] _units = new IUnit[] { new SpeedMperS(), new SpeedMMperS(), new SpeedMperMIN(), new SpeedMMperMIN(), new SpeedFTperS(), new SpeedINperS(), new SpeedFTperMIN(), new SpeedINperMIN() };

        /// <summary>m/sを基準にしています.</summary>
        internal class SpeedMperS : SIUnitBaseAbs
        {
            public override string Text { get { return "m/s"; } }
            public override decimal StandardFactor { get; } = 1m;
        }
        /// <summary>m/sを基準にしています.</summary>
        internal class SpeedMMperS : SIUnitBaseAbs
        {
            public override string Text { get { return "mm/s"; } }
            /// <summary>
            /// 1 mm/s = 0.001 m/s, so 500 mm/s is 0.5 m/s.
            /// </summary>
            public override decimal StandardFactor { get; } = 1m / 1000m;
        }
        /// <summary>m/sを基準にしています.</summary>
        internal class SpeedMperMIN : SIUnitBaseAbs
        {
            public override string Text { get { return "m/min"; } }
            /// <summary>
            /// Dividing by 60 turns per minute into per second, so 1 m/min ≈ 0.0166667 m/s.
            /// </summary>
            public override decimal StandardFactor { get; } = 1m / 60m;
        }
        /// <summary>m/sを基準にしています.</summary>
        internal class SpeedMMperMIN : SIUnitBaseAbs
        {
            public override string Text { get { return "mm/min"; } }
            /// <summary>
            /// 1 / 60 / 1000 = 1/60000 m/s per mm/min.
            /// </summary>
            public override decimal StandardFactor { get; } = 1m / 60m / 1000m;
        }
        /// <summary>m/sを基準にしています.</summary>
        internal class SpeedFTperS : USUnitBaseAbs
        {
            public override string Text { get { return "ft/s"; } }
            /// <summary>
            /// 0.3048 m/s per ft/s.
            /// </summary>
            public override decimal StandardFactor { get; } = 12m * 2.54m / 100m;
        }
        /// <summary>m/sを基準にしています.</summary>
        internal class SpeedINperS : USUnitBaseAbs
        {
            public override string Text { get { return "in/s"; } }
            /// <summary>
            /// 0.0254 m/s per in/s, the US default.
            /// </summary>
            public override decimal StandardFactor { get; } = 2.54m / 100;
        }
        /// <summary>m/sを基準にしています.</summary>
        internal class SpeedFTperMIN : USUnitBaseAbs
        {
            public override string Text { get { return "ft/min"; } }
            /// <summary>
            /// 0.3048 / 60 = 0.00508 m/s per ft/min.
            /// </summary>
            public override decimal StandardFactor { get; } = 12m * 2.54m / 100 / 60m;
        }
        /// <summary>m/sを基準にしています.</summary>
        internal class SpeedINperMIN : USUnitBaseAbs
        {
            public override string Text { get { return "in/min"; } }
            /// <summary>
            /// 0.0254 / 60 ≈ 0.000423333 m/s per in/min.
            /// </summary>
            public override decimal StandardFactor { get; } = 2.54m / 100 / 60m;
        }
    }
}
