/*
 * Manages the list of inertia items and their summed total moment of inertia. Initialize and
 * OnInputSupportStarting must run first: they provide the axis units, the apply callback and the
 * wiring of each item to UpdateResult. After that, Add, Remove and item changes all pass through
 * OnCollectionChanged or UpdateResult. This renumbers the items, tracks the current selection and
 * recomputes the validated total and CanApply.
 */
namespace ModelService.Component.InputSupport {
	using System;
	using System.Runtime.Serialization;
	using System.Linq;
	using System.Collections.Generic;
    using System.Collections.ObjectModel;
	using SyneRia;
	using SyneRia.Extensions;
	using BrareTraService.MMvvmLight;
	using ModelService.Component.Project;

	[DataContract]
	public class InputSupportManager : SerializableObservableObject, ISerializeDataEquatable {

		/// <summary>
		/// With a type given, the list starts with one item. Each arg must match exactly one
		/// element caption, including members of collections, or Single throws.
		/// </summary>
		public InputSupportManager(string typ, params InitialInertiaData[] args) {
			InputSupportData = new InputSupportData(new ObservableCollection<InertiaAbs>(), 0);
			InitializeTotalInertia();
			if (!string.IsNullOrEmpty(typ)) {
				InputSupportData.InertiaList.Add(ApplicationInfo.GetInertiaData(typ));
				
				if (args.Any()) {
					var elements = (InputSupportData.InertiaList[0].Specifications
						.SelectMany(e => e.Elements)
						.Where(e => !(e is AddTypeElement))
						.Flatten(ec => ec) as IEnumerable<Element>);
					
				    foreach (var arg in args) {
				        var e = elements.Single(a => a.Caption == arg.Name);
                        e.StandardValue = arg.Value;
				    }
				}
				UpdateOrder();
			}
		}

		InputSupportData _inputSupportData;

        [DataMember(Order=1)]
		public InputSupportData InputSupportData {
			get { return _inputSupportData; }
			set { Set(ref _inputSupportData, value); }
		}

		InertiaAbs _current;
		/// <summary>
		/// Mirrors the selection into SelectedIndex so that it survives serialization.
		/// </summary>
		public InertiaAbs CurrentInertia {
			get { return _current; }
			set {
				Set(ref _current, value);
				if (_current != null)
					InputSupportData.SelectedIndex = CurrentInertia.OrderNumber;
				RaisePropertyChanged("CanRemove");
			}
		}
        

		Element _totalInertia;
		public Element TotalInertiaMoment { get { return _totalInertia; } }

		Action<string> ApplyAction { get; set; }

        
		bool _canApply;
		public bool CanApply {
			get { return _canApply; }
			set { Set(ref _canApply, value); }
		}

		public bool CanRemove { get { return CurrentInertia != null; } }

		MAxisSetting AxisSetting { get; set; }

		public void Initialize(MAxisSetting axisSetting) {
			AxisSetting = axisSetting;
		}

		/// <summary>
		/// Rebuilds fresh items by type and copies values into them. A SelectedIndex beyond the new
		/// count leaves no current item.
		/// </summary>
		public void UpdateValue(InputSupportManager other) {
			InputSupportData.InertiaList.Clear();
			foreach(var other_InertiaData in other.InputSupportData.InertiaList){
				var thisInertia = ApplicationInfo.GetInertiaData(other_InertiaData.InertiaType);
				thisInertia.UpdateValue(other_InertiaData);
				InputSupportData.InertiaList.Add(thisInertia);
			}
			InitializeTotalInertia();
			InputSupportData.SelectedIndex = other.InputSupportData.SelectedIndex;
			OnCollectionChanged(InputSupportData.InertiaList.ElementAtOrDefault(InputSupportData.SelectedIndex));
		}

		public void SetInitialUnit(MAxisSetting axisSetting) {
			foreach (var inertia in InputSupportData.InertiaList) {
				inertia.Initialize(axisSetting);
			}
		}

		public void Apply(){
			ApplyAction(TotalInertiaMoment.ValueProvider.DisplayValue);
		}

		/// <summary>
		/// Inserts after the current item. With no current item, IndexOf returns -1, so the new
		/// item goes to position 0.
		/// </summary>
		public void Add(string typ){
			var inertia = ApplicationInfo.GetInertiaData(typ);
			inertia.Initialize(AxisSetting);
			inertia.CombineWithManager(UpdateResult, TotalInertiaMoment.UnitTypeProvider.SelectedUnit.Text);
			InputSupportData.InertiaList.Insert(InputSupportData.InertiaList.IndexOf(CurrentInertia) + 1, inertia);
			OnCollectionChanged(inertia);
		}

