/*
 * Groups regenerative options under a series name and the supply voltages they apply to. It also
 * provides a keyed collection that looks a series up by that voltage sequence.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using SyneRia.Collections;

namespace ModelService.Component.MModel
{
	[DataContract(Namespace = "")]
	public class RegenerativeOptionSeries
	{
		[DataMember(Order = 1)]
		public string Name { get; private set; }

		[DataMember(Order = 2)]
		public IEnumerable<int> Voltages { get; private set; }

		[DataMember(Order = 3)]
		public IEnumerable<RegenerativeOptionInfo> RegenerativeOptionInfos { get; private set; }

		[DataMember(Order = 4)]
		public bool IsCustomDataSheet { get; private set; }

		/// <summary>
		/// isCustomDataSheet defaults to false, so callers that omit it get a standard entry.
		/// </summary>
		public RegenerativeOptionSeries(string name,
										IEnumerable<int> voltages,
										IEnumerable<RegenerativeOptionInfo> regenerativeOptionInfos,
										bool isCustomDataSheet = false)
		{
			this.Name = name;
			this.Voltages = voltages;
			this.RegenerativeOptionInfos = regenerativeOptionInfos;
			this.IsCustomDataSheet = isCustomDataSheet;
		}
	}

	/// <summary>
	/// The key is the Voltages sequence object itself, so lookups depend on how KeyedCollectionEx
	/// compares IEnumerable&lt;int&gt; keys.
	/// </summary>
	public class RegenerativeOptionCollection : KeyedCollectionEx<IEnumerable<int>, RegenerativeOptionSeries>
	{
		public RegenerativeOptionCollection()
			: base(v => v.Voltages)
		{
		}
	}
}
