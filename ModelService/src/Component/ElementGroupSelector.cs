/*
 * Keeps one chosen element of an ElementCollection and persists only the group name and the
 * position of that element. Initialize, called by the owning collection, stores the parent and
 * turns the saved index into an element reference. Setting Selected later writes the element's
 * position back into the index, which is what serialization and equality use.
 */
using System.Linq;
using System.Runtime.Serialization;
using BrareTraService.MMvvmLight;

namespace ModelService.Component
{
    /// <summary>
    /// ElementCollection の中から1つの項目を選択する振る舞い
    /// The selection is saved as its index in the collection.
    /// </summary>
    [DataContract(Namespace = "")]
    public class ElementGroupSelector : SerializableObservableObject, IElementCollectionBehavior
    {
        /// <summary>
        /// An out-of-range value makes Initialize select null through ElementAtOrDefault.
        /// </summary>
        [DataMember(Order = 2, Name = "SelectedIndex")]
        private int _selectedIndex;

        private Element _selected;

        public ElementGroupSelector(string groupName, int selectedIndex)
        {
            GroupName = groupName;
            _selectedIndex = selectedIndex;
        }

        [DataMember(Order = 1)]
        public string GroupName { get; set; }

        public ElementCollection Parent { get; private set; }

        public Element Selected
        {
            get { return _selected; }
            set
            {
                // The index is recomputed only when Set reports a change and a parent is attached.
                // IndexOf gives -1 for an element that is not in the parent, null among them.
                if (Set(ref _selected, value) && Parent != null)
                {
                    _selectedIndex = Parent.Elements.ToList().IndexOf(value);
                }
            }
        }

        public void Initialize(ElementCollection parent)
        {
            Parent = parent;
            // Assigns the field directly instead of using the setter, so no change notification is
            // raised and the loaded index is kept as it is.
            _selected = parent.Elements.ElementAtOrDefault(_selectedIndex);
        }

        public bool EqualSerializeData(object value)
        {
            var other = value as ElementGroupSelector;
            // Compares positions, not elements, so selectors on different collections are equal
            // when they point at the same index.
            return other != null && GroupName == other.GroupName && _selectedIndex == other._selectedIndex;
        }
    }
}
