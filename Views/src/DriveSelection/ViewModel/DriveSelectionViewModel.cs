/*
 * View model for the drive selection step, wrapping a DriveSelectionManager that holds the
 * condition list and the axis setting. Initialize builds the manager for an axis and a set of
 * secret codes, snapshots its servo, inverter and sensorless selector lists, and keeps only the
 * codes the manager recognises. After RegisterEvent, toggling a drive type rebuilds that type's
 * selectors from its snapshot, and a secret-code message rebuilds all three from scratch; both
 * paths then call Execute on the manager. UnregisterEvent detaches from the current manager's
 * AxisSetting, so it has to run before SelectionManager is replaced.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using BrareTra.UIKit;
using ModelService;
using ModelService.Calculation;
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.Project;
using ModelService.Component.SecretFunction;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Views.Common;

namespace Views.DriveSelection.ViewModel
{
    [DataContract(Namespace = "")]
    public class DriveSelectionViewModel : SubViewModelBase
    {
        private DriveSelectionManager _selectionManager;
        RelayCommand _clearSettingCommand;
        /// <summary>
        /// Selector snapshots taken in Initialize and replaced after a secret-code change; each
        /// drive-type toggle rebuilds its list from these.
        /// </summary>
        IEnumerable<DriveSelector> servoCache;
        IEnumerable<DriveSelector> invCache;
        IEnumerable<DriveSelector> ssvCache;
        /// <summary>
        /// Secret codes currently in effect; it is null until Initialize runs, so both event
        /// handlers depend on Initialize having been called first.
        /// </summary>
        List<Code> validSecretKeys;

        public DriveSelectionViewModel()
            : base()
        { }

        public DriveSelectionViewModel(string mechName)
            : base()
        {
            SelectionManager = new DriveSelectionManager(ApplicationInfo.GetInitialDriveConditionGroupList(mechName));
        }

        public override SelectionStep SelectionStep
        {
            get { return SelectionStep.DriveSelection; }
        }

        [DataMember(Order = 1)]
        public DriveSelectionManager SelectionManager { get { return _selectionManager; } set { Set(ref _selectionManager, value); } }

        public RelayCommand ClearSettingCommand
        {
            get
            {
                return _clearSettingCommand ?? (_clearSettingCommand = new RelayCommand(() =>
                {
                    // AlertMessenger.Show gets two callbacks; only the first clears the settings,
                    // and the second does nothing.
                    AlertMessenger.Show(8960, _ =>
                    {
                        bool needsVoltageReset = true;

                        // For a boost-type simple converter the supply voltage is kept; in every
                        // other case it is reset along with the rest.
                        if (this.SelectionManager.AxisSetting.GroupCategory.IsBoostTypeSimpleConverter)
                        {
                            needsVoltageReset = false;
                        }

                        DriveSelectionClearSetting(needsVoltageReset);
                    }, __ => { });
                }));
            }
        }

        public void Initialize(MAxisSetting axisSetting, params Code[] secretKeys)
        {
            SelectionManager = SelectionManager.CreateSelectionManager(axisSetting, secretKeys, StartCalculation);
            servoCache = SelectionManager.ServoDriveSelectors;
            invCache = SelectionManager.InverterDriveSelectors;
            ssvCache = SelectionManager.SensorlessServoDriveSelectors;
            // Codes that the manager does not recognise are dropped, so the list only ever tracks
            // known codes.
            validSecretKeys = secretKeys.Where(key => DriveSelectionManager.ExistsCode(key)).ToList();
        }

        void OnSecretFunctionChanged(Tuple<Code, bool> code)
        {
            // An unknown code changes nothing and triggers no rebuild.
            if (DriveSelectionManager.ExistsCode(code.Item1) == false)
            {
                return;
            }

            if (code.Item2)
            {
                validSecretKeys.Add(code.Item1);
            }
            else
            {
                validSecretKeys.Remove(code.Item1);
            }

            IEnumerable<string> secrets = DriveSelectionManager.GetSecretModelNames(validSecretKeys.ToArray());

            // Passing an empty sequence instead of a cache makes each list rebuild from scratch,
            // and each cache is then replaced by the new list so later drive-type toggles start
            // from it.
            SelectionManager.UpdateServoSelectors(SelectionManager.GetServoSelector(Enumerable.Empty<DriveSelector>(), secrets));
            servoCache = SelectionManager.ServoDriveSelectors;
            SelectionManager.UpdateInverterSelectors(SelectionManager.GetInverterSelector(Enumerable.Empty<DriveSelector>(), secrets));
            invCache = SelectionManager.InverterDriveSelectors;
            SelectionManager.UpdateSensorlessServoSelectors(SelectionManager.GetSensorlessSelector(Enumerable.Empty<DriveSelector>(), secrets));
            ssvCache = SelectionManager.SensorlessServoDriveSelectors;
            SelectionManager.Execute("OnSecretFunctionChanged");
        }

        public override bool IsModify(SubViewModelBase preValue)
        {
            DriveSelectionViewModel former = preValue as DriveSelectionViewModel;
            // Compares the managers' serialized data; preValue is expected to be a
            // DriveSelectionViewModel.
            return this.SelectionManager.EqualSerializeData(former.SelectionManager) == false;
        }

        public void RegisterEvent()
        {
            SelectionManager.RegisterEvent();
            SelectionManager.AxisSetting.TargetDriveType.PropertyChanged += OnTargetDriveTypeChanged;
            // Secret-function toggles arrive as Tuple<Code, bool> messages, where true adds the
            // code and false removes it.
            Messenger.Default.Register<Tuple<Code, bool>>(this, OnSecretFunctionChanged);
        }

        public void UnregisterEvent()
        {
            // Teardown mirrors RegisterEvent in reverse order.
            Messenger.Default.Unregister(this);
            SelectionManager.AxisSetting.TargetDriveType.PropertyChanged -= OnTargetDriveTypeChanged;
            SelectionManager.UnregisterEvent();
        }

        void OnTargetDriveTypeChanged(object obj, PropertyChangedEventArgs e)
        {
            IEnumerable<string> secrets = DriveSelectionManager.GetSecretModelNames(validSecretKeys.ToArray());

            if (e.PropertyName == "EnableServo")
            {
                SelectionManager.UpdateServoSelectors(SelectionManager.GetServoSelector(servoCache, secrets));
                // The cache is only filled here when it was empty and the rebuild produced
                // selectors; a non-empty cache is kept unchanged as the source for later toggles.
                if (!servoCache.Any() && SelectionManager.ServoDriveSelectors.Any())
                {
                    servoCache = SelectionManager.ServoDriveSelectors;
                }
            }
            else if (e.PropertyName == "EnableInverter")
            {
                SelectionManager.UpdateInverterSelectors(SelectionManager.GetInverterSelector(invCache, secrets));
                if (!invCache.Any() && SelectionManager.InverterDriveSelectors.Any())
                {
                    invCache = SelectionManager.InverterDriveSelectors;
                }
            }
            else if (e.PropertyName == "EnableSensorless")
            {
                SelectionManager.UpdateSensorlessServoSelectors(SelectionManager.GetSensorlessSelector(ssvCache, secrets));
                if (!ssvCache.Any() && SelectionManager.SensorlessServoDriveSelectors.Any())
                {
                    ssvCache = SelectionManager.SensorlessServoDriveSelectors;
                }
            }

            // These two calls run for every property change on TargetDriveType, including names
            // other than the three handled above.
            SelectionManager.NotifyIsVisibleOptionFRXC();
            SelectionManager.Execute("OnTargetDriveTypeChanged");
        }

        public void DriveSelectionClearSetting(bool needsVoltageReset)
        {
            // EditMode stays true while the conditions and the axis are reset, and it is switched
            // off before Execute runs.
            SelectionManager.EditMode = true;

            // CONDITIONリストの初期化
            ConditionGroupList initializedManager = ApplicationInfo.GetInitialDriveConditionGroupList(SelectionManager.AxisSetting.SelectedMechanismName);
            // #102 手動切替をOFF
            SelectionManager.IsCapManualSetting = false;

            // CONDITIONリストから電源電圧の初期化を除外
            if (!needsVoltageReset)
            {
                // Single throws unless exactly one group has the supply voltage category.
                initializedManager.ConditionGroups.Remove(initializedManager.ConditionGroups.Single(group => group.Category == ConditionGroup.PowerSupplyVoltage));
            }
            SelectionManager.ConditionList.UpdateValue(initializedManager);

            // 軸設定の初期化
            SelectionManager.AxisSetting.DriveReset(initializedManager, needsVoltageReset);

            // 画面に表示する項目は、選定クリア文で更新が入らないので、更新
            foreach (var x in SelectionManager.ConditionList.Where(cg => cg.ControlName == ControlType.RatedVoltage))
            {
                // Setting the flag true and then straight back to false pulses each rated-voltage
                // group, and the flag ends false as before.
                x.ShouldInitialize = true;
                x.ShouldInitialize = false;
            }
            SelectionManager.EditMode = false;

            SelectionManager.Execute("DriveSelectionClearSetting");
        }

        private void StartCalculation(string caller)
        {
            // A supply voltage change and any other condition change each ask the axis to
            // calculate again.
            if (caller == ConditionGroup.PowerSupplyVoltage)
            {
                this.Send(CalculationEvent.PowerSupplyVoltageChanged);
            }
            else
            {
                this.Send(CalculationEvent.MotorDriveChanged);
            }
        }
    }
}
