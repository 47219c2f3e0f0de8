/*
 * Holds one physical quantity's units and switches between the SI and US systems. A derived class
 * supplies Units and the two default unit texts. UpdateUnits(mode) first narrows SelectableUnits
 * to that system's units and then selects the system's default unit by its text. The one data
 * member here is the selected unit's text, which is resolved back through GetUnit when it is set.
 */
using SyneRia.Math;
using BrareTraService.MMvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.Unit
{
    [DataContract(Namespace = "")]
    [KnownType(typeof(UnitTypeTime))]
    [KnownType(typeof(UnitTypeLength))]
    [KnownType(typeof(UnitTypeSpeed))]
    [KnownType(typeof(UnitTypeAcceleration))]
    [KnownType(typeof(UnitTypeJerk))]
    [KnownType(typeof(UnitTypeAngularDistance))]
    [KnownType(typeof(UnitTypeAngularSpeed))]
    [KnownType(typeof(UnitTypeAngularAcceleration))]
    [KnownType(typeof(UnitTypeAngularJerk))]
    [KnownType(typeof(UnitTypeAngle))]
    [KnownType(typeof(UnitTypeMass))]
    [KnownType(typeof(UnitTypeForce))]
    [KnownType(typeof(UnitTypeMoment))]
    [KnownType(typeof(UnitTypeTorque))]
    [KnownType(typeof(UnitTypeTemperature))]
    [KnownType(typeof(UnitTypeDensity))]
    [KnownType(typeof(UnitTypeEfficiency))]
    [KnownType(typeof(UnitTypePressure))]
    [KnownType(typeof(UnitTypeFlowRate))]
    [KnownType(typeof(UnitTypePower))]
    [KnownType(typeof(UnitTypeElectricCurrent))]
    [KnownType(typeof(UnitTypeAngularDistancePerRev))]
    [KnownType(typeof(UnitTypeDistancePerRev))]
    public abstract class UnitTypeAbs : SerializableObservableObject
    {
        public abstract string Name { get; }
        public abstract IEnumerable<IUnit> Units { get; }
        public abstract string DefaultSIUnit { get; }
        public abstract string DefaultUSUnit { get; }

        public virtual bool IsDisplayUnitSetting { get { return true; } }
        public IEnumerable<IUnit> SelectableUnits { get; private set; }

        /// <summary>
        /// Common units pass both filters, so a unit such as G is offered in both modes. Where is
        /// deferred, so the filter runs again on each enumeration.
        /// </summary>
        private IEnumerable<IUnit> SIUnits
        {
            get { return this.Units.Where(unitBase => unitBase is SIUnitBaseAbs || unitBase is CommonUnitBaseAbs); }
        }
        private IEnumerable<IUnit> USUnits
        {
            get { return this.Units.Where(unitBase => unitBase is USUnitBaseAbs || unitBase is CommonUnitBaseAbs); }
        }

        private IUnit _systemSelectedUnit;
        public IUnit SystemSelectedUnit
        {
            get { return _systemSelectedUnit; }
            // A null value is ignored, so a failed lookup leaves the previous selection in place.
            set { if (value != null) Set(ref _systemSelectedUnit, value); }
        }

        /// <summary>
        /// The getter dereferences SystemSelectedUnit, so a unit must already be selected. An
        /// unknown text in the setter is dropped by the null check.
        /// </summary>
        [DataMember(Name = "SystemSelectedUnit")]
        public string SystemSelectedUnitText
        {
            get { return this.SystemSelectedUnit.Text; }
            set { this.SystemSelectedUnit = GetUnit(value); }
        }

        /// <summary>
        /// The list is set before the default unit, and any mode other than SI is treated as US.
        /// Example: Length in SI mode gets m, cm and mm, and selects mm.
        /// </summary>
        public void UpdateUnits(UnitMode mode)
        {
            UpdateSelectableUnits(mode);

            if (mode == UnitMode.SI)
            {
                SystemSelectedUnit = this.GetUnit(DefaultSIUnit);
            }
            else
            {
                SystemSelectedUnit = this.GetUnit(DefaultUSUnit);
            }
        }

        private void UpdateSelectableUnits(UnitMode mode)
        {
            if (mode == UnitMode.SI)
            {
                SelectableUnits = SIUnits;
            }
            else
            {
                SelectableUnits = USUnits;
            }
            // The private setter does no notification, so the change is announced here.
            RaisePropertyChanged("SelectableUnits");
        }

        /// <summary>
        /// Matches Text with case-sensitive ordinal equality and takes the first hit. It returns
        /// null when nothing matches.
        /// </summary>
        public virtual IUnit GetUnit(string text)
        {
            IUnit unit = Units.FirstOrDefault(a => text == a.Text);
            return unit;
        }
        public bool TryGetUnit(string text, out IUnit unit)
        {
            unit = Units.FirstOrDefault(a => text == a.Text);
            return unit != null;
        }
        /// <summary>
        /// Compares the exact runtime type, so a subclass does not match.
        /// </summary>
        public bool TryGetUnit(Type type, out IUnit unit)
        {
            unit = Units.FirstOrDefault(a => a.GetType() == type);
            return unit != null;
        }
    }

    /// <summary>
    /// Has no units, so GetUnit finds nothing and UpdateUnits leaves SystemSelectedUnit unchanged.
    /// </summary>
    public sealed class UnitTypeDefault : UnitTypeAbs
    {
        public override string Name { get { return "None"; } }
        public override string DefaultSIUnit { get { return string.Empty; } }
        public override string DefaultUSUnit { get { return string.Empty; } }
        public override IEnumerable<IUnit> Units { get { return Enumerable.Empty<IUnit>(); } }
    }
}
