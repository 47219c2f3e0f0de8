/*
 * Data-contract record of one regenerative option's power ratings, with a factory property for a
 * placeholder entry.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
	[DataContract(Namespace = "")]
	public class RegenerativeOptionInfo : IRegenerativeOptionInfo
	{
		public RegenerativeOptionInfo(string name,
										decimal allowableContinuousPower,
										decimal maxPower,
										decimal overloadTimeConst)
		{
			this.Name = name;
			this.AllowableContinuousPower = allowableContinuousPower;
			this.MaxPower = maxPower;
			this.OverloadTimeConst = overloadTimeConst;
		}

		/// <summary>
		/// Builds the placeholder returned by NoneBuiltinRegenerativeBrake, with an empty name and
		/// every rating zero.
		/// </summary>
		private RegenerativeOptionInfo()
		{
			this.Name = string.Empty;
			this.AllowableContinuousPower = 0;
			this.MaxPower = 0;
			this.OverloadTimeConst = 0;
		}

		[DataMember(Order = 0)]
		public string Name { get; private set; }

		[DataMember(Order = 1)]
		public decimal AllowableContinuousPower { get; private set; }
		[DataMember(Order = 2)]
		public decimal MaxPower { get; private set; }
		[DataMember(Order = 3)]
		public decimal OverloadTimeConst { get; private set; }

		/// <summary>
		/// Returns a new instance on every read, so two reads are different objects. Compare such
		/// entries by their field values, not by reference.
		/// </summary>
		public static RegenerativeOptionInfo NoneBuiltinRegenerativeBrake
		{
			get { return new RegenerativeOptionInfo(); }
		}
	}
}
