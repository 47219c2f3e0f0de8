using ModelService.Component;
using ModelService.Component.Mechanism;
using System.Runtime.Serialization;

namespace ModelService.Component.Project.Compatible {
	/// <summary>
	/// 共通バス・システム種別
	/// </summary>
	[DataContract]

	internal class CommonBusType {
		#region プロパティ
		/// <summary>
		/// システム種別
		/// </summary>
		[DataMember(Order = 1)]
		public MultiAxisType Type { get; private set; }

		/// <summary>
		/// 親軸もしくはグループ
		/// </summary>
		[DataMember(Order = 2)]
		public ParentType Parent { get; private set; }
		#endregion
	}
}
