/*
 * Lists torque units relative to one N・m. The US units build on the pound-force, 0.45359237 kg ×
 * 9.80665 m/s², times the lever length. SI mode has only N・m, and US mode has lbf-ft, lbf-in and
 * ozf-in with lbf-in as default.
 */
using SyneRia.Math;
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypeTorque : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "Torque"; } }
        public override string DefaultSIUnit { get { return "N・m"; } }
        public override string DefaultUSUnit { get { return "lbf-in"; } }
        private IUnit[] _units = new IUnit[] { new TorqueNM(), new TorqueLBFFT(), new TorqueLBFIN(), new TorqueOZFIN() };

        /// <summary>NMを基準にしています.</summary>
        private class TorqueNM : SIUnitBaseAbs
        {
            public override string Text { get { return "N・m"; } }
            public override decimal StandardFactor { get; } = 1m;
        }
        /// <summary>NMを基準にしています.</summary>
        private class TorqueLBFFT : USUnitBaseAbs
        {
            public override string Text { get { return "lbf-ft"; } }
            /// <summary>
            /// With the 0.3048 m foot, this is about 1.35582 N・m per lbf-ft.
            /// </summary>
            public override decimal StandardFactor { get; } = 0.45359237m * 9.80665m * 12m * 2.54m / 100m;
        }
        /// <summary>NMを基準にしています.</summary>
        private class TorqueLBFIN : USUnitBaseAbs
        {
            public override string Text { get { return "lbf-in"; } }
            /// <summary>
            /// With the 0.0254 m inch, this is about 0.112985 N・m per lbf-in.
            /// </summary>
            public override decimal StandardFactor { get; } = 0.45359237m * 9.80665m * 2.54m / 100m;
        }
        /// <summary>NMを基準にしています.</summary>
        private class TorqueOZFIN : USUnitBaseAbs
        {
            public override string Text { get { return "ozf-in"; } }
            /// <summary>
            /// One sixteenth of lbf-in, about 0.00706155 N・m per ozf-in.
            /// </summary>
            public override decimal StandardFactor { get; } = 0.45359237m / 16m * 9.80665m * 2.54m / 100m;
        }
    }
}
