using System;
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Component.Unit
{
    /// <summary>
    /// 単位種別と、システムで選択中の単位の管理
    /// Each UnitType member has the name of the unit type (UnitTypeAbs.Name) it stands for.
    /// </summary>
    public static class UnitUtility
    {
        /// <summary>
        /// 単位の種別
        /// </summary>
        public enum UnitType
        {
            None,
            Time,
            Length,
            Speed,
            Acceleration,
            Jerk,
            AngularDistance,
            AngularSpeed,
            AngularAcceleration,
            AngularJerk,
            Angle,
            Mass,
            Force,
            InertiaMoment,
            Torque,
            Temperature,
            Density,
            Efficiency,
            Pressure,
            FlowRate,
            Power,
            Current,
            AngularDistancePerRev,
            DistancePerRev,
        }

        private static readonly UnitTypeAbs[] _unitTypes = new UnitTypeAbs[]
        {
            new UnitTypeDefault(),
            new UnitTypeTime(),
            new UnitTypeLength(),
            new UnitTypeSpeed(),
            new UnitTypeAcceleration(),
            new UnitTypeJerk(),
            new UnitTypeAngularDistance(),
            new UnitTypeAngularSpeed(),
            new UnitTypeAngularAcceleration(),
            new UnitTypeAngularJerk(),
            new UnitTypeAngle(),
            new UnitTypeMass(),
            new UnitTypeForce(),
            new UnitTypeMoment(),
            new UnitTypeTorque(),
            new UnitTypeTemperature(),
            new UnitTypeDensity(),
            new UnitTypeEfficiency(),
            new UnitTypePressure(),
            new UnitTypeFlowRate(),
            new UnitTypePower(),
            new UnitTypeElectricCurrent(),
            new UnitTypeAngularDistancePerRev(),
            new UnitTypeDistancePerRev(),
        };

        /// <summary>
        /// Speed units and the acceleration units that go with them.
        /// </summary>
        private static readonly IDictionary<Type, Type> _accelerationUnitTypes = new Dictionary<Type, Type>
        {
            { typeof(UnitTypeSpeed.SpeedMperS), typeof(UnitTypeAcceleration.AccelerationMperS2) },
            { typeof(UnitTypeSpeed.SpeedMMperS), typeof(UnitTypeAcceleration.AccelerationMMperS2) },
            { typeof(UnitTypeSpeed.SpeedMperMIN), typeof(UnitTypeAcceleration.AccelerationMperMIN2) },
            { typeof(UnitTypeSpeed.SpeedMMperMIN), typeof(UnitTypeAcceleration.AccelerationMMperMIN2) },
            { typeof(UnitTypeSpeed.SpeedFTperS), typeof(UnitTypeAcceleration.AccelerationFTperS2) },
            { typeof(UnitTypeSpeed.SpeedINperS), typeof(UnitTypeAcceleration.AccelerationINperS2) },
            { typeof(UnitTypeSpeed.SpeedFTperMIN), typeof(UnitTypeAcceleration.AccelerationFTperMIN2) },
            { typeof(UnitTypeSpeed.SpeedINperMIN), typeof(UnitTypeAcceleration.AccelerationINperMIN2) },
            { typeof(UnitTypeAngularSpeed.AngularSpeedRADperS), typeof(UnitTypeAngularAcceleration.AngularAccelerationRADperS2) },
            { typeof(UnitTypeAngularSpeed.AngularSpeedRperS), typeof(UnitTypeAngularAcceleration.AngularAccelerationRperS2) },
            { typeof(UnitTypeAngularSpeed.AngularSpeedRperMIN), typeof(UnitTypeAngularAcceleration.AngularAccelerationRperMIN2) },
            { typeof(UnitTypeAngularSpeed.AngularSpeedDEGREEperS), typeof(UnitTypeAngularAcceleration.AngularAccelerationDEGREEperS2) },
            { typeof(UnitTypeAngularSpeed.AngularSpeedDEGREEperMIN), typeof(UnitTypeAngularAcceleration.AngularAccelerationDEGREEperMIN2) },
        };

        private static UnitMode _selectedUnitMode = UnitMode.SI;

        static UnitUtility()
        {
            foreach (var unitType in _unitTypes)
            {
                unitType.UpdateUnits(_selectedUnitMode);
            }
        }

        /// <summary>
        /// Changing the mode selects the default unit of the new mode for every unit type.
        /// </summary>
        public static UnitMode SelectedUnitMode
        {
            get { return _selectedUnitMode; }
            set
            {
                _selectedUnitMode = value;
                foreach (var unitType in _unitTypes)
                {
                    unitType.UpdateUnits(value);
                }
            }
        }

        /// <summary>
        /// Sets the unit mode, then takes over the units selected in the saved list. Unit types the
        /// list does not hold, or whose saved unit is unknown, keep the default of the mode.
        /// </summary>
        public static void Initialize(UnitMode mode, IEnumerable<UnitTypeAbs> unitList)
        {
            SelectedUnitMode = mode;
            foreach (var saved in unitList ?? Enumerable.Empty<UnitTypeAbs>())
            {
                var unitType = _unitTypes.FirstOrDefault(u => u.Name == saved.Name);
                if (unitType != null && saved.SystemSelectedUnit != null)
                {
                    unitType.SystemSelectedUnit = unitType.GetUnit(saved.SystemSelectedUnit.Text);
                }
            }
        }

        /// <summary>
        /// The unit types shown in the display unit settings.
        /// </summary>
        public static IEnumerable<UnitTypeAbs> GetUnitTypes()
        {
            return _unitTypes.Where(u => !(u is UnitTypeDefault) && u.IsDisplayUnitSetting).ToList();
        }

        public static UnitTypeAbs GetUnitType(UnitType unitType)
        {
            return _unitTypes.Single(u => u.Name == unitType.ToString());
        }

        /// <summary>
        /// The acceleration unit that matches a speed unit, e.g. mm/s² for mm/s.
        /// </summary>
        public static Type GetAccelerationUnitType(Type speedUnitType)
        {
            return _accelerationUnitTypes[speedUnitType];
        }
    }
}
