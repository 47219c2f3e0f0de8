/*
 * Data-contract record for a reducer series. ReducerSeriesAbs holds the reducer type and the list
 * of Reducer entries. This class adds the series' torque limit, protection ratings, permitted
 * installations, ambient temperature range and altitude, all fixed at construction.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
	[DataContract(Namespace = "")]
	public class ReducerSeries : ReducerSeriesAbs
	{
		public ReducerSeries(ReducerType reducerType,
								decimal maxTrqLimit,
								int waterproof,
								int dustproof,
								IEnumerable<string> installations,
								Temperature temperature,
								int altitude,
								IEnumerable<Reducer> reducers)
			: base(reducerType, reducers)
		{
			// Only the type and the reducers go to the base; this class stores the remaining
			// arguments itself.
			this.MaxTrqLimit = maxTrqLimit;
			this.Waterproof = waterproof;
			this.Dustproof = dustproof;
			this.Installations = installations;
			this.Temperature = temperature;
			this.Altitude = altitude;
		}

		[DataMember(Order = 1)]
		public decimal MaxTrqLimit { get; private set; }

		[DataMember(Order = 2)]
		public int Waterproof { get; private set; }

		[DataMember(Order = 3)]
		public int Dustproof { get; private set; }

		[DataMember(Order = 4)]
		public IEnumerable<string> Installations { get; private set; }

		[DataMember(Order = 5)]
		public Temperature Temperature { get; private set; }

		[DataMember(Order = 6)]
		public int Altitude { get; private set; }
	}
}
