/*
 * Computes the inertia of an arbitrary shape from JG, R, W and n. There is no density path, so the
 * entered W is used directly, and CanCalc is always true.
 */
namespace ModelService.Component.InputSupport {
	using System.Runtime.Serialization;
	using System.Collections.Generic;
	using SyneRia;
	using global::Calculation;
	using global::Calculation.History;

	[DataContract(Namespace = "")]
	public class Generic : InertiaAbs {
		public Generic(string typ, string path, IEnumerable<ElementGroup> specs) : base(typ, path, specs){}

		protected override bool CanCalc { get { return true; } }
		public override HistoricalValue CalculateInertia() {
			return (HistoricalValue)InertiaCalc.GeneralShapeInertia<HistoricalValue, HistoricalValueAdapter>(
				CalcValueCollection[new MString("JG")], CalcValueCollection[new MString("R")], CalcValueCollection[new MString("W")],
				CalcValueCollection[new MString("n")]
			);
		}
	}
}
