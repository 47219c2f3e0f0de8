/*
 * Lists acceleration units, and each StandardFactor gives the size of one unit in m/s². Metric
 * units are SI only, foot and inch units are US only, and G is common to both. SI mode defaults to
 * mm/s² and US mode to in/s². Both default texts must match a Text below, since UpdateUnits looks
 * them up by text.
 */
using System;
using System.Collections.Generic;
using SyneRia.Math;

namespace ModelService.Component.Unit
{
    public class UnitTypeAcceleration : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "Acceleration"; } }
        public override string DefaultSIUnit { get { return "mm/s²"; } }
        public override string DefaultUSUnit { get { return "in/s²"; } }
        /// <summary>
        /// Filtering keeps this order for SelectableUnits.
        /// </summary>
        private IUnit[] _units = new IUnit[] { new AccelerationMperS2(), new AccelerationMMperS2(), new AccelerationMperMIN2(), new AccelerationMMperMIN2(), new AccelerationFTperS2(), new AccelerationINperS2(), new AccelerationFTperMIN2(), new AccelerationINperMIN2(), new AccelerationG() };

        /// <summary>m/s²を基準にしています.</summary>
        internal class AccelerationMperS2 : SIUnitBaseAbs
        {
            public override string Text { get { return "m/s²"; } }
            public override decimal StandardFactor { get; } = 1m;
        }
        /// <summary>m/s²を基準にしています.</summary>
        internal class AccelerationMMperS2 : SIUnitBaseAbs
        {
            public override string Text { get { return "mm/s²"; } }
            /// <summary>
            /// 1 mm/s² = 0.001 m/s².
            /// </summary>
            public override decimal StandardFactor { get; } = 1m / 1000m;
        }
        /// <summary>m/s²を基準にしています.</summary>
        internal class AccelerationMperMIN2 : SIUnitBaseAbs
        {
            public override string Text { get { return "m/min²"; } }
            /// <summary>
            /// Math.Pow gives the double 3600, which converts to decimal exactly, so 1 m/min² ≈
            /// 0.000277778 m/s².
            /// </summary>
            public override decimal StandardFactor { get; } = 1m / new decimal(Math.Pow(60, 2));
        }
        /// <summary>m/s²を基準にしています.</summary>
        internal class AccelerationMMperMIN2 : SIUnitBaseAbs
        {
            public override string Text { get { return "mm/min²"; } }
            public override decimal StandardFactor { get; } = 1m / 1000m / new decimal(Math.Pow(60, 2));
        }
        /// <summary>m/s²を基準にしています.</summary>
        internal class AccelerationFTperS2 : USUnitBaseAbs
        {
            public override string Text { get { return "ft/s²"; } }
            /// <summary>
            /// 12 × 0.0254 m gives 0.3048 m/s² per ft/s².
            /// </summary>
            public override decimal StandardFactor { get; } = 12m * 2.54m / 100;
        }
        /// <summary>m/s²を基準にしています.</summary>
        internal class AccelerationINperS2 : USUnitBaseAbs
        {
            public override string Text { get { return "in/s²"; } }
            /// <summary>
            /// 0.0254 m/s² per in/s², the US default.
            /// </summary>
            public override decimal StandardFactor { get; } = 2.54m / 100;
        }
        /// <summary>m/s²を基準にしています.</summary>
        internal class AccelerationFTperMIN2 : USUnitBaseAbs
        {
            public override string Text { get { return "ft/min²"; } }
            /// <summary>
            /// 0.3048 / 3600 ≈ 0.0000846667 m/s² per ft/min².
            /// </summary>
            public override decimal StandardFactor { get; } = 12m * 2.54m / 100 / new decimal(Math.Pow(60, 2));
        }
        /// <summary>m/s²を基準にしています.</summary>
        internal class AccelerationINperMIN2 : USUnitBaseAbs
        {
            public override string Text { get { return "in/min²"; } }
            public override decimal StandardFactor { get; } = 2.54m / 100 / new decimal(Math.Pow(60, 2));
        }

        /// <summary>m/s²を基準にしています.</summary>
        private class AccelerationG : CommonUnitBaseAbs
        {
            /// <summary>
            /// A common unit, so it is selectable in both modes. One G is standard gravity, 9.80665
            /// m/s².
            /// </summary>
            public override string Text { get { return "G"; } }
            public override decimal StandardFactor { get; } = 9.80665m;
        }
    }
}
