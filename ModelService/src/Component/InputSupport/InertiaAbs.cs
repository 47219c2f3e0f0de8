/*
 * Base for one inertia item in the input-support list. It holds grouped input elements plus a
 * Result element, and recomputes Result whenever an input, a group selection or the sign choice
 * changes. CombineWithManager stores the manager's callback and then subscribes to element events,
 * so every recomputation also refreshes the manager's total. Subclasses supply CanCalc and
 * CalculateInertia and read their inputs by symbol from CalcValueCollection.
 */
namespace ModelService.Component.InputSupport {
	using System;
	using System.Runtime.Serialization;
	using System.Collections.Generic;
	using System.Linq;
	using global::Calculation;
	using global::Calculation.History;
	using SyneRia;
	using SyneRia.Extensions;
	using SyneRia.Extensions.Object;
	using BrareTraService.MMvvmLight;
	using ModelService.Component.Project;

    /******************
        設計上の懸念
        ・SelectedIndexは現在選択しているオブジェクト（UIで表示しているオブジェクト）のIndexを保存するというデータだが、
        ・あえてシリアライズの循環参照を回避する必要がないと化しているため、オブジェクトに対するインデックスを保存する仕組みになっている
        　（なので、並び替えを実施してInertiaListに保存しているインデックスが変わると不整合が生じる可能性がある）
        　現状はシリアライズの性質上InertiaListの入力順は変わらないのでおそらく大丈夫
    ******************/
    [DataContract(Namespace = "")]
	[KnownType(typeof(SolidCylinder))]
	[KnownType(typeof(HollowCylinder))]
	[KnownType(typeof(Disk))]
	[KnownType(typeof(Rectangular))]
	[KnownType(typeof(TruncatedCone))]
	[KnownType(typeof(Sphere))]
	[KnownType(typeof(Generic))]
	public abstract class InertiaAbs : SerializableObservableObject, ISerializeDataEquatable, IAnyHelp, IHelp {
		/// <summary>
		/// Serialized help id. When it is empty, HelpId falls back to a name derived from
		/// InertiaType.
		/// </summary>
		[DataMember(Order = 5, Name = "HelpId")]
        string _helpId = string.Empty;

		protected InertiaAbs(string type, string path, IEnumerable<ElementGroup> specs) {
			InertiaType = type;
			ImagePath = path;
			Specifications = specs;
		}

		/// <summary>
		/// Enum.Parse throws if InertiaType is not a member name of InertiaKind.
		/// </summary>
		public InertiaKind Kind { get { return (InertiaKind)Enum.Parse(typeof(InertiaKind), InertiaType); } }

		/// <summary>
		/// Read from the CompatibiltyAttribute on the matching InertiaKind member.
		/// </summary>
		public AppVersion CompatibleVersion { get { return Kind.GetAttribute<CompatibiltyAttribute>().Version; } }


		/// <summary>イナーシャの種類(example. solid cylinder)</summary>
		[DataMember(Order = 1)]
		public string InertiaType { get; private set; }

		int _orderNumber;

        [DataMember(Order = 2)]
		public int OrderNumber {
			get { return _orderNumber; }
			set { Set(ref _orderNumber, value); }
		}

		/// <summary>画像へのパス</summary>
		[DataMember(Order = 3)]
		public string ImagePath { get; set; }

		[DataMember(Order = 4)]
		public IEnumerable<ElementGroup> Specifications { get; private set; }

		Element _result;


		
		/// <summary>
		/// For example, an empty _helpId with InertiaType "Disk" yields "HELP_Disk".
		/// </summary>
		public string HelpId {
			get {
				if(string.IsNullOrEmpty(_helpId)){
					return "HELP_" + InertiaType;
				}
				return _helpId;
			}
		}

		/// <summary>
		/// The inertia type string doubles as the help caption.
		/// </summary>
		public string HelpCaption { get { return InertiaType; } }


		/*******************
			このクラスの本体
		*******************/

        protected HistoricalArray CalcValueCollection { get { return new HistoricalArray(CalculateElementCollection.Select(e => ModelService.Calculation.CalcValueHelper.ToCalcValue(e))); } }
		/// <summary>
		/// Skips the sign element and takes only the Selected member of each collection, so
		/// unselected alternatives never reach the calculation or SettingError.
		/// </summary>
		IEnumerable<Element> CalculateElementCollection {
			get { return Specifications.SelectMany(eg => eg.Elements).Where(et => !(et is AddTypeElement)).Flatten(ec => new Element[]{ec.Behavior.Selected}); }
		}

