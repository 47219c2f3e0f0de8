/*
 * Keeps one selected display unit per unit type in step across every section that the getSections
 * delegate returns. When any UnitTypeProvider changes its SelectedUnit, every other provider of
 * that type is switched to match, and then the unitChanged callback runs. It also pushes the
 * distance per revolution and the pole count into the motion units of all providers, and it tracks
 * whether speed is shown at the load end, at the motor end or as operating frequency.
 * InitializeMotionUnitManager has to run before most other members, because they call the
 * delegates it stores or read the selection dictionary it creates. On save, the selected unit
 * classes are written as type full names, and on load they are rebuilt with Type.GetType.
 */
using SyneRia;
using SyneRia.Core;
using SyneRia.CustomAttribute;
using SyneRia.Extensions;
using BrareTra.Controls;
using BrareTraService.MMvvmLight;
using ModelService.Component.Mechanism;
using ModelService.Component.Unit;
using ModelService.Component.UnitSetting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;


namespace ModelService.Component.Motion
{
    /// <summary>
    /// Only members marked DataMember are serialized, and this includes private fields such as the
    /// pole count and the selection names.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MotionUnitManager : SerializableObservableObject, ISerializeDataEquatable
    {
        #region Event
        public event EventHandler<MotionUnitErrorEventArgs> ErrorOccurred;
        public event EventHandler SelectedSpeedUnitChanged;
        public event EventHandler DistancePerRevolutionChanged;

        #endregion Event

        #region ValidationUnit

        #region SpeedUnit

        /// <summary>
        /// Set in InitializeMotionUnitManager from the load mechanism type, and it picks whether
        /// SelectedSpeedUnitText returns angular or linear speed unit classes.
        /// </summary>
        private UnitUtility.UnitType SpeedUnitType { get; set; }

        [DataMember(Order = 1, Name = "SelectedSpeedUnit")]
        private SpeedUnit _selectedSpeedUnit = SpeedUnit.LoadEnd;
        public SpeedUnit SelectedSpeedUnit
        {
            get { return _selectedSpeedUnit; }
            // Ignores a repeated value, and ignores a switch to operating frequency while
            // CanChangeHz is false; either way it raises no events.
            set
            {
                if (_selectedSpeedUnit == value)
                {
                    return;
                }

                if (value == SpeedUnit.OperatingFrequency && !CanChangeHz())
                {
                    return;
                }

                // This reads the old value because the field is not assigned yet, so the current
                // load-side unit class is remembered only when leaving LoadEnd, and coming back to
                // LoadEnd restores it.
                if (SelectedSpeedUnit == SpeedUnit.LoadEnd)
                {
                    LastTimeLoadSpeedUnitClassType = GetUnitByUnitType(SpeedUnitType).GetType();
                }
                _selectedSpeedUnit = value;
                SpeedUnitAndValidation.NotifyValueUpdate();
                // Switches every provider of the speed unit type to the class chosen for the new
                // SpeedUnit, and then invokes the unitChanged callback.
                ReflectSelectedUnit(SpeedUnitType, SelectedSpeedUnitText());

                SelectedSpeedUnitChanged?.Invoke(this, new EventArgs());
                RaisePropertyChanged(nameof(SelectedSpeedUnit));
                // SelectedHz is derived from SelectedSpeedUnit, so it is notified along with it.
                RaisePropertyChanged(nameof(SelectedHz));
            }
        }
        /// <summary>
        /// Supplied by InitializeMotionUnitManager, and operating frequency may be chosen only
        /// while it returns false.
        /// </summary>
        private Func<bool> _enableServo;
        public bool CanChangeHz()
        {
            return !_enableServo();
        }

        BrareTra.Controls.ValueAndValidationAbs _speedUnitAndValidation;
        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public ValueAndValidationAbs SpeedUnitAndValidation => _speedUnitAndValidation ?? (_speedUnitAndValidation = CreateSpeedUnitAndValidation());

        /// <summary>
        /// The third delegate checks a proposed unit and reports the reason through ErrorOccurred:
        /// operating frequency is refused while CanChangeHz is false, and any unit is refused while
        /// MotorMMperRev has no value.
        /// </summary>
        private ValueAndValidationAbs CreateSpeedUnitAndValidation()
        {
            return new SpeedUnitAndValidation(
                () => SelectedSpeedUnit,
                (u) => SelectedSpeedUnit = u,
                (u) =>
                {
                    if (u == SpeedUnit.OperatingFrequency && !CanChangeHz())
                    {
                        ErrorOccurred?.Invoke(this, new MotionUnitErrorEventArgs(MotionUnitConvertError.CanNotChangeToHz));
                        return false;
                    }
                    if (!MotorMMperRev.HasValue)
                    {
                        ErrorOccurred?.Invoke(this, new MotionUnitErrorEventArgs(MotionUnitConvertError.NotSetDistancePerRev));
                        return false;
                    }

                    return true;
                });
        }

        /// <summary>
        /// Full name of the remembered load-end speed unit class, filled in OnSerializing, and null
        /// when none has been recorded.
        /// </summary>
        [DataMember(Order = 1, Name = "LastTimeLoadSpeedUnit")]
        [NullableMember("選択していない状態ではこの値をnullとしているため。nullではなく空文字としたいが社内リリース版との互換性のため、nullを許可する")]
        string _lastTimeLoadSpeedUnitTypeforSave;
        private Type LastTimeLoadSpeedUnitClassType { get; set; }
        /// <summary>
        /// Maps the current SpeedUnit to a unit class; for example, MotorEnd gives
        /// AngleSpeedMotorSideRperMIN for angular speed and SpeedMotorSideRperMIN for linear speed,
        /// while LoadEnd and unknown values give the remembered load-end class.
        /// </summary>
        Type SelectedSpeedUnitText()
        {
            switch (SelectedSpeedUnit)
            {
                case SpeedUnit.LoadEnd:
                    return LastTimeLoadSpeedUnitClassType;

                case SpeedUnit.MotorEnd:
                    return SpeedUnitType == UnitUtility.UnitType.AngularSpeed ? typeof(AngleSpeedMotorSideRperMIN) : typeof(SpeedMotorSideRperMIN);

                case SpeedUnit.OperatingFrequency:
                    return SpeedUnitType == UnitUtility.UnitType.AngularSpeed ? typeof(AngleSpeedHz) : typeof(SpeedHz);

                default:
                    return LastTimeLoadSpeedUnitClassType;
            }
        }

        public bool SelectedHz => SelectedSpeedUnit == SpeedUnit.OperatingFrequency;
        private Mechanism.MechanismType _mechanismType;
        /// <summary>
        /// False only for the LinearServo and WinderUnwinder mechanisms.
        /// </summary>
        public bool IsAvailableSpeedUnitConversion => _mechanismType != MechanismType.LinearServo && _mechanismType != MechanismType.WinderUnwinder;

        // Key:UnitType, Value: Type
        [DataMember(Order = 2, Name = "SelectedUnits")]
        Dictionary<UnitUtility.UnitType, string> _motionSelectedUnitsforSave;
        /// <summary>
        /// Live selection per unit type, with a full-name copy in the serialized field above. It
        /// stays null until the first initialization or until deserialization, and
        /// InitializeMotionUnitManager uses that null to tell a new model from a loaded project.
        /// </summary>
        Dictionary<UnitUtility.UnitType, Type> _motionSelectedUnits;
        #endregion SpeedUnit


        IEnumerable<int> _poles;
        /// <summary>
        /// Read from ApplicationInfo on first access and cached.
        /// </summary>
        public IEnumerable<int> Poles => _poles ?? (_poles = ApplicationInfo.MotorSeriesInfo.PoleList);


        #endregion ValidationUnit


        #region Unit

        #region ResetUnitSelection
        /// <summary>
        /// After clearing, GetUnitByUnitType falls back to each type's system-selected unit, and
        /// sections added later keep their own units.
        /// </summary>
        public void ResetUnits()
        {
            _motionSelectedUnits.Clear();
        }
        #endregion ResetUnitSelection
        #endregion Unit

        #region InitializeMethod

        #region ModelUnitSetting

        Func<IEnumerable<SectionAbs>> _getSections;
        Action _unitChanged;
        /// <summary>
        /// Pole count pushed into every motion unit, default 4.
        /// </summary>
        [DataMember(Order = 3, Name = "Pole")]
        int _pole = 4;
        /// <summary>
        /// 移動機構クラスからプロパティを取得し、初期化を行う
        /// </summary>
        /// <param name="getSections"></param>
        /// <param name="unitChanged"></param>
        public void InitializeMotionUnitManager(Func<IEnumerable<SectionAbs>> getSections, Action unitChanged,Func<bool> enableServo ,Calculation.DistancePerRev distancePerRev, LoadMechanismType loadMechType, MechanismType mechType, IEnumerable<UnitTypeAbs> axisUnitList)
        {
            _enableServo = enableServo;
            _getSections = getSections;
            _unitChanged = unitChanged;
            _motorMMperRev = distancePerRev.Value;
            _mechanismType = mechType;
            // Rotary and Crank loads use angular speed, and every other load mechanism uses linear
            // speed.
            if(loadMechType == LoadMechanismType.Rotary || loadMechType==LoadMechanismType.Crank)
            {
                SpeedUnitType = UnitUtility.UnitType.AngularSpeed;
            }
            else
            {
                SpeedUnitType = UnitUtility.UnitType.Speed;
            }
            // Clears the re-entry guard used by ReflectSelectedUnit.
            _isUnitChanging = false;

            bool isLoadProject = false;
            Action<UnitTypeProvider> initAction;
            // On first use, each provider's type is seeded with the system-selected unit from
            // axisUnitList. On a loaded project, the deserialized selections are kept and
            // isLoadProject is passed on.
            if (_motionSelectedUnits == null) //最初のInitializeの時。時系列波形作成クラスのコンストラクタの中で初期化
            {
                _motionSelectedUnits = new Dictionary<UnitUtility.UnitType, Type>();
                initAction = unit => _motionSelectedUnits[unit.UnitType] = axisUnitList.GetUnitType(unit.UnitType).SystemSelectedUnit.GetType();
            }
            else  //データ読込み時。
            {
                initAction = unit => { };
                isLoadProject = true;
            }
            _getSections().ForEach(e => InitializeSectionUnit(e, initAction, isLoadProject));
        }

        /// <summary>
        /// A section added later takes the remembered unit for each type that has one, and
        /// otherwise keeps its own unit.
        /// </summary>
        public void InitializeNewSectionUnit(SectionAbs section)
        {
            InitializeSectionUnit(section, unit =>
            {
                if (_motionSelectedUnits.ContainsKey(unit.UnitType))
                {
                    unit.SetSelectedUnit(_motionSelectedUnits[unit.UnitType]);
                }
            }, false);
        }

        /// <summary>
        /// For each provider except those of type None, it applies the given selection action,
        /// pushes the distance per revolution and the pole count, refreshes and validates the
        /// section's elements, and then subscribes to SelectedUnit changes.
        /// </summary>
        void InitializeSectionUnit(SectionAbs section, Action<UnitTypeProvider> initSelectedUnitAction, bool isLoadProject)
        {
            // 加速区分から取得
            var unitProviderList = section.GetUnitTypeProviders();
            foreach (var unitTypeProvider in unitProviderList)
            {
                if (unitTypeProvider.UnitType == UnitUtility.UnitType.None)
                {
                    continue;
                }
                initSelectedUnitAction(unitTypeProvider);
                // Only angular speed is forced here: a remembered class that differs from the
                // provider's current one replaces it, even on the load path where the selection
                // action does nothing.
                if (unitTypeProvider.UnitType == UnitUtility.UnitType.AngularSpeed && _motionSelectedUnits.ContainsKey(unitTypeProvider.UnitType) && _motionSelectedUnits[unitTypeProvider.UnitType] != unitTypeProvider.SelectedUnit.GetType())
                {
                    unitTypeProvider.SetSelectedUnit(_motionSelectedUnits[unitTypeProvider.UnitType]);
                }

                bool isHasError = false;
                // On load, if any element with a motion unit has an error and a mismatched value,
                // isStopRequestConvert is passed as true to the two setters below.
                if (isLoadProject && section.Elements.Any(e => e.UnitTypeProvider.SelectedUnit is MotionUnitBase && e.HasError && e.HasMismatchValue))
                {
                    isHasError = true;
                }
                // StandardValueToValue is set as the conversion direction while the distance and
                // the pole count are assigned.
                unitTypeProvider.SetDistancePerRevolution(_motorMMperRev, UnitConvertDirection.StandardValueToValue, isHasError);
                unitTypeProvider.SetPole(_pole, UnitConvertDirection.StandardValueToValue, isHasError);

                // Elements without errors recompute their values from their standard values, and
                // every element is validated either way.
                section.Elements.ForEach(e =>
                {
                    if (!e.HasError)
                    {
                        e.ValueProvider.SetStandardValueToValue(true);
                    }
                    e.ValueProvider.Validate();
                });
                unitTypeProvider.PropertyChanged += OnPropertyChanged;
            }
        }


        /// <summary>
        /// Only SelectedUnit changes are spread to other providers.
        /// </summary>
        void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(UnitTypeProvider.SelectedUnit))
            {
                var unitTypeProvider = sender as UnitTypeProvider;
                ReflectSelectedUnit(unitTypeProvider);
            }
        }

        /// <summary>
        /// Re-entry guard: SetSelectedUnit on sibling providers raises PropertyChanged, which calls
        /// back into ReflectSelectedUnit, so nested calls return at once.
        /// </summary>
        bool _isUnitChanging = false;

        void ReflectSelectedUnit(UnitTypeProvider changedUnit)
        {
            UnitUtility.UnitType changedUnitType = changedUnit.UnitType;
            Type changedUnitClassType = changedUnit.SelectedUnit.GetType();
            ReflectSelectedUnit(changedUnitType, changedUnitClassType);
        }

        void ReflectSelectedUnit(UnitUtility.UnitType unitType, Type unitClassType)
        {
            if (_isUnitChanging)  //再度入らないように注意
            {
                return;
            }
            try
            {
                // The selection is stored before the guard is set, so GetUnitByUnitType sees the
                // new class even if a provider throws.
                _motionSelectedUnits[unitType] = unitClassType;
                _isUnitChanging = true;
                var sameUnitProvider = _getSections()
                                        .SelectMany(section => section.GetUnitTypeProviders())
                                        .Where(u => u.UnitType == unitType);
                sameUnitProvider.ForEach(u =>
                {
                    u.SetSelectedUnit(unitClassType);
                });
            }
            finally
            {
                // Reset in finally so that a throwing provider does not leave the guard set.
                // Nested calls return before reaching _unitChanged, so it runs once for each outer
                // change.
                _isUnitChanging = false;
            }
            _unitChanged();
        }



        #endregion ModelUnitSetting


        #region GetUnit
        /// <summary>
        /// Uses the remembered class for the type, or the system-selected class if none is
        /// remembered, and asks the unit type for an instance. If that fails, it returns the
        /// SelectedUnit of the first matching provider across all sections.
        /// </summary>
        public Unit.IUnit GetUnitByUnitType(UnitUtility.UnitType unitType)
        {
            UnitTypeAbs unitTypeAbs = UnitUtility.GetUnitType(unitType);
            Type unitClassType = null;
            if (!_motionSelectedUnits.TryGetValue(unitType, out unitClassType))
            {
                unitClassType = unitTypeAbs.SystemSelectedUnit.GetType();
            }
            Unit.IUnit unit = null;
            if (unitTypeAbs.TryGetUnit(unitClassType, out unit))
            {
                return unit;
            }
            else
            {
                var unitTypeProvider = _getSections()
                                    .SelectMany(section => section.GetUnitTypeProviders())
                                    .FirstOrDefault(u => u.UnitType == unitType);
                return unitTypeProvider.SelectedUnit;
            }
        }

        /// <summary>
        /// Returns the first element across all sections whose unit type matches, or null when none
        /// does.
        /// </summary>
        public Element GetElementByUnitType(UnitUtility.UnitType unitType)
        {
            var targetElement = _getSections()
                                    .SelectMany(sec => sec.Elements)
                                    .FirstOrDefault(elm => elm.IsUnitType(unitType));

            return targetElement;
        }
        #endregion GetUnit
        #endregion InitializeMethod

        #region InputDistancePerRevolution

        /// <summary>
        /// May hold no value, and while it is empty the speed unit validation refuses every change.
        /// </summary>
        Option<decimal> _motorMMperRev;
        /// <summary>
        /// 1回転あたりの移動距離
        /// </summary>
        public Option<decimal> MotorMMperRev
        {
            get
            {
                return _motorMMperRev;
            }
            // Unlike initialization, this uses ValueToStandardValue without stopping conversion,
            // and it raises the event on every set, even when the value is the same.
            set
            {
                _motorMMperRev = value;



                _getSections()
                    .SelectMany(section => section.GetUnitTypeProviders())
                    .ForEach(u => u.SetDistancePerRevolution(_motorMMperRev, UnitConvertDirection.ValueToStandardValue, false));

                DistancePerRevolutionChanged?.Invoke(this, new EventArgs());
            }
        }

        public int Pole
        {
            get
            {
                return _pole;
            }
            // Pushed to all providers with ValueToStandardValue, and it raises
            // DistancePerRevolutionChanged just as the distance setter does.
            set
            {
                _pole = value;
                _getSections()
                 .SelectMany(section => section.GetUnitTypeProviders())
                 .ForEach(u => u.SetPole(_pole, UnitConvertDirection.ValueToStandardValue, false));

                DistancePerRevolutionChanged?.Invoke(this, new EventArgs());
            }
        }

        #endregion InputDistancePerRevolution



        #region DataEqual

        /// <summary>
        /// Returns false for null or for any other type; otherwise it compares only
        /// SelectedSpeedUnit and Pole.
        /// </summary>
        public bool EqualSerializeData(object value)
        {
            var param = value as MotionUnitManager;
            if (param == null)
            {
                return false;
            }

            return param.SelectedSpeedUnit.Equals(SelectedSpeedUnit) && param.Pole.Equals(Pole);
        }

        #endregion DataEqual

        /// <summary>
        /// Detaches only from the providers that the sections return at call time.
        /// </summary>
        public void UnregisterEvent()
        {
            foreach (UnitTypeProvider unitProvider in _getSections().SelectMany(sec => sec.GetUnitTypeProviders()))
            {
                unitProvider.PropertyChanged -= OnPropertyChanged;
            }
        }


        /// <summary>
        /// Stores the Type values as full-name strings for the DataMember fields; an empty
        /// selection dictionary is left unsaved.
        /// </summary>
        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {
            _lastTimeLoadSpeedUnitTypeforSave = LastTimeLoadSpeedUnitClassType?.FullName;
            if (_motionSelectedUnits != null)
            {
                _motionSelectedUnitsforSave = _motionSelectedUnits.ToDictionary(p => p.Key, p => p.Value.FullName);
            }
        }
        /// <summary>
        /// A name that Type.GetType cannot resolve becomes null, and null saved fields leave the
        /// current values as they are.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            if (_lastTimeLoadSpeedUnitTypeforSave != null)
            {
                LastTimeLoadSpeedUnitClassType = Type.GetType(_lastTimeLoadSpeedUnitTypeforSave);
            }
            if (_motionSelectedUnitsforSave != null)
            {
                _motionSelectedUnits = _motionSelectedUnitsforSave.ToDictionary(p => p.Key, p => Type.GetType(p.Value));
            }
        }
    }
}
