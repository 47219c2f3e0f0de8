using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia.Extensions;
using ModelService;
using ModelService.Calculation;
using ModelService.Component;
using ModelService.Component.Mechanism;
using ModelService.Component.Project;
using Views.Common;
using Views.Project;

namespace Views.Mechanism.ViewModel
{
    /// <summary>
    /// 負荷機構の選定ステップのビューモデル。
    /// Only SelectedLoadMechanism is a data member, so it alone is saved and compared.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MechanismViewModel : SubViewModelBase
    {
        #region Constants and Fields

        private LoadMechanism _selectedLoadMechanism;

        /// <summary>
        /// True for an instance restored from a project, a default project or a copy; false for
        /// one built from the mechanism profile by the constructor.
        /// </summary>
        private bool _isDeserialized;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Leaves SelectedLoadMechanism null, for deserialization.
        /// </summary>
        public MechanismViewModel()
        {
        }

        public MechanismViewModel(string mechName)
        {
            SelectedLoadMechanism = DefalutProjectLoader.GetInitialLoadMechanism(mechName);
        }

        #endregion

        #region Public Properties

        public override SelectionStep SelectionStep
        {
            get { return SelectionStep.Mechanism; }
        }

        /// <summary>
        /// 必須項目かどうか
        /// </summary>
        public override bool IsRequiredSetting { get { return true; } }

        /// <summary>
        /// 選択されている負荷機構
        /// </summary>
        [DataMember(Order = 1)]
        public LoadMechanism SelectedLoadMechanism
        {
            get { return _selectedLoadMechanism; }
            private set { Set(ref _selectedLoadMechanism, value); }
        }

        /// <summary>
        /// 選択できる負荷機構の名前
        /// </summary>
        public static IEnumerable<string> LoadMechanismNames
        {
            get { return ApplicationInfo.LoadMechanismNames; }
        }

        /// <summary>
        /// The name of the selected mechanism. Setting it asks the project to rebuild the axis for
        /// the new mechanism; until then, and if the change is refused, the name stays.
        /// </summary>
        public string SelectedMechanismName
        {
            get { return SelectedLoadMechanism.Name; }
            set
            {
                if (value != null && value != SelectedLoadMechanism.Name)
                {
                    AxisSetting.SelectedMechanismName = value;
                }
                RaisePropertyChanged(nameof(SelectedMechanismName));
            }
        }

        public override bool IsSettingComplete { get { return !SelectedLoadMechanism.HasError; } }

        /// <summary> 負荷機構が要求するアプリバージョン </summary>
        public AppVersion ComaptibleVersion { get { return SelectedLoadMechanism.CompatibleVersion; } }

        /// <summary>
        /// 軸の設定情報
        /// </summary>
        private MAxisSetting AxisSetting { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// 初期化
        /// A restored mechanism is rebuilt from the profile of the axis's mechanism and takes over
        /// the restored values; a new one takes the units of the axis.
        /// </summary>
        /// <param name="axisSetting">軸情報</param>
        public void Initialize(MAxisSetting axisSetting)
        {
            AxisSetting = axisSetting;

            if (_isDeserialized)
            {
                var mechanism = DefalutProjectLoader.GetInitialLoadMechanism(axisSetting.SelectedMechanismName);
                mechanism.UpdateValue(SelectedLoadMechanism);
                SelectedLoadMechanism = mechanism;
            }
            else
            {
                SelectedLoadMechanism.ForEach(element => element.SetSelectedUnit(axisSetting.AxisUnitList));
            }
        }

        /// <summary>
        /// 変更があるか
        /// </summary>
        /// <param name="preValue">変更前の値</param>
        /// <returns>変更があればTrue</returns>
        public override bool IsModify(SubViewModelBase preValue)
        {
            var preVM = preValue as MechanismViewModel;
            return !SelectedLoadMechanism.EqualSerializeData(preVM.SelectedLoadMechanism);
        }

        /// <summary>
        /// Subscribes to the elements of the current mechanism only.
        /// </summary>
        public void RegisterEvent()
        {
            SelectedLoadMechanism.RegisterEvent();
            foreach (var element in SelectedLoadMechanism)
            {
                element.ValueProvider.PropertyChanged += OnValueProviderPropertyChanged;
            }
            if (SelectedLoadMechanism is WinderLoadMechanism winder)
            {
                winder.PropertyChanged += OnWinderPropertyChanged;
            }
        }

        public void UnregisterEvent()
        {
            if (SelectedLoadMechanism is WinderLoadMechanism winder)
            {
                winder.PropertyChanged -= OnWinderPropertyChanged;
            }
            foreach (var element in SelectedLoadMechanism)
            {
                element.ValueProvider.PropertyChanged -= OnValueProviderPropertyChanged;
            }
            SelectedLoadMechanism.UnregisterEvent();
        }

        #endregion

        #region Methods

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            _isDeserialized = true;
        }

        /// <summary>
        /// A new value is calculated again; an error changes whether the step is complete.
        /// </summary>
        private void OnValueProviderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ValueProvider.HasError))
            {
                RaisePropertyChanged(nameof(IsSettingComplete));
            }
            else if (e.PropertyName == nameof(ValueProvider.StandardValue))
            {
                Send(CalculationEvent.CalculationRestarted);
            }
        }

        private void OnWinderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(WinderLoadMechanism.WinderType))
            {
                Send(CalculationEvent.CalculationRestarted);
            }
        }

        #endregion
    }
}
