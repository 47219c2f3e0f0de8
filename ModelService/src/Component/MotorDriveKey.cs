/*
 * Defines the keys that identify a chosen motor-and-drive combination: an abstract root shared by
 * every key kind, and an axis key that records motor, drive, reducer, brake, capacity units and
 * regenerative option. Only the name and flag fields are serialized. The constructor stores live
 * catalog objects, and after deserialization a hook asks the subclass to look those objects up
 * again, falling back to unknown placeholders. HasUnknownModel and UnknownModelName then report
 * which part could not be resolved. Equality compares the serialized fields plus the resolved
 * motor and drive objects, and loading also normalizes regenerative option names and rebuilds the
 * reducer key with its actual gear ratio.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia;
using SyneRia.CustomAttribute;
using BrareTraService.MSystem;

namespace ModelService.Component
{
    using MModel;
    using ModelService.Component.MotorDriveSelection;
    using GalaSoft.MvvmLight.Messaging;
    using ModelService;

    /// <summary>
    /// Common contract for all key kinds; the KnownType list lets data-contract serialization
    /// restore each concrete subclass through a base-typed reference.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(MotorizeKeyServo))]
    [KnownType(typeof(MotorizeKeyInverter))]
    [KnownType(typeof(MotorizeKeyCommonConverter))]
    [KnownType(typeof(MotorizeKeyMultiAxisAmp))]
    [KnownType(typeof(MotorizeKeySimpleConverter))]
    public abstract class MotorizeCommonKeyAbs : SerializableCompatibleObject, ISerializeDataEquatable
    {
        public abstract bool HasUnknownModel { get; }
        public abstract string UnknownModelName { get; }

        public abstract AppVersion CompatibleVersion { get; }

        public abstract bool EqualSerializeData(object value);

        public abstract bool IsCancellationTarget(IEnumerable<string> cancellationTarget);
    }

    /// <summary>
    /// Base for the single-axis keys (servo and inverter) that pair one motor with one drive.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(MotorizeKeyServo))]
    [KnownType(typeof(MotorizeKeyInverter))]
    public abstract class MotorizeAxisKeyAbs : MotorizeCommonKeyAbs
    {
        #region Property

        /// <summary>
        /// シリーズ名
        /// </summary>
        [DataMember(Order = 1)]
        public string MotorSeriesName { get; protected set; }

        /// <summary>
        /// モータ種別
        /// </summary>
        [DataMember(Order = 2)]
        public string MotorTypeName { get; private set; }

        /// <summary>
        /// 定格出力容量[kW]
        /// </summary>
        public decimal MotorRatedOutput { get => MotorInfo.Output; }

        /// <summary>
        /// 定格出力容量[W]
        /// </summary>
        public decimal MotorRatedOutputWattUnit { get => MotorInfo.Output * 1000; }

        /// <summary>
        /// モータサイズの優先度（モータの定格出力容量が小さいものほど、モータサイズの優先度は高い）
        /// リニアモータ選定においてユーザに一つの候補のみ提示するために使用
        /// </summary>
        public decimal MotorSizePriority
        {
            get
            {
                // Linear motors carry their own priority value; any other motor uses its rated
                // output in kW, so a 0.4 kW motor ranks as 0.4 and sorts ahead of a 0.75 kW one.
                if (MotorInfo is LinearMotorInfo motorInfo)
                {
                    return motorInfo.MotorSizePriority;
                }
                else
                {
                    return MotorInfo.Output;
                }
            }
        }

        /// <summary>
        /// シリーズ名
        /// </summary>
        [DataMember(Order = 3)]
        public string DriveSeriesName { get; private set; }

        /// <summary>
        /// 種類
        /// </summary>
        [DataMember(Order = 4)]
        public string DriveTypeName { get; private set; }

        /// <summary>
        /// ドライブ容量
        /// </summary>
        public decimal DriveRatedCapacity { get => DriveInfo.Output; }
        /// <summary>
        /// ドライブ容量[W]
        /// </summary>
        public decimal DriveRatedCapacityWattUnit { get => DriveInfo.Output * 1000; }

        /// <summary>
        /// HasReducerKey, IsSelectedPartnerGearBox, ReducerPriority and ReducerType all test this
        /// for null before reading it.
        /// </summary>
        [DataMember(Order = 5)]
        [NullableMember("減速機無モータの場合、本プロパティの値はnullとするため")]
        public ReducerKey ReducerKey { get; private set; }
        public bool HasReducerKey { get => (ReducerKey != null); }
        public bool IsSelectedPartnerGearBox { get => HasReducerKey && ReducerKey.IsSelectedPartnerGearBox; }
        /// <summary>
        /// Gives the gearbox series name only when a partner gearbox is selected, and an empty
        /// string for standard reducers or no reducer.
        /// </summary>
        public string ReducerPriority
        {
            get
            {
                if (IsSelectedPartnerGearBox) {
                    return ReducerKey.GearBoxSeriesName;
                }
                return string.Empty;
            }
        }
        [DataMember(Order = 6)]
        public bool UseBrake { get; private set; }

        [DataMember(Order = 7)]
        public string MotorCapacityUnit { get; private set; }

        [DataMember(Order = 8)]
        public string DriveCapacityUnit { get; private set; }

        [DataMember(Order = 9)]
        public string RegenerativeName { get; private set; } = string.Empty;

        [DataMember(Order = 10)]
        public bool IsMultiAxisAmp { get; private set; }

        /// <summary>
        /// Not serialized; the constructor sets it from the caller's candidates, and OnDeserialized
        /// rebuilds it from RegenerativeName alone.
        /// </summary>
        public IEnumerable<string> SelectionTargetRegenerariveOptions { get; private set; }

        public bool HasRegenerativeOption { get => !string.IsNullOrEmpty(RegenerativeName); }

        /// <summary>
        /// These catalog references are not data members; they come from the constructor or from
        /// the OnDeserialized lookups.
        /// </summary>
        public IMotorInfo MotorInfo { get; private set; }
        public IMotorSeriesInfo MotorSeries { get; private set; }
        public IMotorProductInfo MotorProduct { get; private set; }

        public IDriveInfo DriveInfo { get; private set; }

        /// <summary>
        /// Null when the motor series has no priority collection.
        /// </summary>
        public int? MotorPriority { get => MotorSeries.PriorityCollection?.PriorityNumber; }
        public int? DrivePriority
        {
            get
            {
                // Servo keys read the priority from their own drive series; other kinds search
                // DriveProduct for a series containing a drive with the same series name, and give
                // null when none matches.
                if (this is MotorizeKeyServo motorizeKeyServo)
                {
                    return motorizeKeyServo.DriveSeries.PriorityCollection?.PriorityNumber;
                }
                else
                {
                    var drive = DriveProduct.SeriesList.FirstOrDefault(dp => dp.DriveList.Any(d => d.SeriesName == DriveInfo.SeriesName));
                    if (drive != null)
                    {
                        return drive.PriorityCollection?.PriorityNumber;
                    }
                }
                return null;
            }
        }
        
        public ReducerType ReducerType { 
            get {
                if (HasReducerKey) {
                    return ReducerKey.ReducerType;
                }
                return ReducerType.None;
            }
        }
        #endregion
        
        #region constructor
        /// <summary>
        /// MotorSeriesName has a protected setter and is not assigned here, so a subclass
        /// constructor must set it.
        /// </summary>
        protected MotorizeAxisKeyAbs (IMotorInfo motorInfo, IDriveInfo driveInfo, IMotorSeriesInfo motorSeries, IMotorProductInfo motorProduct, ReducerKey reducerKey, bool useBrake, string motorCapacityUnit, string driveCapacityUnit, bool isMultiAxisAmp, IEnumerable<string> selectionTargetRegenerariveOptions)
        {
            MotorTypeName = motorInfo.Name;
            DriveTypeName = driveInfo.Name;
            DriveSeriesName = driveInfo.SeriesName;
            ReducerKey = reducerKey;
            MotorInfo = motorInfo;
            MotorSeries = motorSeries;
            MotorProduct = motorProduct;
            DriveInfo = driveInfo;
            UseBrake = useBrake;
            MotorCapacityUnit = motorCapacityUnit;
            DriveCapacityUnit = driveCapacityUnit;
            // A single candidate becomes the selected option; zero or several leave the name empty
            // so nothing is preselected, e.g. ["A","B"] gives an empty name while keeping both as
            // candidates.
            if (selectionTargetRegenerariveOptions.Count() == 1)
            {
                RegenerativeName = selectionTargetRegenerariveOptions.First();
            } else {
                RegenerativeName = string.Empty;
            }
            SelectionTargetRegenerariveOptions = selectionTargetRegenerariveOptions;
            IsMultiAxisAmp = isMultiAxisAmp;
        }

        #endregion
        
        #region Method

        public abstract string MotorDisplayName { get; }

        public abstract string DriveDisplayName { get; }

        /// <summary>
        /// DriveProductを有する場合に、該当プロパティを取得できるようにします。 
        /// </summary>
        public abstract IDriveProductInfo DriveProduct { get; }

        /// <summary>
        /// クライアント側からのDriveTypeNameチェックに用いられます。 
        /// </summary>
        public abstract DriveType ValidDriveType { get; }

        public abstract MotorType MotorType { get; }

        #endregion

        #region HasUnknownModel, MotorInfo, DriveInfoのセット用

        /// <summary>
        /// Subclass-specific validity checks that feed HasUnknownModel, UnknownModelName and
        /// HasUnknownPartnerGearBox.
        /// </summary>
        protected abstract bool InvalidMotorInfo();
        protected abstract bool InvalidDriveInfo();
        protected abstract bool InvalidRegenerative();
        protected abstract bool InvalidPartnerGearInfo();

        public override bool HasUnknownModel
        {
            // True when the motor or drive resolved to the unknown placeholder, a subclass check
            // rejects either, the regenerative name is not a recognized option or is rejected, or
            // the partner gearbox data is invalid.
            get => (
                    !(MotorInfo != Motor.Unknown && DriveInfo != Drive.Unknown && !InvalidMotorInfo() && !InvalidDriveInfo() && ContainsRegenerativeOption(RegenerativeName) && !InvalidRegenerative())
                    || InvalidPartnerGearInfo());
        }
        public override string UnknownModelName
        {
            get {
                if (HasUnknownModel) {
                    // Motor name when the motor side fails while the drive side is fine; drive
                    // name when the drive is unknown or invalid (so two unknown placeholders
                    // report the drive); otherwise the regenerative option name.
                    if ((MotorInfo == Motor.Unknown && DriveInfo != Drive.Unknown) 
                        || (InvalidMotorInfo() && !InvalidDriveInfo())) {
                        return MotorTypeName;
                    } else if (DriveInfo == Drive.Unknown || InvalidDriveInfo()) {
                        return DriveTypeName;
                    }
                    return RegenerativeName;
                }
                return string.Empty;
            }
        }

        public override AppVersion CompatibleVersion
        {
            get {
                // Defaults to the first version; only the listed motor series paired with that
                // drive series require the later version.
                AppVersion appVersion = AppVersion.First;
                // GKRはFR-E700EXシリーズ対応した v1.045E 相当
                if ((MotorSeriesName == "MM-GKR" || MotorSeriesName == "EM-A") && DriveSeriesName == "FR-E700EX") {
                    appVersion = new AppVersion("1.045E");
                }
                return appVersion;
            }
        }
        public virtual string CoolingMethod { get => string.Empty; }
        public virtual bool UseOilSeal { get => false; }
        public bool IsMaxSpeedUp { get => MotorInfoHelper.IsMaxSpeedUpMotor(MotorSeries); }
        public virtual int Pole { get => 0; }
        public virtual MultipleRating MultipleRating { get => MultipleRating.Unknown; }

        public virtual ControlMethod ControlMethod { get => ControlMethod.Unknown; }
        /// <summary>
        /// 協力先減速機が未知数か
        /// </summary>
        public bool HasUnknownPartnerGearBox
        {
            get => InvalidPartnerGearInfo();
        }

        public override bool IsCancellationTarget(IEnumerable<string> cancellationTarget)
        {
            // Substring match, so a name "ABC-1" is a target for "ABC", and an empty target string
            // matches any name.
            return cancellationTarget.Any(target => RegenerativeName.Contains(target));
        }

        /// <summary>
        /// Acts only for a servo key whose drive is an amplifier; it collects amplifiers of another
        /// type with the same base name, voltage and torque-up flag that have a valid model symbol,
        /// and adopts the first distinct regenerative converter name as the sole option, leaving
        /// the key unchanged when there is none.
        /// </summary>
        public void UpdateOldProject()
        {
            var svKey = this as MotorizeKeyServo;
            var amp = DriveInfo as AmpInfo;

            if (svKey != null && amp != null)
            {
                var name = ApplicationInfo.AmpCollection.GetDifferentTypeServoAmpInfoList(amp.NameWithoutModelSymbol, svKey.PowerSupplyVoltage, svKey.DriveIsTorqueUp)
                                               .Where(amp2 => svKey.ValidAmpType.ModelSymbols.Contains(amp2.ModelSymbol))
                                               .SelectMany(amp2 => amp2.RegenerativeConverters)
                                               .Distinct().FirstOrDefault();
                if (name != null)
                {
                    RegenerativeName = name;
                    SelectionTargetRegenerariveOptions = new string[]{ name };

                }
            }
        }

        /// <summary>
        /// Two nulls compare equal, a null left side with a non-null right compares unequal, and
        /// otherwise Equals decides.
        /// </summary>
        public static bool operator==(MotorizeAxisKeyAbs left, MotorizeAxisKeyAbs right) {
            return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
        }

        public static bool operator!=(MotorizeAxisKeyAbs left, MotorizeAxisKeyAbs right) {
            return !(left == right);
        }
    
        public void UpdateCapacityUnit(string motorCapacityUnit, string driveCapacityUnit) 
        {
            MotorCapacityUnit = motorCapacityUnit;
            DriveCapacityUnit = driveCapacityUnit;
        }

        /// <summary>
        /// Every field hashed here is also compared by Equals, so equal keys get equal hashes;
        /// reducer, brake and units only affect equality.
        /// </summary>
        public override int GetHashCode() {
            return MotorSeriesName.GetHashCode() ^ MotorTypeName.GetHashCode() ^ DriveSeriesName.GetHashCode() ^ DriveTypeName.GetHashCode()
            ^ MotorInfo.GetHashCode() ^ DriveInfo.GetHashCode() ^ RegenerativeName.GetHashCode();
        }
        /// <summary>
        /// EqualSerializeData returns false for null or non-key objects, so value is non-null past
        /// this check; the motor and drive objects are then compared as references.
        /// </summary>
        public override bool Equals(object obj) {
            if (!EqualSerializeData(obj)) {
                return false;
            }

            var value = obj as MotorizeAxisKeyAbs;
            return (DriveInfo == value.DriveInfo && MotorInfo == value.MotorInfo);
        }

        /// <summary>
        /// Compares exactly the serialized fields except IsMultiAxisAmp, and delegates the reducer
        /// comparison to the shared helper.
        /// </summary>
        public override bool EqualSerializeData(object value)
        {
            var motorDriveKey = value as MotorizeAxisKeyAbs;
            return (!ReferenceEquals(motorDriveKey, null)
                && MotorSeriesName        == motorDriveKey.MotorSeriesName
                && MotorTypeName       == motorDriveKey.MotorTypeName
                && DriveSeriesName         == motorDriveKey.DriveSeriesName
                && DriveTypeName        == motorDriveKey.DriveTypeName
                && SerializeDataEquatableHelper.EqualSerializeData(this.ReducerKey, motorDriveKey.ReducerKey, true)
                && UseBrake              == motorDriveKey.UseBrake
                && MotorCapacityUnit     == motorDriveKey.MotorCapacityUnit
                && DriveCapacityUnit     == motorDriveKey.DriveCapacityUnit
                && RegenerativeName      == motorDriveKey.RegenerativeName);
        }

        #endregion

        #region serialization時用メソッド

        protected abstract IMotorInfo OnDeserializedMotorInfo(Func<IMotorInfo> failure);
        protected abstract IMotorSeriesInfo OnDeserializedMotorSeriesInfo(Func<IMotorSeriesInfo> failure);
        protected abstract IMotorProductInfo OnDeserializedMotorProductInfo(Func<IMotorProductInfo> failure);
        protected abstract IDriveInfo OnDeserializedDriveInfo(Func<IDriveInfo> failure);

        protected abstract void OnDeserializedAction();

        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            // Runs the subclass action first, then resolves the catalog objects; the motor and
            // drive fall back to the unknown placeholders and the series and product to null, and
            // the later steps depend on these resolved values.
            OnDeserializedAction();

            MotorInfo  = OnDeserializedMotorInfo (() => Motor.Unknown);
            MotorSeries  = OnDeserializedMotorSeriesInfo (() => null);
            MotorProduct  = OnDeserializedMotorProductInfo (() => null);
            DriveInfo  = OnDeserializedDriveInfo (() => Drive.Unknown);

            // Loaded names are normalized in two steps: "Unnecessary" becomes "OptionNo", and
            // "OptionNo" on an amplifier with a built-in regenerative brake becomes "Builtin", so
            // "Unnecessary" on such an amplifier ends as "Builtin".
            if (RegenerativeName == "Unnecessary") {
                RegenerativeName = "OptionNo";
            }

            if (RegenerativeName == "OptionNo" && DriveInfo is AmpInfo && ((AmpInfo)DriveInfo).HasBuiltinRegenerativeBrake) {
                RegenerativeName = "Builtin";
            }

            // Only the stored name survives serialization, so the candidate list is empty or holds
            // just that name.
            if (RegenerativeName.Length == 0) {
                SelectionTargetRegenerariveOptions = Enumerable.Empty<string>();
            } else {
                SelectionTargetRegenerariveOptions = new string[]{RegenerativeName};
            }

            // Ratio is not serialized, so the reducer key is rebuilt here to fill it; keys for
            // motors that are neither rotary nor inverter motors keep a null Ratio.
            if (HasReducerKey) {   
                if (MotorInfo is RotateMotorInfo rotateMotorInfo) {
                    if (ReducerKey.ReducerType == ReducerType.PartnerGearBox) {
                        if (ReducerKey.HasPartnerGearBoxData) {
                            ReducerKey = new ReducerKey(ReducerKey.DisplayRatio, ReducerKey.ReducerType, ReducerKey.PartnerGearBoxData.ActualGearRatio, ReducerKey.PartnerGearBoxData);
                        } else {
                            // Without matching gear data the partner key keeps an empty ratio and
                            // no gear data.
                            ReducerKey = new ReducerKey(ReducerKey.DisplayRatio, ReducerKey.ReducerType, string.Empty, null);
                        }
                    } else {
                        var nominalRatio = ReducerKey.DisplayRatio;
                        var reducerType = ReducerKey.ReducerType;
                        // Looks up the reducer series by type and the reducer by nominal ratio,
                        // expecting at most one of each; any missing step leaves the actual ratio
                        // null.
                        var actualRatio = rotateMotorInfo.ReducerSerieses.SingleOrDefault(rs => rs.ReducerType == ReducerKey.ReducerType)
                                              ?.Reducers.SingleOrDefault(r => r.NominalGearRatio == ReducerKey.DisplayRatio)?.ActualGearRatio;
                        ReducerKey = new ReducerKey(nominalRatio, reducerType, actualRatio, null);
                    }
                } else if (MotorInfo is InvMotorInfo invMotorInfo) {
                    ReducerKey = new ReducerKey(ReducerKey.DisplayRatio, ReducerKey.ReducerType, 
                                                invMotorInfo.MassGears.SingleOrDefault(g => g.NominalGearRatio == ReducerKey.DisplayRatio)?.ActualGearRatio, null);
                }
            }
        }

        /// <summary>
        /// Empty, built-in and "OptionNo" names are accepted without a lookup; any other name must
        /// appear in the application's full regenerative option list.
        /// </summary>
        static bool ContainsRegenerativeOption(string name)
        {
            if (string.IsNullOrEmpty(name) || name == RegenerativeOptionGroup.Builtin || name == "OptionNo") {
                return true;
            }
            return ApplicationInfo.GetAllRegenerativeOptionNameList().Contains(name);
        }

        #endregion
    }
}
