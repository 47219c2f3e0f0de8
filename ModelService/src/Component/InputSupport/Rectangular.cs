/*
 * Computes a rectangular solid's moment of inertia. The weight comes either from L1, L2, h and ρ
 * or from the entered W, chosen by CalculateWeight. RectangularSolidInertia then uses L1, L2, R,
 * that weight and n. CanCalc is always true.
 */
namespace ModelService.Component.InputSupport {
	using System.Runtime.Serialization;
	using System.Collections.Generic;
	using SyneRia;
	using global::Calculation;
	using global::Calculation.History;

	[DataContract(Namespace = "")]
	public class Rectangular : InertiaAbs {
		public Rectangular(string typ, string path, IEnumerable<ElementGroup> specs) : base(typ, path, specs){}

		protected override bool CanCalc { get { return true; } }
		public override HistoricalValue CalculateInertia() {
			var w = CalculateWeight(
				() => (HistoricalValue)InertiaCalc.RectangularSolidWeight<HistoricalValue, HistoricalValueAdapter>(
					 CalcValueCollection[new MString("L1")], CalcValueCollection[new MString("L2")], CalcValueCollection[new MString("h")],CalcValueCollection[new MString("ρ")]
				),
				() => (HistoricalValue)CalcValueCollection[new MString("W")]
			);
			// Both side lengths are passed again here, together with R, n and the chosen weight.
			return (HistoricalValue)InertiaCalc.RectangularSolidInertia<HistoricalValue, HistoricalValueAdapter>(
				CalcValueCollection[new MString("L1")], CalcValueCollection[new MString("L2")], CalcValueCollection[new MString("R")],
				(CalcValue<HistoricalValue, HistoricalValueAdapter>)w,
				CalcValueCollection[new MString("n")]
			);
		}
	}
}
