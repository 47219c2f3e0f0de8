/*
 * Keeps the heights of the input-support view's two right-hand grid rows as persisted view state.
 * The data contract covers only the two private SerializableGridLength members, not the public
 * GridLength properties. OnSerializing copies the live heights into those members, and
 * OnDeserialized turns them back into GridLength values. Each DataMember reuses its public
 * property's name, so the stored entries are keyed by those names.
 */
namespace Views.InputSupport.View
{
	using BrareTra;
	using Views.Common;
	using System.Runtime.Serialization;
	using System.Windows;

	[DataContract(Namespace = "")]
	public sealed class InputSupportViewState : ViewStateAbs
	{
		/// <summary>
		/// DataContractSerializer does not run constructors, so a restored instance gets its
		/// heights only from OnDeserialized and not from Reset.
		/// </summary>
		public InputSupportViewState()
		{
			this.Reset();
		}

		private GridLength _rightUpperGridHeight;
		public GridLength RightUpperGridHeight
		{
			get { return _rightUpperGridHeight; }
			set { Set(ref _rightUpperGridHeight, value); }
		}

		private GridLength _rightLowerGridHeight;
		public GridLength RightLowerGridHeight
		{
			get { return _rightLowerGridHeight; }
			set { Set(ref _rightLowerGridHeight, value); }
		}

		[DataMember(Order = 1, Name = nameof(RightUpperGridHeight))]
		private SerializableGridLength RightUpperGridHeightValue { get; set; }

		[DataMember(Order = 2, Name = nameof(RightLowerGridHeight))]
		private SerializableGridLength RightLowerGridHeightValue { get; set; }

		/// <summary>
		/// Both defaults are 1 star, so the upper and lower rows split the height evenly; despite
		/// their Width names they feed the height properties.
		/// </summary>
		private static GridLength RightUpperInitialWidth => new GridLength(1, GridUnitType.Star);
		private static GridLength RightLowerInitialWidth => new GridLength(1, GridUnitType.Star);

		public override void Reset()
		{
			this.RightUpperGridHeight = RightUpperInitialWidth;
			this.RightLowerGridHeight = RightLowerInitialWidth;
		}

		[OnSerializing]
		private void OnSerializing(StreamingContext context)
		{
			this.RightUpperGridHeightValue = new SerializableGridLength(this.RightUpperGridHeight);
			this.RightLowerGridHeightValue = new SerializableGridLength(this.RightLowerGridHeight);
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			this.RightUpperGridHeight = this.RightUpperGridHeightValue.ToGridLength();
			this.RightLowerGridHeight = this.RightLowerGridHeightValue.ToGridLength();
		}
	}
}
