/*
 * Data-contract record for one reducer entry. It adds an inertia ratio and a coefficient to the
 * gear ratios, inertia, maximum speed and mount direction that ReducerAbs keeps.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
	[DataContract(Namespace = "")]
	public class Reducer : ReducerAbs
	{
		public Reducer(string nominalGearRatio,
						string actualGearRatio,
						decimal inertia,
						decimal inertiaRatio,
						decimal coefficient,
						decimal maxSpeed,
						string mountDirection)
			: base(nominalGearRatio, actualGearRatio, inertia, maxSpeed, mountDirection)
		{
			this.InertiaRatio = inertiaRatio;
			this.Coefficient = coefficient;
		}

		[DataMember(Order = 1)]
		public decimal InertiaRatio { get; private set; }

		[DataMember(Order = 2)]
		public decimal Coefficient { get; private set; }
	}
}
