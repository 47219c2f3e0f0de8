/*
 * Computes a hollow cylinder's moment of inertia. The weight comes either from D1, D2, L and ρ or
 * from the entered W, chosen by CalculateWeight. HollowCylinderInertia then combines that weight
 * with D1, D2, R and n. Calculation is refused unless D1 is larger than D2.
 */
namespace ModelService.Component.InputSupport {
	using System.Runtime.Serialization;
	using System.Collections.Generic;
	using SyneRia;
	using global::Calculation;
	using global::Calculation.History;

	[DataContract]
	public class HollowCylinder : InertiaAbs {
		public HollowCylinder(string typ, string path, IEnumerable<ElementGroup> specs) : base(typ, path, specs){}

		/// <summary>
		/// D1 must be strictly greater than D2. For example, D1=50 and D2=50 gives false, and
		/// UpdateResult then clears the result instead of calculating.
		/// </summary>
		protected override bool CanCalc { get { return CalcValueCollection[new MString("D1")].ToDecimal() > CalcValueCollection[new MString("D2")].ToDecimal(); } }

		public override HistoricalValue CalculateInertia() {
			var w = CalculateWeight(
				() => (HistoricalValue)InertiaCalc.HollowCylinderWeight<HistoricalValue, HistoricalValueAdapter>(
					CalcValueCollection[new MString("D1")], CalcValueCollection[new MString("D2")],
					CalcValueCollection[new MString("L")], CalcValueCollection[new MString("ρ")]
				),
				() => (HistoricalValue)CalcValueCollection[new MString("W")]
			);
			return (HistoricalValue)InertiaCalc.HollowCylinderInertia<HistoricalValue, HistoricalValueAdapter>(
				CalcValueCollection[new MString("D1")], CalcValueCollection[new MString("D2")],
				CalcValueCollection[new MString("R")],
				(CalcValue<HistoricalValue, HistoricalValueAdapter>)w,
				CalcValueCollection[new MString("n")]
			);
		}
	}
}
