/*
 * Lists the angle units, each converted to rad by multiplying by its StandardFactor. Degree is the
 * default in both unit systems.
 */
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypeAngle : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "Angle"; } }
        public override string DefaultSIUnit { get { return "degree"; } }
        public override string DefaultUSUnit { get { return "degree"; } }
        /// <summary>
        /// Units yields the units in this order.
        /// </summary>
        private IUnit[] _units = new IUnit[] { new AngleRAD(), new AngleDEGREE() };

        /// <summary>radを基準にしています.</summary>
        private class AngleRAD : CommonUnitBaseAbs
        {
            public override string Text { get { return "rad"; } }
            public override decimal StandardFactor { get; } = 1m;
        }

        /// <summary>radを基準にしています.</summary>
        private class AngleDEGREE : CommonUnitBaseAbs
        {
            public override string Text { get { return "degree"; } }
            /// <summary>
            /// This is π/180, so 90 degree × 0.0174533 ≈ 1.5708 rad.
            /// </summary>
            public override decimal StandardFactor { get; } = 3.1415926535897931m / 180m;
        }
    }
}
