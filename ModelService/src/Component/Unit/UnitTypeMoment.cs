/*
 * Lists moment of inertia units relative to one kg・m², under the name InertiaMoment. The US units
 * come in two kinds. Mass times length squared covers lb-ft², lb-in² and oz-in². The force-based
 * units lb-ft-s², lb-in-s² and oz-in-s² multiply in standard gravity, 9.80665, and a single
 * length. SI mode defaults to kg・cm² and US mode to lb-in-s².
 */
using SyneRia.Math;
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypeMoment : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "InertiaMoment"; } }
        public override string DefaultSIUnit { get { return "kg・cm²"; } }
        public override string DefaultUSUnit { get { return "lb-in-s²"; } }
        private IUnit[] _units = new IUnit[] { new MomentKGM2(), new MomentKGCM2(), new MomentLBFT2(), new MomentLBIN2(), new MomentOZIN2(), new MomentLBFTS2(), new MomentLBINS2(), new MomentOZINS2() };
        
        /// <summary>kg・m²を基準にしています.</summary>
        private class MomentKGM2 : SIUnitBaseAbs
        {
            public override string Text { get { return "kg・m²"; } }
            public override decimal StandardFactor { get; } = 1m;
        }
        /// <summary>kg・m²を基準にしています.</summary>
        private class MomentKGCM2 : SIUnitBaseAbs
        {
            public override string Text { get { return "kg・cm²"; } }
            /// <summary>
            /// 1 cm² = 0.0001 m², so 1 kg・cm² = 0.0001 kg・m².
            /// </summary>
            public override decimal StandardFactor { get; } = 1m / 10000m;
        }
        /// <summary>kg・m²を基準にしています.</summary>
        private class MomentLBFT2 : USUnitBaseAbs
        {
            public override string Text { get { return "lb-ft²"; } }
            /// <summary>
            /// 0.45359237 × 0.3048² ≈ 0.0421401 kg・m² per lb-ft².
            /// </summary>
            public override decimal StandardFactor { get; } = 0.45359237m * MathEx.Pow(12m * 2.54m / 100m, 2); 
        }
        /// <summary>kg・m²を基準にしています.</summary>
        private class MomentLBIN2 : USUnitBaseAbs
        {
            public override string Text { get { return "lb-in²"; } }
            /// <summary>
            /// 0.45359237 × 0.0254² ≈ 0.000292640 kg・m² per lb-in².
            /// </summary>
            public override decimal StandardFactor { get; } = 0.45359237m * MathEx.Pow(2.54m / 100m, 2);
        }
        /// <summary>kg・m²を基準にしています.</summary>
        private class MomentOZIN2 : USUnitBaseAbs
        {
            public override string Text { get { return "oz-in²"; } }
            /// <summary>
            /// One sixteenth of lb-in², ≈ 0.0000182900 kg・m².
            /// </summary>
            public override decimal StandardFactor { get; } = 0.45359237m / 16m * MathEx.Pow(2.54m / 100m, 2);
        }
        /// <summary>kg・m²を基準にしています.</summary>
        private class MomentLBFTS2 : USUnitBaseAbs
        {
            public override string Text { get { return "lb-ft-s²"; } }
            /// <summary>
            /// 0.45359237 × 9.80665 × 0.3048 ≈ 1.35582 kg・m² per lb-ft-s².
            /// </summary>
            public override decimal StandardFactor { get; } = 0.45359237m * 9.80665m * 12m * 2.54m / 100m;
        }
        /// <summary>kg・m²を基準にしています.</summary>
        private class MomentLBINS2 : USUnitBaseAbs
        {
            public override string Text { get { return "lb-in-s²"; } }
            /// <summary>
            /// 0.45359237 × 9.80665 × 0.0254 ≈ 0.112985 kg・m² per lb-in-s², the US default.
            /// </summary>
            public override decimal StandardFactor { get; } = 0.45359237m * 9.80665m * 2.54m / 100m;
        }
        /// <summary>kg・m²を基準にしています.</summary>
        private class MomentOZINS2 : USUnitBaseAbs
        {
            public override string Text { get { return "oz-in-s²"; } }
            public override decimal StandardFactor { get; } = 0.45359237m / 16m * 9.80665m * 2.54m / 100m;
        }
    }
}
