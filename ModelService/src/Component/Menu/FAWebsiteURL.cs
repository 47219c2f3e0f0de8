using SyneRia.Globalization;
using System.Runtime.Serialization;

namespace ModelService.Component.Menu {
	/// <summary>
	/// FAサイトURL
	/// </summary>
	[DataContract(Namespace = "")]
	public class FAWebsiteURL {

		#region プロパティ
		#region 保存対象
		/// <summary>
		/// URLリンク組み合わせ辞書オブジェクト
		/// </summary>
		[DataMember(Order = 1)]
		public UrlLinkCollection UrlLinkCollection { get; protected set; }

		#endregion

		#endregion
	}
}
