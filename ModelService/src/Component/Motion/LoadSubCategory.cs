/*
 * Holds the load data for either the mass or the thrust of a section, one entry per load input
 * type, with InputType choosing which entry is Current. Initialize stores the mechanism element
 * and a change callback, and changes are reported only once it has run. Without an element, the
 * sub-category is forced to the None type. With an element, every entry is initialized and its
 * LoadDataChanged event is routed to the callback. Switching InputType also notifies Current and
 * HasLoadData, since both derive from it.
 */
using ModelService.Component.Mechanism;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using BrareTraService.MMvvmLight;
using SyneRia.CustomAttribute;
using SyneRia;
using SyneRia.Extensions;
using System.ComponentModel;

namespace ModelService.Component.Motion
{
    [KnownType(typeof(LoadConstantData))]
    [KnownType(typeof(LoadPointData))]
    [KnownType(typeof(LoadDataNone))]
    [DataContract(Namespace = "")]
    public class LoadSubCategory : SerializableObservableObject, ISerializeDataEquatable
    {
        /// <summary>
        /// Both are set only by Initialize and are not part of the data contract, so a freshly
        /// deserialized object reports no changes until Initialize runs.
        /// </summary>
        [NonSerialized()]
        private SyneRia.Core.Option<Element> _loadMechanismElement;
        [NonSerialized()]
        private Action<LoadSubCategory> loadSubCategoryChanged;

        [DataMember(Order = 1, Name = "Caption")]
        public string Caption { get; private set; }

        [DataMember(Order = 2, Name = "InputType")]
        private LoadInputType _inputType;
        public LoadInputType InputType
        {
            get
            {
                return _inputType;
            }
            set
            {
                // Assigning the current value returns early, so no notifications or callback fire.
                if (_inputType == value)
                {
                    return;
                }

                _inputType = value;

                RaisePropertyChanged(nameof(InputType));
                RaisePropertyChanged(nameof(Current));
                RaisePropertyChanged(nameof(HasLoadData));

                loadSubCategoryChanged?.Invoke(this);
            }
        }

        [CollectionTargetPropertyAttribute]
        public ILoadData Current
        {
            // Throws KeyNotFoundException when the dictionary has no entry for the selected input
            // type.
            get => _loadData[_inputType];
        }

        [DataMember(Order = 4), NullableMemberAttribute("空文字とnullを同じ扱いにしているため")]
        public string HintDescription { get; private set; }

        public bool HasLoadData { get => InputType != LoadInputType.None; }
        SpecificationType SpecificationType { get; set; }

        public void Initialize(SpecificationType type, Func<StandardValue> sectionTime, SyneRia.Core.Option<Element> loadMechanismElement, Action<LoadSubCategory> loadSubCategoryChanged, MechanismType mechanismType)
        {
            _loadMechanismElement = loadMechanismElement;
            SpecificationType = type;
            this.loadSubCategoryChanged = loadSubCategoryChanged;

            // The callback is stored before this match, so forcing InputType to None below already
            // reports the change when the type was different.
            _loadMechanismElement.Match(
                () =>
                {
                    // A None entry is added only when missing, so Current stays resolvable after
                    // the forced switch, and repeated calls do not hit a duplicate-key Add.
                    if (!_loadData.ContainsKey(LoadInputType.None))
                        _loadData.Add(LoadInputType.None, new LoadDataNone());
                    InputType = LoadInputType.None;
                },
                e =>
                {
                    foreach (var carriage in _loadData.Values)
                    {
                        carriage.Initialize(type, sectionTime, e, mechanismType);
                        carriage.LoadDataChanged += OnChangedLoadData;
                    }
                }
            );
        }

        public void UnregisterEvent()
        {
            foreach (var loadData in _loadData)
            {
                loadData.Value.UnregisterEvent();
            }
        }

        public bool EqualSerializeData(object value)
        {
            var other = value as LoadSubCategory;
            if (other == null)
            {
                return false;
            }

            // Only the selected input type and its current data are compared; entries for other
            // input types and the caption take no part.
            return other.InputType.Equals(InputType) && other.Current.EqualSerializeData(Current);
        }

        private void OnChangedLoadData(object sender, EventArgs e)
        {
            loadSubCategoryChanged?.Invoke(this);
        }

        public void UpdateTotal(object sender, PropertyChangedEventArgs e)
        {
            _loadData.Values.ForEach(m => m.UpdateTotal(sender, e));
        }

        [DataMember(Order = 3, Name = "LoadData")]
        IDictionary<LoadInputType, ILoadData> _loadData = new Dictionary<LoadInputType, ILoadData>();
        /// <summary>
        /// None is excluded from the selectable types; for example, a None entry plus two other
        /// entries gives two types, so SelectableLoadInputType is true.
        /// </summary>
        public IEnumerable<LoadInputType> LoadInputTypes => _loadData.Keys.Where(i => i != LoadInputType.None);
        public bool SelectableLoadInputType => LoadInputTypes.Count() > 1;
    }
}
