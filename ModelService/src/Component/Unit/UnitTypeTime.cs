/*
 * Lists time units with factors relative to one second. UnitTypeAbs uses them to fill the
 * selectable list and to look up the default unit text.
 */
using System.Collections.Generic;
using SyneRia.Math;

namespace ModelService.Component.Unit
{
    public class UnitTypeTime : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "Time"; } }
        public override string DefaultSIUnit { get { return "s"; } }
        public override string DefaultUSUnit { get { return "s"; } }
        /// <summary>
        /// All units are common units, so both systems offer s, ms, min and us (the interval unit
        /// of log-viewer files), and both default to seconds.
        /// </summary>
        private IUnit[] _units = new IUnit[] { new TimeS(), new TimeMS(), new TimeMIN(), new TimeUS() };

        /// <summary>sを基準にしています.</summary>
        private class TimeS : CommonUnitBaseAbs
        {
            /// <summary>
            /// Both default texts look up this Text through GetUnit, so renaming it means changing
            /// DefaultSIUnit and DefaultUSUnit as well.
            /// </summary>
            public override string Text { get { return "s"; } }
            public override decimal StandardFactor { get; } = 1m;
        }
        /// <summary>sを基準にしています.</summary>
        private class TimeMS : CommonUnitBaseAbs
        {
            public override string Text { get { return "ms"; } }
            /// <summary>
            /// 1 ms = 0.001 s.
            /// </summary>
            public override decimal StandardFactor { get; } = 1m/1000m;
        }
        /// <summary>sを基準にしています.</summary>
        private class TimeMIN : CommonUnitBaseAbs
        {
            public override string Text { get { return "min"; } }
            /// <summary>
            /// 60 s per minute, so 2.5 min is 150 s.
            /// </summary>
            public override decimal StandardFactor { get; } = 60m;
        }
        /// <summary>sを基準にしています.</summary>
        private class TimeUS : CommonUnitBaseAbs
        {
            public override string Text { get { return "us"; } }
            /// <summary>
            /// 1 us = 0.000001 s, so 1,500,000 us is 1.5 s.
            /// </summary>
            public override decimal StandardFactor { get; } = 1m/1000000m;
        }
    }
}
