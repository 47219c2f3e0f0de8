/*
 * Lists jerk units relative to one m/s³, with no common unit. SI mode lists m/s³ and mm/s³ and
 * defaults to mm/s³. US mode lists ft/s³ and in/s³ and defaults to in/s³.
 */
using System.Collections.Generic;
using SyneRia.Math;

namespace ModelService.Component.Unit
{
    public class UnitTypeJerk : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "Jerk"; } }
        public override string DefaultSIUnit { get { return "mm/s³"; } }
        public override string DefaultUSUnit { get { return "in/s³"; } }
        private IUnit[] _units = new IUnit[] { new JerkMperS3(), new JerkMMperS3(), new JerkFTperS3(), new JerkINperS3() };

        /// <summary>m/s³を基準にしています.</summary>
        private class JerkMperS3 : SIUnitBaseAbs
        {
            public override string Text { get { return "m/s³"; } }
            public override decimal StandardFactor { get; } = 1m;
        }
        /// <summary>m/s³を基準にしています.</summary>
        private class JerkMMperS3 : SIUnitBaseAbs
        {
            public override string Text { get { return "mm/s³"; } }
            /// <summary>
            /// 1 mm/s³ = 0.001 m/s³.
            /// </summary>
            public override decimal StandardFactor { get; } = 1m / 1000m;
        }
        /// <summary>m/s³を基準にしています.</summary>
        private class JerkFTperS3 : USUnitBaseAbs
        {
            public override string Text { get { return "ft/s³"; } }
            /// <summary>
            /// 0.3048 m/s³ per ft/s³, the foot being 12 × 2.54 cm.
            /// </summary>
            public override decimal StandardFactor { get; } = 12m * 2.54m / 100m;
        }
        /// <summary>m/s³を基準にしています.</summary>
        private class JerkINperS3 : USUnitBaseAbs
        {
            public override string Text { get { return "in/s³"; } }
            /// <summary>
            /// 0.0254 m/s³ per in/s³.
            /// </summary>
            public override decimal StandardFactor { get; } = 2.54m / 100m;
        }
    }
}
