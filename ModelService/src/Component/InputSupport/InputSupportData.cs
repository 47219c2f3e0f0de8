/*
 * Serialized state of the input-support list: the inertia items in order and the index of the
 * displayed item. SelectedIndex holds a position, so reordering the list would make it point at a
 * different item.
 */
namespace ModelService.Component.InputSupport {
	using System.Runtime.Serialization;
	using System.Collections.ObjectModel;


	[DataContract(Namespace = "")]
	public class InputSupportData {
		public InputSupportData(ObservableCollection<InertiaAbs> inertiaList, int selectedIndex) {
			InertiaList = inertiaList;
			SelectedIndex = selectedIndex;
		}

        [DataMember(Order=1)]
        public ObservableCollection<InertiaAbs> InertiaList { get; private set; }

        /// <summary>
        /// Serialized as CurrentInertia. It is assigned from the item's OrderNumber, which
        /// UpdateOrder keeps equal to the list position.
        /// </summary>
        [DataMember(Order=2, Name="CurrentInertia")]
        internal int SelectedIndex { get; set; }
	}
}
