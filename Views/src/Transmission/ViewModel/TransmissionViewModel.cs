/*
 * View model for the transmission-setting step, wrapping a TransmissionManager that holds a
 * mechanism's chain of transmission elements. Initialize must run before IsLinearServo is read. It
 * rebuilds the manager for a non-linear axis, initializes it and stores the axis setting.
 * RegisterEvent should follow Initialize, because UpdateValue swaps in a new manager and a handler
 * attached earlier would stay on the old one. Manager changes are then relayed as CanRemove and
 * IsSettingComplete notifications and as ResultInitailized messages. Only the manager is a data
 * member, so it alone is serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using GalaSoft.MvvmLight.Command;
using ModelService;
using ModelService.Calculation;
using ModelService.Component;
using ModelService.Component.Project;
using ModelService.Component.Transmission;
using BrareTra.UIKit;
using BrareTraService.MMvvmLight;
using Views.Common;
using MAxisSetting = ModelService.Component.Project.MAxisSetting;
using TransmissionManager = ModelService.Component.Transmission.TransmissionManager;

namespace Views.Transmission.ViewModel
{
    [DataContract(Namespace = "")]
    public class TransmissionViewModel : SubViewModelBase
    {
        #region Constants and Fields

        private const int MaximumCount = 5;
        private RelayCommand<string> _addCommand;
        private RelayCommand _removeCommand;

        #endregion

        #region Constructors and Destructors

        public TransmissionViewModel()
        {

        }

        public TransmissionViewModel(string mechName)
        {
            TransmissionManager = new TransmissionManager(mechName);
        }

        #endregion

        #region Public Properties

        public override SelectionStep SelectionStep
        {
            get { return SelectionStep.TransMission; }
        }

        /// <summary>
        /// 必須項目かどうか
        /// </summary>
        public override bool IsRequiredSetting { get { return true; } }

        /// <summary>
        /// 軸の設定情報
        /// </summary>
        private MAxisSetting AxisSetting { get; set; }

        /// <summary>
        /// リニアサーボかどうか
        /// </summary>
        public bool IsLinearServo
        {
            get { return AxisSetting.IsLinearServo; }
        }

        /// <summary>
        /// 追加コマンド
        /// </summary>
        public RelayCommand<string> AddCommand
        {
            get
            {
                if (_addCommand == null)
                {
                    _addCommand = new RelayCommand<string>(e => Add(e));
                }
                return _addCommand;
            }
        }

        /// <summary>
        /// 削除コマンド
        /// </summary>
        public RelayCommand RemoveCommand
        {
            get
            {
                if (_removeCommand == null)
                {
                    _removeCommand = new RelayCommand(()=>Remove());
                }
                return _removeCommand;
            }
        }

        /// <summary>
        /// False while MotorData is selected, so the motor entry cannot be removed through Remove.
        /// </summary>
        public bool CanRemove { get { return !(TransmissionManager.SelectedTransmission is MotorData); } }
        /// <summary>
        /// The setter is private, yet DataContract serialization can still fill it because it is a
        /// data member.
        /// </summary>
        [DataMember(Order = 1)]
        public TransmissionManager TransmissionManager { get;private set; }

        /// <summary>
        /// Names offered for adding, without motor data. Add parses each name into a
        /// TransmissionType.
        /// </summary>
        public static IEnumerable<string> TransmissionList
        {
            get { return ApplicationInfo.TransmissionNamesWithoutMotorData; }
        }

        private bool _isOpen;

        public bool IsOpen
        {
            get { return _isOpen; }
            set { Set(ref _isOpen, value); }
        }

        /// <summary>
        /// Derived from the manager's HasError. Its change is announced only by
        /// OnManagerPropertyChanged.
        /// </summary>
        public override bool IsSettingComplete { get { return !TransmissionManager.HasError; } }

        public AppVersion CompatibleVersion { get { return TransmissionManager.CompatibleVersion; } }

        private RelayCommand _linkToMotorCommand;

        public RelayCommand LinkToMotorCommand
        {
            get
            {
                if (_linkToMotorCommand == null)
                {
                    // Sends SelectionStep.MotorSelection through the base class's Send.
                    _linkToMotorCommand = new RelayCommand(() => Send(SelectionStep.MotorSelection));
                }
                return _linkToMotorCommand;
            }
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Resumeの初期化
        /// </summary>
        /// <param name="axisSetting">軸情報</param>
        public void Initialize(MAxisSetting axisSetting)
        {
            // UpdateValue runs first because it may replace the manager that the next line
            // initializes.
            UpdateValue(axisSetting);
            TransmissionManager.Initialize(axisSetting);
            AxisSetting = axisSetting;

            // Linear-servo axes skip passing the gear option to MotorData.
            if (!AxisSetting.IsLinearServo)
                TransmissionManager.MotorData.SetConditions(AxisSetting.GearOption);
        }

        /// <summary>
        /// 値更新
        /// </summary>
        /// <param name="axisSetting">軸情報</param>
        private void UpdateValue(MAxisSetting axisSetting)
        {
            if (!axisSetting.IsLinearServo)
            {
                // A manager for the selected mechanism takes values from the old one, then
                // replaces it. For linear servos the existing manager stays.
                var newManager = new TransmissionManager(axisSetting.SelectedMechanismName);
                newManager.UpdateValue(TransmissionManager);
                TransmissionManager = newManager;
            }
        }

        /// <summary>
        /// 変更があるか
        /// </summary>
        /// <param name="preValue">変更前の値</param>
        /// <returns>変更があればTrue</returns>
        public override bool IsModify(SubViewModelBase preValue)
        {
            var preVM = preValue as TransmissionViewModel;
            // Compares serialized data, not identity. preValue is cast with as, so it must be a
            // TransmissionViewModel.
            return !TransmissionManager.EqualSerializeData(preVM.TransmissionManager);
        }

        public void RegisterEvent()
        {
            TransmissionManager.PropertyChanged += OnManagerPropertyChanged;
        }

        public void UnregisterEvent()
        {
            TransmissionManager.PropertyChanged -= OnManagerPropertyChanged;
            // Also has the manager release its own event handlers.
            TransmissionManager.UnregisterEvent();
        }
        #endregion

        #region Methods

        private void Add(string transmission)
        {
            // The add popup is closed first, whether or not the add goes through.
            IsOpen = false;

            var count = TransmissionManager.TransmissionList.Count();
            // The count is taken before adding. For example, with 6 elements listed, 6 > 5 shows
            // the AddData alert and nothing is added.
            if (count > MaximumCount)
            {
                //伝達要素が5つを超えようとしたときにメッセージを表示
                Action<string> ok = _ => { };
                AlertMessenger.Show(AlertId.AddData, ok);
                return;
            }

            // The command parameter must be a TransmissionType member name, since Enum.Parse
            // throws otherwise.
            var toAdd = (TransmissionType)Enum.Parse(typeof(TransmissionType), transmission);
            TransmissionManager.Add(toAdd);
        }

        private void Remove()
        {
            // Guards against running while MotorData is selected. Removal happens only in the
            // alert's ok callback, and cancel does nothing.
            if (!CanRemove) return;

            Action<string> ok = _ => TransmissionManager.Remove();
            Action<string> cancel = _ => { };
            AlertMessenger.Show(AlertId.RemoveData, ok, cancel);
        }

        private void OnManagerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedTransmission")
            {
                RaisePropertyChanged("CanRemove");
            }
            else if (e.PropertyName == "HasError")
            {
                RaisePropertyChanged("IsSettingComplete");
                // Results are reset only when the manager enters an error state. Clearing errors
                // just refreshes IsSettingComplete.
                if (!IsSettingComplete)
                {
                    Send(CalculationEvent.ResultInitailized);
                }
            }
            else if(e.PropertyName=="CalculationStatus")
            {
                // Every CalculationStatus change also resets calculation results.
                Send(CalculationEvent.ResultInitailized);
            }
        }

        #endregion
    }
}
