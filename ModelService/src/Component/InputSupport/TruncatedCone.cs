namespace ModelService.Component.InputSupport {
	using System.Runtime.Serialization;
	using System.Collections.Generic;
	using SyneRia;
	using global::Calculation;
	using global::Calculation.History;

	/// <summary>
	/// 円錐台. D1 and D2 are the diameters of the two ends and L the length; the weight comes from
	/// D1, D2, L and ρ when ρ is present, otherwise from W.
	/// </summary>
	[DataContract(Namespace = "")]
	public class TruncatedCone : InertiaAbs {
		public TruncatedCone(string typ, string path, IEnumerable<ElementGroup> specs) : base(typ, path, specs){}

		/// <summary>
		/// Any input combination is accepted here; input errors still block the calculation through
		/// SettingError.
		/// </summary>
		protected override bool CanCalc { get { return true; } }

		public override HistoricalValue CalculateInertia() {
			var w = CalculateWeight(
				() => (HistoricalValue)InertiaCalcExtra.TruncatedConeWeight<HistoricalValue, HistoricalValueAdapter>(
					CalcValueCollection[new MString("D1")], CalcValueCollection[new MString("D2")],
					CalcValueCollection[new MString("L")], CalcValueCollection[new MString("ρ")]
				),
				() => (HistoricalValue)CalcValueCollection[new MString("W")]
			);
			return (HistoricalValue)InertiaCalcExtra.TruncatedConeInertia<HistoricalValue, HistoricalValueAdapter>(
				CalcValueCollection[new MString("D1")], CalcValueCollection[new MString("D2")],
				CalcValueCollection[new MString("R")],
				(CalcValue<HistoricalValue, HistoricalValueAdapter>)w,
				CalcValueCollection[new MString("n")]
			);
		}
	}
}
