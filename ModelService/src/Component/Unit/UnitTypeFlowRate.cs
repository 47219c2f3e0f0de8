/*
 * Lists the flow rate units, with m³/s as standard. The metric units derive from SIUnitBaseAbs and
 * cubic feet per minute from USUnitBaseAbs. Each value is multiplied by StandardFactor to give
 * m³/s. The defaults are m³/min in SI and ft³/min in US.
 */
using System.Collections.Generic;

namespace ModelService.Component.Unit
{
    public class UnitTypeFlowRate : UnitTypeAbs
    {
        public override IEnumerable<IUnit> Units { get { return _units; } }
        public override string Name { get { return "FlowRate"; } }
        public override string DefaultSIUnit { get { return "m³/min"; } }
        public override string DefaultUSUnit { get { return "ft³/min"; } }
        private IUnit[] _units = new IUnit[] { new FlowRateM3perS(), new FlowRateM3perMIN(), new FlowRateLperMIN(), new FlowRateFT3perMIN() };

        /// <summary>m³/sを基準にしています.</summary>
        private class FlowRateM3perS : SIUnitBaseAbs
        {
            public override string Text { get { return "m³/s"; } }
            public override decimal StandardFactor { get; } = 1m;
        }

        /// <summary>m³/sを基準にしています.</summary>
        private class FlowRateM3perMIN : SIUnitBaseAbs
        {
            public override string Text { get { return "m³/min"; } }
            /// <summary>
            /// 3 m³/min / 60 = 0.05 m³/s.
            /// </summary>
            public override decimal StandardFactor { get; } = 1m / 60m;
        }

        /// <summary>m³/sを基準にしています.</summary>
        private class FlowRateLperMIN : SIUnitBaseAbs
        {
            public override string Text { get { return "L/min"; } }
            /// <summary>
            /// A litre is 1/1000 m³, and dividing by 60 gives per second: 600 L/min → 0.01 m³/s.
            /// </summary>
            public override decimal StandardFactor { get; } = 1m / 1000m / 60m;
        }

        /// <summary>m³/sを基準にしています.</summary>
        private class FlowRateFT3perMIN : USUnitBaseAbs
        {
            public override string Text { get { return "ft³/min"; } }
            /// <summary>
            /// 12 × 0.0254 = 0.3048 m per foot, cubed ≈ 0.0283168 m³, /60 ≈ 0.000471947, so 100
            /// ft³/min ≈ 0.0472 m³/s.
            /// </summary>
            public override decimal StandardFactor { get; } = 12m * 0.0254m * 12m * 0.0254m * 12m * 0.0254m / 60m;
        }
    }
}
