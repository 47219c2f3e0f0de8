/*
 * Computes the mass moment of inertia of a solid cylinder input-support item from its named
 * calculation values. The weight is obtained first through CalculateWeight, given two
 * alternatives: one derives it from D, L and ρ, the other reads W directly. That weight is then
 * combined with D, R and n into a HistoricalValue.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Calculation.History;
using SyneRia;

namespace ModelService.Component.InputSupport
{
    /// <summary>中実円柱</summary>
    [DataContract(Namespace = "")]
    public class SolidCylinder : InertiaAbs
    {
        /// <summary>コンストラクタ</summary>
        public SolidCylinder(string typ, string path, IEnumerable<ElementGroup> specs)
            : base(typ, path, specs)
        {
        }

        /// <summary>
        /// Always true, so this shape is always treated as calculable and nothing is checked first.
        /// </summary>
        protected override bool CanCalc => true;

        public override HistoricalValue CalculateInertia()
        {
            var weight = CalculateWeight(() => (HistoricalValue)global::Calculation.InertiaCalc.SolidCylinderWeight<HistoricalValue, HistoricalValueAdapter>(CalcValueCollection["D"], CalcValueCollection["L"], CalcValueCollection["ρ"]),
                                         () => (HistoricalValue)CalcValueCollection["W"]);

            // The weight from the previous step is passed in place of a raw W value, so whichever
            // weight source CalculateWeight chose flows into the inertia result.
            return (HistoricalValue)global::Calculation.InertiaCalc.SolidCylinderInertia<HistoricalValue, HistoricalValueAdapter>(CalcValueCollection["D"], CalcValueCollection["R"], weight, CalcValueCollection["n"]);
        }
    }
}
