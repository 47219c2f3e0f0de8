/*
 * Wraps a MotorSelectionManager for the motor-selection step and keeps its servo, inverter and
 * sensorless selector lists in step with drive-type switches and secret-code toggles. Initialize
 * replaces the manager with one built around a shared axis setting, then records a cache of each
 * selector list and the recognised secret keys. RegisterEvent, which needs Initialize first, hooks
 * drive-type changes and messenger tuples. Each handler rebuilds the affected lists, runs Execute
 * and raises MotorSelectorChanged. Clearing restores the initial condition groups while EditMode
 * is on, and the manager's calculation callback turns the caller name into a CalculationEvent that
 * is sent out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Runtime.Serialization;
using BrareTra.UIKit;
using Views.Common;
using ModelService;
using ModelService.Component;
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.Project;
using ModelService.Calculation;
using ModelService.Component.SecretFunction;

namespace Views.MotorSelection.ViewModel
{
    [DataContract(Namespace = "")]
    public class MotorSelectionViewModel : SubViewModelBase
    {
        MotorSelectionManager _selectionManager;
        RelayCommand _clearSettingCommand;

        public MotorSelectionViewModel() { }

        /// <summary>
        /// Seeds the manager from the initial condition group list of the named mechanism; the
        /// parameterless constructor assigns no manager.
        /// </summary>
        public MotorSelectionViewModel(string mechName)
        {
            this.SelectionManager = new MotorSelectionManager(ApplicationInfo.GetInitialMotorConditionGroupList(mechName));
        }

        /// <summary>
        /// Used only as the name passed to RaisePropertyChanged after selector lists are rebuilt;
        /// no property of this class carries the name.
        /// </summary>
        public static string MotorSelectorChanged { get { return "MotorSelectorChanged"; } }
        public override SelectionStep SelectionStep { get { return SelectionStep.MotorSelection; } }

        #region Member

        [DataMember(Order = 1)]
        public MotorSelectionManager SelectionManager
        {
            get { return _selectionManager; }
            set { Set(ref _selectionManager, value); }
        }

        #endregion

        #region Other

        /// <summary> モータ選定結果互換性テーブルに対応するバージョン </summary>
        public AppVersion CompatibleVersion
        {
            // A selected partner gear box moves the compatible version to the fixed value below;
            // otherwise the first version is reported.
            get
            {
                if (this.SelectionManager.IsSelectedPartnerGearBox)
                {
                    return new AppVersion("1.070Y");
                }

                return AppVersion.First;
            }
        }

        #endregion

        #region Command

        public RelayCommand ClearSettingCommand
        {
            get
            {
                // Created once and reused; the command only shows confirmation 8960, and clearing
                // runs in the first callback while the second does nothing.
                return _clearSettingCommand ??
                      (_clearSettingCommand = new RelayCommand(() =>
                      {
                          AlertMessenger.Show(8960, (_) =>
                          {
                              // 昇圧タイプがCommonの場合は昇圧コンバータを含む
                              bool needsVoltageReset = !this.SelectionManager.AxisSetting.GroupCategory.IsBoostTypeSimpleConverter;
                              MotorSelectionClearSetting(needsVoltageReset);
                          }, (_) => { });
                      }));
            }
        }

        #endregion

        #region method

        // 別スレッドのSelectionManagerとUI側で共有しているSelectionManager.AxisSettingのインスタンスが異なってしまうため
        // Initializeでは、共有するAxisSettingのインスタンスにセットしてもらう

        /// <summary>参照を共有させたい場合はnullチェック後にセットしたいAxisSettingを入れること</summary>
        public void Initialize(MAxisSetting axisSetting, params Code[] secretKeys)
        {
            // 引数で渡した軸設定をもとに選定する
            this.SelectionManager = this.SelectionManager.CreateSelectionManager(axisSetting, secretKeys, StartCalculation);
            // These snapshots are passed back as the source when a drive type is toggled, so lists
            // built once can be reused.
            this.servoCache = this.SelectionManager.ServoMotorSelectors;
            this.invCache = this.SelectionManager.InverterMotorSelectors;
            this.ssvCache = this.SelectionManager.SensorlessServoMotorSelectors;

            // Keeps only codes the manager recognises; later toggles add to or remove from this
            // list.
            this.validSecretKeys = secretKeys.Where(key => MotorSelectionManager.ExistsCode(key)).ToList();
        }

        IEnumerable<MotorSelector> servoCache;
        IEnumerable<MotorSelector> invCache;
        IEnumerable<MotorSelector> ssvCache;
        List<Code> validSecretKeys;

        /// <summary>
        /// Handles (code, enabled) tuples from the messenger and ignores codes the manager does not
        /// recognise. Enabling adds the code and disabling removes one occurrence; then all three
        /// lists and their caches are rebuilt for the new set of secret model names.
        /// </summary>
        void OnSecretFunctionChanged(Tuple<Code, bool> code)
        {
            if (MotorSelectionManager.ExistsCode(code.Item1))
            {
                if (code.Item2) this.validSecretKeys.Add(code.Item1);
                else this.validSecretKeys.Remove(code.Item1);

                var secretModelNames = MotorSelectionManager.GetSecretModelNames(this.validSecretKeys.ToArray());
                // An empty source, not the cache, makes each list rebuild from scratch so models
                // from the toggled code appear or vanish.
                this.SelectionManager.UpdateServoSelectors(this.SelectionManager.GetServoSelector(Enumerable.Empty<MotorSelector>(), secretModelNames));
                this.servoCache = this.SelectionManager.ServoMotorSelectors;

                this.SelectionManager.UpdateInverterSelectors(this.SelectionManager.GetInverterSelector(Enumerable.Empty<MotorSelector>(), secretModelNames));
                this.invCache = this.SelectionManager.InverterMotorSelectors;

                this.SelectionManager.UpdateSensorlessServoSelectors(this.SelectionManager.GetSensorlessSelector(Enumerable.Empty<MotorSelector>(), secretModelNames));
                this.ssvCache = this.SelectionManager.SensorlessServoMotorSelectors;

                this.SelectionManager.Execute("OnSecretFunctionChanged");
                this.RaisePropertyChanged(MotorSelectorChanged);
            }
        }

        /// <summary>
        /// Reports a change when the two managers' serialized data differ.
        /// </summary>
        public override bool IsModify(SubViewModelBase preValue)
        {
            var val = preValue as MotorSelectionViewModel;
            return !this.SelectionManager.EqualSerializeData(val.SelectionManager);
        }

        /// <summary>
        /// Hooks the current manager's TargetDriveType, so UnregisterEvent must run while the same
        /// manager is still assigned, or the handler stays on the old instance.
        /// </summary>
        public void RegisterEvent()
        {
            this.SelectionManager.RegisterEvent();
            this.SelectionManager.AxisSetting.TargetDriveType.PropertyChanged += this.OnTargetDriveTypeChanged;
            Messenger.Default.Register<Tuple<Code, bool>>(this, this.OnSecretFunctionChanged);
        }

        public void UnregisterEvent()
        {
            Messenger.Default.Unregister(this);
            this.SelectionManager.AxisSetting.TargetDriveType.PropertyChanged -= this.OnTargetDriveTypeChanged;
            this.SelectionManager.UnregisterEvent();
        }

        /// <summary>
        /// The property name selects which single list to rebuild from its cache; other property
        /// names rebuild none, but Execute and the notification still run.
        /// </summary>
        void OnTargetDriveTypeChanged(object obj, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var secretModelNames = DriveSelectionManager.GetSecretModelNames(this.validSecretKeys.ToArray());

            if (e.PropertyName == "EnableServo")
            {
                // 一度有効にしてキャッシュが更新された時、再び無効になっても残しておく
                this.SelectionManager.UpdateServoSelectors(this.SelectionManager.GetServoSelector(this.servoCache, secretModelNames));
                // The cache is replaced only when it was empty and the rebuild produced selectors.
                // For example, enabling servo for the first time turns an empty cache into N
                // selectors, and later disabling servo leaves those N cached.
                if (!this.servoCache.Any() && this.SelectionManager.ServoMotorSelectors.Any())
                {
                    this.servoCache = this.SelectionManager.ServoMotorSelectors;
                }
            }
            else if (e.PropertyName == "EnableInverter")
            {
                this.SelectionManager.UpdateInverterSelectors(this.SelectionManager.GetInverterSelector(this.invCache, secretModelNames));
                if (!this.invCache.Any() && this.SelectionManager.InverterMotorSelectors.Any())
                {
                    this.invCache = this.SelectionManager.InverterMotorSelectors;
                }
            }
            else if (e.PropertyName == "EnableSensorless")
            {
                this.SelectionManager.UpdateSensorlessServoSelectors(this.SelectionManager.GetSensorlessSelector(this.ssvCache, secretModelNames));
                if (!this.ssvCache.Any() && this.SelectionManager.SensorlessServoMotorSelectors.Any())
                {
                    this.ssvCache = this.SelectionManager.SensorlessServoMotorSelectors;
                }
            }

            this.SelectionManager.Execute("OnTargetDriveTypeChanged");
            this.RaisePropertyChanged(MotorSelectorChanged);
        }

        /// <summary> モータ選定条件が初期値に戻る </summary>
        public void MotorSelectionClearSetting(bool needsVoltageReset)
        {
            this.SelectionManager.EditMode = true;  // UI反映前に計算を実行させないように活性化しておく

            ConditionGroupList initial = ApplicationInfo.GetInitialMotorConditionGroupList(this.SelectionManager.AxisSetting.SelectedMechanismName);

            if (!needsVoltageReset)
            {
                // Single needs exactly one power-supply-voltage group; removing it keeps
                // UpdateValue and MotorReset from touching the current voltage.
                initial.ConditionGroups.Remove(initial.ConditionGroups.Single(group => group.Category == ConditionGroup.PowerSupplyVoltage));
            }

            this.SelectionManager.IsCapManualSetting = false;

            this.SelectionManager.ConditionList.UpdateValue(initial);
            this.SelectionManager.AxisSetting.MotorReset(initial, needsVoltageReset);

            // MotorSelectorをリロードさせるため
            foreach (ConditionGroup group in this.SelectionManager.ConditionList.Where(cg => cg.ControlName == ControlType.DriveType))
            {
                // The true-then-false pulse triggers whatever reacts to the flag, and the flag
                // always ends false whatever its earlier value.
                group.ShouldInitialize = true;
                group.ShouldInitialize = false;
            }

            this.SelectionManager.EditMode = false;    // 計算処理を実行する
            this.SelectionManager.Execute("MotorSelectionClearSetting");
        }

        /// <summary>
        /// Passed to CreateSelectionManager in Initialize as the calculation callback; only the two
        /// ConditionGroup names get their own events.
        /// </summary>
        void StartCalculation(string caller)
        {
            // Voltage changes, partner gear box vendor changes and any other condition change
            // each ask the axis to calculate again.
            if (caller == ConditionGroup.PowerSupplyVoltage)
            { this.Send(CalculationEvent.PowerSupplyVoltageChanged); }
            else if (caller == ConditionGroup.Vendor)
            { this.Send(CalculationEvent.PartnerGearBoxChanged); }
            else
            { this.Send(CalculationEvent.MotorDriveChanged); }
        }

        #endregion
    }
}
