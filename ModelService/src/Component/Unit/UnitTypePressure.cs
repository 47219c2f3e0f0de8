/*
 * Lists the pressure units, with Pa as standard. The metric units derive from SIUnitBaseAbs and
 * psi from USUnitBaseAbs. Each value is multiplied by StandardFactor to give Pa. The defaults are
 * MPa in SI and psi in US.
 */
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypePressure : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "Pressure"; } }
        public override string DefaultSIUnit { get { return "MPa"; } }
        public override string DefaultUSUnit { get { return "psi"; } }
        private IUnit[] _units = new IUnit[] { new PressurePA(), new PressureKPA(), new PressureMPA(), new PressurePSI() };

        /// <summary>Paを基準にしています.</summary>
        private class PressurePA : SIUnitBaseAbs
        {
            public override string Text { get { return "Pa"; } }
            public override decimal StandardFactor { get; } = 1m;
        }

        /// <summary>Paを基準にしています.</summary>
        private class PressureKPA : SIUnitBaseAbs
        {
            public override string Text { get { return "kPa"; } }
            public override decimal StandardFactor { get; } = 1000m;
        }

        /// <summary>Paを基準にしています.</summary>
        private class PressureMPA : SIUnitBaseAbs
        {
            public override string Text { get { return "MPa"; } }
            /// <summary>
            /// 0.5 MPa × 1000000 = 500000 Pa.
            /// </summary>
            public override decimal StandardFactor { get; } = 1000000m;
        }

        /// <summary>Paを基準にしています.</summary>
        private class PressurePSI : USUnitBaseAbs
        {
            public override string Text { get { return "psi"; } }
            /// <summary>
            /// Pound-force (9.80665 × 0.45359237 ≈ 4.44822 N) over a square inch (0.0254² =
            /// 0.00064516 m²) ≈ 6894.76, so 100 psi ≈ 689476 Pa.
            /// </summary>
            public override decimal StandardFactor { get; } = 9.80665m * 0.45359237m / (0.0254m * 0.0254m);
        }
    }
}
