/*
 * Holds one captioned sign choice (an AdditionalType) inside an inertia's specifications.
 * InertiaAbs subscribes to its change notifications and recomputes its result when SelectedType
 * changes. Equality of serialized data compares both the caption and the selection.
 */
namespace ModelService.Component.InputSupport {
	using System.Runtime.Serialization;
	using BrareTraService.MMvvmLight;
	using SyneRia;

	[DataContract(Namespace = "")]
	public class AddTypeElement : SerializableObservableObject, IElementType, ISerializeDataEquatable {
		public AddTypeElement(string caption, AdditionalType addTyp) {
			Caption = caption;
			SelectedType = addTyp;
		}

		[DataMember(Order = 1)]
		public string Caption { get; private set; }

		AdditionalType _selected;

        [DataMember(Order = 2)]
		public AdditionalType SelectedType {
			get{ return _selected; }
			set{ Set(ref _selected, value); }
		}
		/// <summary>
		/// Copies only the selection, because the caption is fixed by the constructor.
		/// </summary>
		public void UpdateValue(AddTypeElement other) {
			SelectedType = other.SelectedType;
		}

		public bool EqualSerializeData(object value)	{
			var other = value as AddTypeElement;
			return other != null && Caption == other.Caption && SelectedType == other.SelectedType;
		}
	}
}
