/*
 * Defines dimensionless efficiency with the single common unit "-" and factor 1, so values keep
 * their number in either mode.
 */
using SyneRia.Math;
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypeEfficiency : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "Efficiency"; } }
        public override string DefaultSIUnit { get { return "-"; } }
        public override string DefaultUSUnit { get { return "-"; } }
        private IUnit[] _units = new IUnit[] { new EfficiencyDECIMAL() };

        /// <summary>-を基準にしています.</summary>
        private class EfficiencyDECIMAL : CommonUnitBaseAbs
        {
            /// <summary>
            /// Both default texts name this unit, so GetUnit must find it here.
            /// </summary>
            public override string Text { get { return "-"; } }
            public override decimal StandardFactor { get; } = 1m;
        }
    }
}
