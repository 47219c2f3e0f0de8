/*
 * Computes a sphere's moment of inertia. The weight comes either from D and ρ or from the entered
 * W, chosen by CalculateWeight. SphereInertia then combines D, R, that weight and n. CanCalc is
 * always true.
 */
namespace ModelService.Component.InputSupport {
	using System.Runtime.Serialization;
	using System.Collections.Generic;
	using SyneRia;
	using global::Calculation;
	using global::Calculation.History;

	[DataContract(Namespace = "")]
	public class Sphere : InertiaAbs {
		public Sphere(string typ, string path, IEnumerable<ElementGroup> specs) : base(typ, path, specs){}

		protected override bool CanCalc { get { return true; } }
		public override HistoricalValue CalculateInertia() {
			var w = CalculateWeight(
				() => (HistoricalValue)InertiaCalc.SphereWeight<HistoricalValue, HistoricalValueAdapter>(
					CalcValueCollection[new MString("D")], CalcValueCollection[new MString("ρ")]
				),
				() => (HistoricalValue)CalcValueCollection[new MString("W")]
			);
			return (HistoricalValue)InertiaCalc.SphereInertia<HistoricalValue, HistoricalValueAdapter>(
				CalcValueCollection[new MString("D")], CalcValueCollection[new MString("R")],
				(CalcValue<HistoricalValue, HistoricalValueAdapter>)w,
				CalcValueCollection[new MString("n")]
			);
		}
	}
}
