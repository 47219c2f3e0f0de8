using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using BrareTraService.MMvvmLight;
using SyneRia;
using SyneRia.Extensions;
using ModelService.Component.Project;
using CData = Calculation.Data;

namespace ModelService.Component.Transmission
{
    /// <summary>
    /// 伝達機構（モーターから負荷までの伝達要素の並び）
    /// The list always starts with the motor; added stages follow in the order from the motor to
    /// the load.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TransmissionManager : SerializableObservableObject, ISerializeDataEquatable
    {
        /// <summary>
        /// The name under which a change of the chain or of a stage's value is told; the view model
        /// starts the results again on it.
        /// </summary>
        private const string CalculationStatusChanged = "CalculationStatus";

        [DataMember(Order = 1, Name = "TransmissionList")]
        private ObservableCollection<TransmissionDataAbs> _transmissionList;

        private TransmissionDataAbs _selectedTransmission;

        /// <summary>
        /// The mechanism name is taken for the manager, but the stages do not depend on it.
        /// </summary>
        public TransmissionManager(string mechName)
        {
            _transmissionList = new ObservableCollection<TransmissionDataAbs> { MotorData.Create() };
            _selectedTransmission = _transmissionList.First();
            RegisterEvent(_selectedTransmission);
        }

        public ObservableCollection<TransmissionDataAbs> TransmissionList
        {
            get { return _transmissionList; }
        }

        public TransmissionDataAbs SelectedTransmission
        {
            get { return _selectedTransmission; }
            set { Set(ref _selectedTransmission, value); }
        }

        public MotorData MotorData
        {
            get { return TransmissionList.OfType<MotorData>().First(); }
        }

        public bool HasError
        {
            get { return TransmissionList.Any(t => t.HasError); }
        }

        /// <summary>
        /// 計算用データ（モーター側から負荷側の順）
        /// The stages only: the motor entry holds the gear options, not a stage, so with no stage
        /// added the data is empty.
        /// </summary>
        public CData.Transmissions CalculationData
        {
            get
            {
                var stages = TransmissionList.Where(t => !(t is MotorData)).ToArray();
                return new CData.Transmissions(
                    stages.Select(t => t.Ratio.StandardValue.Value).ToArray(),
                    stages.Select(t => t.Inertia.StandardValue.Value).ToArray(),
                    stages.Select(t => t.Efficiency.StandardValue.Value).ToArray(),
                    stages.Select(t => t.LossTorque.StandardValue.Value).ToArray());
            }
        }

        /// <summary>
        /// 互換性確認で使用するバージョン（各伝達要素の最大）
        /// </summary>
        public AppVersion CompatibleVersion
        {
            get { return TransmissionList.Select(t => t.CompatibleVersion).Max(); }
        }

        private MAxisSetting AxisSetting { get; set; }

        public void Initialize(MAxisSetting axisSetting)
        {
            AxisSetting = axisSetting;
            MotorData.Initialize(axisSetting.TargetDriveType);
            foreach (var transmission in TransmissionList)
            {
                transmission.Initialize(axisSetting);
            }
        }

        /// <summary>
        /// Appends a stage read from its profile and selects it.
        /// </summary>
        public void Add(TransmissionType type)
        {
            var transmission = ApplicationInfo.GetTransmisssionData<TransmissionDataAbs>(type.ToString());
            if (AxisSetting != null)
            {
                transmission.Initialize(AxisSetting);
            }
            RegisterEvent(transmission);
            TransmissionList.Add(transmission);
            SelectedTransmission = transmission;
            RaisePropertyChanged(nameof(HasError));
            RaisePropertyChanged(CalculationStatusChanged);
        }

        /// <summary>
        /// Removes the selected stage (never the motor) and selects the stage before it.
        /// </summary>
        public void Remove()
        {
            var index = TransmissionList.IndexOf(SelectedTransmission);
            if (index <= 0 || SelectedTransmission is MotorData)
            {
                return;
            }
            UnregisterEvent(SelectedTransmission);
            TransmissionList.RemoveAt(index);
            SelectedTransmission = TransmissionList[index - 1];
            RaisePropertyChanged(nameof(HasError));
            RaisePropertyChanged(CalculationStatusChanged);
        }

        /// <summary>
        /// Removes every stage but the motor.
        /// </summary>
        public void Clear()
        {
            foreach (var transmission in TransmissionList.Where(t => !(t is MotorData)).ToList())
            {
                UnregisterEvent(transmission);
                TransmissionList.Remove(transmission);
            }
            SelectedTransmission = MotorData;
            RaisePropertyChanged(nameof(HasError));
        }

        /// <summary>
        /// Takes the stages of the other manager: each stage is read anew from its profile and
        /// given the other stage's values.
        /// </summary>
        public void UpdateValue(TransmissionManager other)
        {
            Clear();
            foreach (var transmission in other.TransmissionList.Where(t => !(t is MotorData)))
            {
                Add(transmission.TransmissionType);
                SelectedTransmission.UpdateValue(transmission);
            }
            SelectedTransmission = MotorData;
        }

        public void UnregisterEvent()
        {
            foreach (var transmission in TransmissionList)
            {
                UnregisterEvent(transmission);
                transmission.UnregisterEvent();
            }
        }

        public bool EqualSerializeData(object value)
        {
            var other = value as TransmissionManager;
            return other != null && TransmissionList.SequenceEqualSerializeData(other.TransmissionList);
        }

        private void RegisterEvent(TransmissionDataAbs transmission)
        {
            transmission.PropertyChanged += OnTransmissionPropertyChanged;
        }

        private void UnregisterEvent(TransmissionDataAbs transmission)
        {
            transmission.PropertyChanged -= OnTransmissionPropertyChanged;
        }

        /// <summary>
        /// A new value of a stage changes what the calculation reads, as adding or removing a stage
        /// does: each is told as "CalculationStatus".
        /// </summary>
        private void OnTransmissionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(HasError))
            {
                RaisePropertyChanged(nameof(HasError));
            }
            else if (e.PropertyName == nameof(ValueProvider.StandardValue))
            {
                RaisePropertyChanged(CalculationStatusChanged);
            }
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            _selectedTransmission = _transmissionList.First();
            foreach (var transmission in _transmissionList)
            {
                RegisterEvent(transmission);
            }
        }
    }
}
