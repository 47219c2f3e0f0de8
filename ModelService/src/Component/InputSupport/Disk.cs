/*
 * Computes a disk's moment of inertia. CalculateWeight chooses where the weight comes from: D, h
 * and ρ when a density value is present, otherwise the entered W. DiskInertia then takes that
 * weight together with D, R and n. CanCalc is always true, so only element errors can block the
 * calculation.
 */
namespace ModelService.Component.InputSupport {
	using System.Runtime.Serialization;
	using System.Collections.Generic;
	using SyneRia;
	using global::Calculation;
	using global::Calculation.History;

	[DataContract(Namespace = "")]
	public class Disk : InertiaAbs {
		public Disk(string typ, string path, IEnumerable<ElementGroup> specs) : base(typ, path, specs){}

		protected override bool CanCalc { get { return true; } }
		public override HistoricalValue CalculateInertia() {
			var w = CalculateWeight(
				() => (HistoricalValue)InertiaCalc.DiskWeight<HistoricalValue, HistoricalValueAdapter>(
					CalcValueCollection[new MString("D")], CalcValueCollection[new MString("h")], CalcValueCollection[new MString("ρ")]
				),
				() => (HistoricalValue)CalcValueCollection[new MString("W")]
			);
			// The weight from either source is cast to a CalcValue so that it can be passed
			// alongside the raw symbol values.
			return (HistoricalValue)InertiaCalc.DiskInertia<HistoricalValue, HistoricalValueAdapter>(
				CalcValueCollection[new MString("D")], CalcValueCollection[new MString("R")],
				(CalcValue<HistoricalValue, HistoricalValueAdapter>)w,
				CalcValueCollection[new MString("n")]
			);
		}
	}
}
