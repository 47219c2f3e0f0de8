using System.Collections.Generic;
using System.Linq;
using Calculation.History;

namespace Calculation.Data
{
    /// <summary>
    /// The transmission stages between motor and load, in the order the user set them up. The
    /// values are user input and so are kept in history form.
    /// </summary>
    public class Transmissions
    {
        /// <summary>One entry per stage in each sequence.</summary>
        public Transmissions(IEnumerable<decimal> reductionRatios, IEnumerable<decimal> inertias, IEnumerable<decimal> efficiencies, IEnumerable<decimal> lossTorques)
        {
            this.ReductionRatios = ToHistoricalArray(reductionRatios, CalcItemProperties.TransmissionReductionRatio);
            this.Inertias = ToHistoricalArray(inertias, CalcItemProperties.TransmissionInertia);
            this.Efficiencies = ToHistoricalArray(efficiencies, CalcItemProperties.TransmissionEfficiency);
            this.LossTorques = ToHistoricalArray(lossTorques, CalcItemProperties.TransmissionLossTorque);
        }

        /// <summary>Number of stages.</summary>
        public int Count => this.ReductionRatios.Count;

        /// <summary>Reduction ratio of each stage.</summary>
        public HistoricalArray ReductionRatios { get; }

        /// <summary>Inertia of each stage [kg·m²].</summary>
        public HistoricalArray Inertias { get; }

        /// <summary>Efficiency of each stage.</summary>
        public HistoricalArray Efficiencies { get; }

        /// <summary>Loss torque of each stage [N·m].</summary>
        public HistoricalArray LossTorques { get; }

        private static HistoricalArray ToHistoricalArray(IEnumerable<decimal> values, CalcItemProperty property)
            => values.ToCalcArray<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>(property).Items;
    }
}