		/// <summary>
		/// An empty result display also counts as an error, which covers a calculation that was
		/// cleared after a failure or because CanCalc was false.
		/// </summary>
		public bool HasError { get { return SettingError || Result.ValueProvider.DisplayValue.Length == 0; } }

		/// <summary>計算条件に不備がある場合にTrue</summary>
		bool SettingError { get { return CalculateElementCollection.Any(e => e.HasError); } }

		/// <summary>
		/// Raw top-level entries of every group: plain elements, collections and the sign element.
		/// </summary>
		IEnumerable<IElementType> ElementCollection { get { return Specifications.SelectMany(eg => eg.Elements); } }

		/// <summary>
		/// Unlike CalculateElementCollection, this includes every member of each collection,
		/// selected or not.
		/// </summary>
		IEnumerable<Element> ElementCollectionWithoutAddType { get { return ElementCollection.Where(e => !(e is AddTypeElement)).Flatten(ec => ec.Elements); } }

		/// <summary>
		/// Single throws unless the specifications contain exactly one AddTypeElement.
		/// </summary>
		AddTypeElement AddTypeElement { get { return ElementCollection.Single(el => el is AddTypeElement).Cast<AddTypeElement>(); } }

		AdditionalType AddType { get { return AddTypeElement.SelectedType; } }

		public Element Result { get { return _result; } }



		/// <summary>
		/// Sets units on all elements, including unselected alternatives, so switching a selection
		/// later already shows the right unit.
		/// </summary>
		public void Initialize(MAxisSetting axisSetting) {
			foreach (var e in ElementCollectionWithoutAddType) {
				e.SetSelectedUnit(axisSetting.AxisUnitList);
			}
		}

		/// <summary>
		/// Collections are matched by group name and elements by symbol. Anything without a
		/// counterpart in other keeps its value, and duplicates make SingleOrDefault throw. The
		/// sign is copied last.
		/// </summary>
		public void UpdateValue(InertiaAbs other) {
			foreach(var collection in ElementCollection.OfType<ElementCollection>()) {
				var otherCollection = other.ElementCollection.OfType<ElementCollection>()
					.SingleOrDefault(c => c.Behavior.GroupName == collection.Behavior.GroupName);
				if (otherCollection != null) {
					collection.UpdateValue(otherCollection);
				}
			}
			foreach (var element in ElementCollectionWithoutAddType) {
				var otherElement = other.ElementCollectionWithoutAddType
					.SingleOrDefault(e => e.Symbol == element.Symbol);
				if (otherElement != null) {
					element.UpdateValue(otherElement);
				}
			}
			AddTypeElement.UpdateValue(other.AddTypeElement);
		}

		/// <summary>
		/// Density mode applies when ρ is among the calculation values, meaning the density
		/// alternative is selected. The computed weight is written into the W element without
		/// notification, so the element shows the derived value without firing OnPropertyChanged.
		/// Its error is also cleared, and the weight is then computed again for the return value.
		/// This needs exactly one collection, and that collection must contain a W member.
		/// </summary>
		protected HistoricalValue CalculateWeight(Func<HistoricalValue> fromDensity, Func<HistoricalValue> fromWeight) {
			if (CalcValueCollection.Any(c => c.Symbol.ToString() == "ρ")) {
				var d = fromDensity();
				var ww = ElementCollection.Single(e => e is ElementCollection).Cast<ElementCollection>()
					.Single(e => e.Symbol.ToString() == "W");
				ww.ValueProvider.SetStandardValueNotNotify(new StandardValue(d.ToDecimal()));
				ww.ValueProvider.ClearError();
				return fromDensity();
			} else {
				return fromWeight();
			}
		}

		Action OnResultUpdate { get; set; }
		/// <summary>
		/// Must run before any element change is handled, because OnPropertyChanged invokes
		/// OnResultUpdate. Result must already exist; it is created in OnDeserialized.
		/// </summary>
		public void CombineWithManager(Action act, string unit) {
			OnResultUpdate = act;
			Result.UnitTypeProvider.SetSelectedUnit(unit);
			RegisterEvent();
			this.UpdateResult();
		}
		
		/// <summary>
		/// Handles exactly three entry kinds. For collections, it also subscribes to the group
		/// selector so that switching alternatives triggers revalidation.
		/// </summary>
		void RegisterEvent() {
			foreach (var element in ElementCollection) {
				Element ele = element as Element;
				if (ele != null) {
					ele.ValueProvider.PropertyChanged += OnPropertyChanged;
				} else {
					ElementCollection coll = element as ElementCollection;
					if (coll != null) {
						((ElementGroupSelector)coll.Behavior).PropertyChanged += OnElementGroupSelectorChanged;
						foreach (Element e in coll) {
							e.ValueProvider.PropertyChanged += OnPropertyChanged;
						}
					} else {
						var addType = element as AddTypeElement;
						// 要素が3種類だけであることで可能になる処理（not null は保証）
						addType.PropertyChanged += OnPropertyChanged;
					}
				}
			}
		}

