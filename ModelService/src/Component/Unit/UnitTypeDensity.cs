/*
 * Lists density units with factors relative to one kg/m³. The pound enters as 0.45359237 kg and
 * the inch as 0.0254 m. SI mode defaults to kg/cm³ and US mode to lb/in³.
 */
using SyneRia.Math;
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypeDensity : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "Density"; } }
        public override string DefaultSIUnit { get { return "kg/cm³"; } }
        public override string DefaultUSUnit { get { return "lb/in³"; } }
        private IUnit[] _units = new IUnit[] { new DensityKGperM3(), new DensityKGperCM3(), new DensityGperCM3(), new DensityLBperFT3(), new DensityLBperIN3() };

        /// <summary>kg/m³を基準にしています.</summary>
        private class DensityKGperM3 : SIUnitBaseAbs
        {
            public override string Text { get { return "kg/m³"; } }
            public override decimal StandardFactor { get; } = 1m;
        }
        /// <summary>kg/m³を基準にしています.</summary>
        private class DensityKGperCM3 : SIUnitBaseAbs
        {
            public override string Text { get { return "kg/cm³"; } }
            /// <summary>
            /// One cm³ is 1/1,000,000 m³, so 1 kg/cm³ equals 1,000,000 kg/m³.
            /// </summary>
            public override decimal StandardFactor { get; } = 1000000m;
        }
        /// <summary>kg/m³を基準にしています.</summary>
        private class DensityGperCM3 : SIUnitBaseAbs
        {
            public override string Text { get { return "g/cm³"; } }
            /// <summary>
            /// One g/cm³ equals 1000 kg/m³.
            /// </summary>
            public override decimal StandardFactor { get; } = 1000m;
        }
        /// <summary>kg/m³を基準にしています.</summary>
        private class DensityLBperFT3 : USUnitBaseAbs
        {
            public override string Text { get { return "lb/ft³"; } }
            /// <summary>
            /// The pound is divided by MathEx.Pow of the foot, 0.3048 m, to the third power, giving
            /// about 16.0185 kg/m³ per lb/ft³.
            /// </summary>
            public override decimal StandardFactor { get; } = 0.45359237m / MathEx.Pow(0.0254m * 12m, 3);
        }
        /// <summary>kg/m³を基準にしています.</summary>
        private class DensityLBperIN3 : USUnitBaseAbs
        {
            public override string Text { get { return "lb/in³"; } }
            /// <summary>
            /// The same with the inch, giving about 27679.9 kg/m³ per lb/in³.
            /// </summary>
            public override decimal StandardFactor { get; } = 0.45359237m / MathEx.Pow(0.0254m, 3);
        }
    }
}