		/// <summary>
		/// Requires a current item (see CanRemove). Example: removing B from [A,B,C] selects C;
		/// removing C selects B; removing the last item leaves no selection.
		/// </summary>
		public void Remove() {
			var index = InputSupportData.InertiaList.IndexOf(CurrentInertia);
			CurrentInertia.UnregisterEvent();
			InputSupportData.InertiaList.Remove(CurrentInertia);
			InertiaAbs current = null;
			if (InputSupportData.InertiaList.Any()) {
				current = index < InputSupportData.InertiaList.Count ? InputSupportData.InertiaList[index] : InputSupportData.InertiaList[index - 1];
			}
			OnCollectionChanged(current);
		}

		public void UnregisterEvent() {
			foreach(var inertia in InputSupportData.InertiaList) {
				inertia.UnregisterEvent();
			}
		}

		void OnCollectionChanged(InertiaAbs current){
			UpdateOrder();
			CurrentInertia = current;
			UpdateResult();
		}

		/// <summary>
		/// Any item with an empty result blanks the total. Otherwise, results are summed with
		/// default(StandardValue) as the fallback and validated against 0 to 999999999.999. A
		/// negative total, for instance when Minus items dominate, therefore fails validation and
		/// disables Apply.
		/// </summary>
		void UpdateResult() {
			var isAnyEmpty = InputSupportData.InertiaList.Any(inertia => (inertia.Result.ValueProvider.DisplayValue).IsNullOrEmpty());

			if (isAnyEmpty) {
				EmptyTotalInertiaMoment();
				CanApply = false;
			} else {
				try{
					var resultSeq = InputSupportData.InertiaList.Select(inertia => inertia.Result.StandardValue);
					Func<StandardValue,StandardValue,StandardValue> accumulator = (a, b) => a + b;
					var result = resultSeq.AggregateOr(accumulator, default(StandardValue));
					TotalInertiaMoment.StandardValue = result;
					TotalInertiaMoment.ValueProvider.Validate();
					CanApply = !TotalInertiaMoment.HasError && InputSupportData.InertiaList.All(i => !i.HasError);
				} catch (DivideByZeroException) {
					BrareTra.UIKit.AlertMessenger.Show(9732, _ => { });
					EmptyTotalInertiaMoment();
					CanApply = false;
				} catch (OverflowException) {
					BrareTra.UIKit.AlertMessenger.Show(9732, _ => { });
					EmptyTotalInertiaMoment();
					CanApply = false;
				}

			}
		}

		void EmptyTotalInertiaMoment() {
			TotalInertiaMoment.ValueProvider.DisplayValue = "0";
			TotalInertiaMoment.ValueProvider.ClearDisplayValue();
		}

		/// <summary>
		/// Keeps each OrderNumber equal to its list index, which SelectedIndex relies on.
		/// </summary>
		void UpdateOrder() {
			foreach (var obj in InputSupportData.InertiaList.Select((v, i) => new { v, i })) {
				obj.v.OrderNumber = obj.i;
			}
		}

		/// <summary>
		/// SelectedIndex must lie within the list, or the indexer throws.
		/// </summary>
		public void OnInputSupportStarting(Action<string> apply, string selectedUnit) {
			ApplyAction = apply;
			TotalInertiaMoment.UnitTypeProvider.SetSelectedUnit(selectedUnit);
			if (InputSupportData.InertiaList.Count > 0) {
				CurrentInertia = InputSupportData.InertiaList[InputSupportData.SelectedIndex];
				foreach (var inertia in InputSupportData.InertiaList) {
					inertia.CombineWithManager(UpdateResult, selectedUnit);
				}
			}
			UpdateResult();
		}

		public bool EqualSerializeData(object value) {
			var other = value as InputSupportManager;
			return other != null && InputSupportData.InertiaList.SequenceEqualSerializeData(other.InputSupportData.InertiaList);
		}

		/// <summary>
		/// The serializer skips the constructor, so the total element is recreated here.
		/// </summary>
		[OnDeserialized]
		void OnDeserialized(StreamingContext context) {
			InitializeTotalInertia();
		}

		void InitializeTotalInertia() {
			_totalInertia = new Element(Component.Unit.UnitUtility.UnitType.InertiaMoment){
				Caption = "TotalInertiaMoment",
				ValidationProvider = new ValidationProvider(new ElementValidationInfo(0.000M, 999999999.999M, null)) // 範囲は暫定。
            };
		}
	}
}