		/// <summary>
		/// Mirrors RegisterEvent and also lets each collection release its own handlers.
		/// </summary>
		public void UnregisterEvent() {
			foreach (var element in ElementCollection) {
				Element ele = element as Element;
				if (ele != null) {
					ele.ValueProvider.PropertyChanged -= OnPropertyChanged;
				} else {
					ElementCollection coll = element as ElementCollection;
					if (coll != null) {
						((ElementGroupSelector)coll.Behavior).PropertyChanged -= OnElementGroupSelectorChanged;
						foreach (Element e in coll) {
							e.ValueProvider.PropertyChanged -= OnPropertyChanged;
						}
						coll.UnregisterEvent();
					} else {
						var addType = element as AddTypeElement;
						// 要素が3種類だけであることで可能になる処理（not null は保証）
						addType.PropertyChanged -= OnPropertyChanged;
					}
				}
			}
		}

		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, HasError reacts only when the sender is a
		/// ValueProvider that now has an error. Handlers are detached while recomputing so that
		/// values written during the update, such as the derived W, do not re-enter this method.
		/// </summary>
		void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			ValueProvider vp = sender as ValueProvider;
			if (e.PropertyName == "StandardValue" || e.PropertyName == "HasError" && vp != null && vp.HasError || e.PropertyName == "Selected" || e.PropertyName == "SelectedType") {
				UnregisterEvent();
				UpdateResult();
				OnResultUpdate();
				RegisterEvent();
			}
		}

		/// <summary>
		/// The selected alternative is revalidated. The others are reset to their stored value and
		/// have their errors cleared, so a hidden alternative cannot keep the item in error.
		/// </summary>
		void OnElementGroupSelectorChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			ElementGroupSelector selector = sender as ElementGroupSelector;
			ElementCollection collection = selector.Parent;
			// selectorに登録されている要素に対して、ValidationをUse/Don't Useの使い分けが可能であるか実行してチェック
			foreach(var elem in collection){
				if(elem == collection.Behavior.Selected){
					elem.ValueProvider.Validate();
				}else{
					elem.ValueProvider.SetStandardValueNotNotify(elem.StandardValue);
					elem.ValueProvider.ClearError();
				}
			}
			// 他の要素のプロパティ変更と同じ操作なのでイベントを使い回す
			OnPropertyChanged(sender, e);
		}


		/// <summary>
		/// Example: CalculateInertia returns 12.5 with AdditionalType.Minus, so Result becomes
		/// -12.5. On division by zero or overflow an alert is shown and the display is cleared,
		/// which makes HasError true.
		/// </summary>
		void UpdateResult() {
			if (!SettingError && CanCalc) {
				try {
					Result.StandardValue = new StandardValue(AddSign(CalculateInertia().ToDecimal(), AddType));
				} catch (DivideByZeroException) {
					BrareTra.UIKit.AlertMessenger.Show(9732, _ => { });
					Result.ValueProvider.ClearDisplayValue();
				} catch (OverflowException) {
					BrareTra.UIKit.AlertMessenger.Show(9732, _ => { });
					Result.ValueProvider.ClearDisplayValue();
				}
			} else {
				Result.ValueProvider.ClearDisplayValue();
			}
		}

		/// <summary>
		/// Only Minus negates the value; every other AdditionalType leaves it unchanged.
		/// </summary>
		static decimal AddSign(decimal result, AdditionalType addType) {
			if (addType == AdditionalType.Minus)
				return result * -1;
			else
				return result;
		}

		/// <summary>
		/// The serializer does not run the constructor, so Result is created here.
		/// </summary>
		[OnDeserialized]
		void OnDeserialized(StreamingContext context) {
			_result = new Element(Component.Unit.UnitUtility.UnitType.InertiaMoment){
				Caption = "InertiaMoment"
			};
		}

		protected abstract bool CanCalc { get; }
		public abstract HistoricalValue CalculateInertia();
		#region ISerializeDataEquatable メンバ
		/// <summary>
		/// Compares specifications only; type, order and image path are ignored.
		/// </summary>
		public bool EqualSerializeData(object value) {
			var other = value as InertiaAbs;
			return other != null && Specifications.SequenceEqualSerializeData(other.Specifications);
		}
		#endregion
	}
}
