using System.Runtime.Serialization;

namespace ModelService.Component.Result
{
	/// <summary>
	/// 見出しの定義
	/// </summary>
	[DataContract(Namespace = "")]
	public class HeadlineDefinition
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="itemName">項目名</param>
		/// <param name="primaryCategory">大見出しに割り当てるカテゴリ</param>
		/// <param name="secondaryCategory">小見出しに割り当てるカテゴリ</param>
		/// <param name="isVelocityCalculation">速度演算に付帯するかどうか</param>
		/// <param name="isVelocityResult">速度選定に付帯するかどうか</param>
		public HeadlineDefinition(string itemName, string primaryCategory, string secondaryCategory, bool isVelocityCalculation, bool isVelocityResult)
		{
			ItemName = itemName;
			PrimaryCategory = primaryCategory;
			SecondaryCategory = secondaryCategory;
			IsVelocityCalculation = isVelocityCalculation;
			IsVelocityResult = isVelocityResult;
		}

		/// <summary>
		/// 項目名を取得する
		/// </summary>
		[DataMember(Order = 1)]
		public string ItemName
		{
			get;
			private set;
		}

		/// <summary>
		/// 大見出しに割り当てるカテゴリを取得する
		/// </summary>
		[DataMember(Order = 2)]
		public string PrimaryCategory
		{
			get;
			private set;
		}

		/// <summary>
		/// 小見出しに割り当てるカテゴリを取得する
		/// </summary>
		[DataMember(Order = 3)]
		public string SecondaryCategory
		{
			get;
			private set;
		}

		/// <summary>
		/// 速度演算に付帯するかどうか取得する
		/// </summary>
		[DataMember(Order = 4)]
		public bool IsVelocityCalculation
		{
			get;
			private set;
		}

		/// <summary>
		/// 速度選定に付帯するかどうかを取得する
		/// </summary>
		[DataMember(Order = 5)]
		public bool IsVelocityResult
		{
			get;
			private set;
		}
	}
}
