using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BrareTraService.MMvvmLight;
using ModelService.Component.Motion;

namespace ModelService.Component.Unit
{
    /// <summary>
    /// 1つの入力項目の単位種別と、選択中の単位を提供します。
    /// Each provider holds its own unit objects, because the speed units that depend on distance
    /// per revolution and pole count keep those values per provider. Only the unit type and the
    /// text of the selected unit are serialized.
    /// </summary>
    [DataContract(Namespace = "")]
    public class UnitTypeProvider : SerializableObservableObject
    {
        private IUnit[] _units;
        private IUnit _selectedUnit;

        [DataMember(Order = 2, Name = "SelectedUnit")]
        private string _selectedUnitText;

        public UnitTypeProvider(UnitUtility.UnitType unitType)
        {
            UnitType = unitType;
            CreateUnits();
            var systemUnit = UnitUtility.GetUnitType(unitType).SystemSelectedUnit;
            SelectUnit(systemUnit == null ? null : _units.FirstOrDefault(u => u.GetType() == systemUnit.GetType()));
        }

        [DataMember(Order = 1)]
        public UnitUtility.UnitType UnitType { get; private set; }

        public IEnumerable<IUnit> Units
        {
            get { return _units; }
        }

        /// <summary>
        /// Setting a unit selects this provider's unit of the same kind (its own instance), or
        /// the given unit when the provider has none of that kind.
        /// </summary>
        public IUnit SelectedUnit
        {
            get { return _selectedUnit; }
            set { SelectUnit(value == null ? null : _units.FirstOrDefault(u => u.GetType() == value.GetType()) ?? value); }
        }

        /// <summary>
        /// Notified after the selected unit, or a value its conversion depends on (distance per
        /// revolution, pole count), has changed and the values have been converted.
        /// </summary>
        public IUnit SelectedUnitWithOption
        {
            get { return _selectedUnit; }
        }

        /// <summary>
        /// A text that matches no unit leaves the selection unchanged.
        /// </summary>
        public void SetSelectedUnit(string unitText)
        {
            var unit = _units.FirstOrDefault(u => u.Text == unitText);
            if (unit != null)
            {
                SelectUnit(unit);
            }
        }

        /// <summary>
        /// A type that matches no unit (or null) leaves the selection unchanged.
        /// </summary>
        public void SetSelectedUnit(Type unitClassType)
        {
            var unit = _units.FirstOrDefault(u => u.GetType() == unitClassType);
            if (unit != null)
            {
                SelectUnit(unit);
            }
        }

        public IEnumerable<T> GetUnitList<T>()
        {
            return _units.OfType<T>();
        }

        /// <summary>
        /// Calls the action whenever one of the units asks for its values to be converted again.
        /// After the action, SelectedUnitWithOption is notified if the asking unit is the selected one.
        /// </summary>
        public void RegisterRequestConvert(Action<RequestConvertEventArgs> action)
        {
            foreach (var unit in _units.OfType<IUnitRequestConvert>())
            {
                unit.RequestConvert += (sender, e) =>
                {
                    action(e);
                    if (sender == _selectedUnit)
                    {
                        RaisePropertyChanged(nameof(SelectedUnitWithOption));
                    }
                };
            }
        }

        private void SelectUnit(IUnit unit)
        {
            if (_selectedUnit == unit)
            {
                return;
            }
            _selectedUnit = unit;
            _selectedUnitText = unit?.Text;
            RaisePropertyChanged(nameof(SelectedUnit));
            RaisePropertyChanged(nameof(SelectedUnitWithOption));
        }

        /// <summary>
        /// The units of the unit type, and for speeds also the motor-side and frequency units.
        /// </summary>
        private void CreateUnits()
        {
            var units = UnitUtility.GetUnitType(UnitType).Units.ToList();
            if (UnitType == UnitUtility.UnitType.Speed)
            {
                units.Add(new SpeedMotorSideRperMIN());
                units.Add(new SpeedHz());
            }
            else if (UnitType == UnitUtility.UnitType.AngularSpeed)
            {
                units.Add(new AngleSpeedMotorSideRperMIN());
                units.Add(new AngleSpeedHz());
            }
            _units = units.ToArray();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            CreateUnits();
            var systemUnit = UnitUtility.GetUnitType(UnitType).SystemSelectedUnit;
            _selectedUnit = _units.FirstOrDefault(u => u.Text == _selectedUnitText)
                            ?? (systemUnit == null ? null : _units.FirstOrDefault(u => u.GetType() == systemUnit.GetType()));
            _selectedUnitText = _selectedUnit?.Text;
        }
    }
}
