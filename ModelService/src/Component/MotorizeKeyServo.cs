/*
 * Describes one servo amplifier and servo motor pairing on top of the shared axis key base. The
 * constructor copies the voltage, torque-up flags, cooling method, amplifier series name and other
 * values from the motor and amplifier series into serialized members. After loading, the
 * OnDeserialized overrides pass these saved values to the ApplicationInfo catalogues to find the
 * motor, motor series, motor product, amplifier series and amplifier. When a catalogue lookup
 * finds nothing, the override returns the caller's failure delegate result. Equality compares the
 * serialized values together with the base class's own checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ModelService.Component.MModel;
using ModelService.Component.MotorDriveSelection;

namespace ModelService.Component
{
  /// <summary>
  /// Describes one servo amplifier and servo motor pairing. Only the DataMember fields and
  /// properties are saved; the motor, amplifier and their series are looked up again from the
  /// catalogue after loading.
  /// </summary>
  [DataContract( Namespace = "" )]
  public class MotorizeKeyServo : MotorizeAxisKeyAbs
  {
    #region Variables

    /// <summary>
    /// Saved under the name UseOilSeal and exposed through the UseOilSeal override. It is also part
    /// of both the hash code and the serialized-data comparison.
    /// </summary>
    [DataMember( Order = 6, Name = "UseOilSeal" )]
    private bool _useOilSeal;

    /// <summary>
    /// Saved amplifier series name. It is the key used after loading to find DriveSeries and to
    /// find the DriveProduct.
    /// </summary>
    [DataMember( Order = 9, Name = "AmpSeriesName" )]
    private string _ampSeriesName;

    /// <summary>
    /// Cache for DriveProduct. It is not serialized, so it is filled again on the first access
    /// after loading.
    /// </summary>
    private IDriveProductInfo _driveProduct;

    #endregion Variables

    #region Constructor

    /// <summary>
    /// Both motorSeries and driveSeries are dereferenced here, so neither may be null. The values
    /// copied from them are the same ones the catalogue lookups need after loading.
    /// </summary>
    public MotorizeKeyServo( MotorInfoAbs motorInfo, AmpInfo ampInfo, MotorSeriesAbs motorSeries, MotorSeriesCollection motorSeriesCollection, AmpSeries driveSeries, ReducerKey reducerKey, DriveType validAmpType, bool useBrake, string motorCapacityUnit, string driveCapacityUnit, bool isMultiAxisAmp, int connectableMotorCount, bool useOilSeal, bool isConnectedToBoostTypeSimpleconveter, IEnumerable<string> selectionTargetRegenerariveOptions )
      : base( motorInfo, ampInfo, motorSeries, motorSeriesCollection, reducerKey, useBrake, motorCapacityUnit, driveCapacityUnit, isMultiAxisAmp, selectionTargetRegenerariveOptions )
    {
      this.MotorSeriesName = motorSeries.MotorSeriesName;
      this.DriveSeries = driveSeries;
      this._ampSeriesName = driveSeries.AmpSeriesName;
      this.ValidAmpType = validAmpType;
      this.ConnectableMotorCount = connectableMotorCount;
      this._useOilSeal = useOilSeal;
      this.IsConnectedToBoostTypeSimpleconveter = isConnectedToBoostTypeSimpleconveter;
      this.PowerSupplyVoltage = driveSeries.PowerSupplyVoltage;
      this.VoltageCategory = motorSeries.VoltageCategory;
      this.MotorIsTorqueUp = motorSeries.IsTorqUp;
      this.DriveIsTorqueUp = driveSeries.IsTorqUp;
      // Only a LinearMotorInfo carries a cooling method; other motors get an empty string rather
      // than null. Lookups and comparisons therefore see "" for rotary motors.
      this.MotorCoolingMethod = ( motorInfo as LinearMotorInfo )?.CoolingMethod ?? string.Empty;
    }

    #endregion Constructor

    #region Property

    /// <summary>
    /// 電源電圧 [V]
    /// </summary>
    [DataMember( Order = 1 )]
    public int PowerSupplyVoltage { get; private set; }

    /// <summary>
    /// モーターの定格電圧区分 [V]
    /// </summary>
    [DataMember( Order = 2 )]
    public int VoltageCategory { get; private set; }

    /// <summary>
    /// Copied from the motor series' IsTorqUp and passed to both motor catalogue lookups.
    /// </summary>
    [DataMember( Order = 3 )]
    public bool MotorIsTorqueUp { get; private set; }

    /// <summary>
    /// Copied from the amplifier series' IsTorqUp and passed to both amplifier catalogue lookups.
    /// </summary>
    [DataMember( Order = 4 )]
    public bool DriveIsTorqueUp { get; private set; }

    /// <summary>
    /// モーターの冷却方式（リニアサーボのみ。それ以外は空文字）
    /// </summary>
    [DataMember( Order = 5 )]
    public string MotorCoolingMethod { get; private set; }

    /// <summary>
    /// Passed to every catalogue lookup. It can make the same names resolve to different catalogue
    /// entries.
    /// </summary>
    [DataMember( Order = 7 )]
    public bool IsConnectedToBoostTypeSimpleconveter { get; private set; }

    /// <summary>
    /// アンプに接続できるモーターの台数
    /// </summary>
    [DataMember( Order = 8 )]
    public int ConnectableMotorCount { get; private set; }

    /// <summary>
    /// 有効なアンプ（シリーズと型式記号）
    /// </summary>
    [DataMember( Order = 10 )]
    public DriveType ValidAmpType { get; private set; }

    /// <summary>
    /// Gives the base class the valid amplifier type stored by this key.
    /// </summary>
    public override DriveType ValidDriveType => this.ValidAmpType;

    /// <summary>
    /// アンプのシリーズ（読込み後はカタログから再取得。見つからなければnull）
    /// </summary>
    public AmpSeries DriveSeries { get; private set; }

    /// <summary>
    /// Searches for the first amplifier product that has a series named _ampSeriesName and caches
    /// it. When nothing matches, the cache stays null, so the search runs again on every access.
    /// </summary>
    public override IDriveProductInfo DriveProduct => this._driveProduct ?? (
      this._driveProduct = ApplicationInfo.AmpCollection.FirstOrDefault( product => product.DriveSeries.Any( series => series.AmpSeriesName == this._ampSeriesName ) ) );

    /// <summary>
    /// Reports Unknown while MotorSeries is null, for example when the series lookup has failed.
    /// </summary>
    public override MotorType MotorType => this.MotorSeries?.MotorType ?? MotorType.Unknown;

    public override bool UseOilSeal => this._useOilSeal;

    public override string CoolingMethod => this.MotorCoolingMethod;

    /// <summary>
    /// For example, a PowerSupplyVoltage of 200 gives "AC200V".
    /// </summary>
    public string PowerSupplyVoltageDisplayName => $"AC{this.PowerSupplyVoltage}V";

    /// <summary>
    /// Motor type name with "B" for a brake, e.g. "XM-K4B".
    /// </summary>
    public override string MotorDisplayName => this.MotorTypeName + ( this.UseBrake ? "B" : string.Empty );

    /// <summary>
    /// Amplifier name with the valid model symbols in the place of its "_", e.g. "XD-40_" with A
    /// and B gives "XD-40A/B".
    /// </summary>
    public override string DriveDisplayName
    {
      get
      {
        // Falls back to DriveTypeName when DriveInfo is not an AmpInfo or no valid amplifier type
        // is set.
        var amp = this.DriveInfo as AmpInfo;
        if ( amp == null || this.ValidAmpType == null )
        {
          return this.DriveTypeName;
        }
        // Replace changes every "_" in the name. When ModelSymbols is empty, the joined text is ""
        // and the underscore is simply removed.
        return amp.NameWithoutModelSymbol.Replace( "_", string.Join( "/", this.ValidAmpType.ModelSymbols ) );
      }
    }

    /// <summary>
    /// Casts MotorInfo to MotorInfoAbs, so it throws InvalidCastException if MotorInfo is any other
    /// IMotorInfo.
    /// </summary>
    public decimal MotorRatedSpeed => ( (MotorInfoAbs)this.MotorInfo ).RatedSpeed;

    public decimal DriveRatedOutput => this.DriveInfo.Output;

    /// <summary>
    /// 構造仕様（回転型モーターのみ。リニアは標準）
    /// </summary>
    public StructureSpec StructureSpec => ( this.MotorInfo as RotateMotorInfo )?.StructureSpec ?? StructureSpec.Standard;

    /// <summary>
    /// 電圧ワイドレンジ対応モーター（HK- シリーズで末尾 W）との組合せか
    /// </summary>
    public bool IsWideRangeCombination => this.MotorSeriesName.Contains( "HK-" ) && this.MotorTypeName.EndsWith( "W" );

    /// <summary>
    /// 他社製ギヤボックスのシリーズ名（それ以外は空文字）
    /// </summary>
    public string ReducerSeriesName => this.HasReducerKey ? this.ReducerKey.GearBoxSeriesName ?? string.Empty : string.Empty;

    #endregion Property

    #region Protected Method

    /// <summary>
    /// This key never treats the motor info itself as invalid.
    /// </summary>
    protected override bool InvalidMotorInfo()
    {
      return false;
    }

    /// <summary>
    /// DriveSeries is null when the amplifier series lookup after loading finds no match. That can
    /// happen even when the amplifier info is found.
    /// </summary>
    protected override bool InvalidDriveInfo()
    {
      return this.DriveSeries == null;
    }

    /// <summary>
    /// This key never reports its regenerative option as invalid.
    /// </summary>
    protected override bool InvalidRegenerative()
    {
      return false;
    }

    /// <summary>
    /// A partner gear box whose data is no longer imported cannot be used.
    /// </summary>
    protected override bool InvalidPartnerGearInfo()
    {
      // When a partner gear box is selected but its data is missing, ReducerKey is used without a
      // null check, so HasReducerKey must hold in that case.
      return this.IsSelectedPartnerGearBox && !this.ReducerKey.HasPartnerGearBoxData;
    }

    /// <summary>
    /// Looks up the motor with all saved distinguishing values, including the drive type name and
    /// whether a reducer is present. A null result returns failure().
    /// </summary>
    protected override IMotorInfo OnDeserializedMotorInfo( Func<IMotorInfo> failure )
    {
      var motorInfo = ApplicationInfo.SvMotorCollection.GetServoMotorInfo( this.MotorTypeName, this.PowerSupplyVoltage, this.VoltageCategory, this.MotorIsTorqueUp,
        this.MotorCoolingMethod, this.DriveTypeName, this.HasReducerKey, this.IsConnectedToBoostTypeSimpleconveter );
      return motorInfo == null ? failure() : motorInfo;
    }

    /// <summary>
    /// Looks up the motor series with the saved series name, type name and electrical attributes. A
    /// null result returns failure().
    /// </summary>
    protected override IMotorSeriesInfo OnDeserializedMotorSeriesInfo( Func<IMotorSeriesInfo> failure )
    {
      var motorSeries = ApplicationInfo.SvMotorCollection.GetServoMotorSeries( this.MotorSeriesName, this.MotorTypeName, this.PowerSupplyVoltage, this.VoltageCategory,
        this.MotorIsTorqueUp, this.MotorCoolingMethod, this.IsConnectedToBoostTypeSimpleconveter );
      return motorSeries == null ? failure() : motorSeries;
    }

    /// <summary>
    /// Takes the product from the already resolved MotorSeries. If the series is not yet set or is
    /// not a MotorSeriesAbs, failure() is used.
    /// </summary>
    protected override IMotorProductInfo OnDeserializedMotorProductInfo( Func<IMotorProductInfo> failure )
    {
      var motorProduct = ( this.MotorSeries as MotorSeriesAbs )?.MotorSeriesCollection;
      return motorProduct == null ? failure() : motorProduct;
    }

    /// <summary>
    /// DriveSeries is reassigned here as a side effect, even though the hook returns only the
    /// amplifier info. InvalidDriveInfo depends on this assignment.
    /// </summary>
    protected override IDriveInfo OnDeserializedDriveInfo( Func<IDriveInfo> failure )
    {
      this.DriveSeries = ApplicationInfo.AmpCollection.GetServoAmpSeries( this._ampSeriesName, this.PowerSupplyVoltage, this.DriveIsTorqueUp, this.IsConnectedToBoostTypeSimpleconveter );
      var ampInfo = ApplicationInfo.AmpCollection.GetServoAmpInfo( this.DriveTypeName, this.PowerSupplyVoltage, this.DriveIsTorqueUp, this.IsConnectedToBoostTypeSimpleconveter );
      return ampInfo == null ? failure() : ampInfo;
    }

    /// <summary>
    /// No further work is needed after loading beyond the lookup hooks above.
    /// </summary>
    protected override void OnDeserializedAction()
    {
    }

    #endregion Protected Method

    #region Compare Method

    /// <summary>
    /// Two null references compare equal through the ReferenceEquals check. A null left operand
    /// with a non-null right operand is unequal, and every other case goes to Equals.
    /// </summary>
    public static bool operator ==( MotorizeKeyServo left, MotorizeKeyServo right )
    {
      if ( object.ReferenceEquals( left, right ) )
      {
        return true;
      }
      if ( object.ReferenceEquals( left, null ) )
      {
        return false;
      }
      return left.Equals( right );
    }

    public static bool operator !=( MotorizeKeyServo left, MotorizeKeyServo right )
    {
      return !( left == right );
    }

    /// <summary>
    /// Combines the base hash with three values that EqualSerializeData also compares, so keys
    /// whose data matches get the same contribution from these fields.
    /// </summary>
    public override int GetHashCode()
    {
      return base.GetHashCode() ^ this.PowerSupplyVoltage.GetHashCode() ^ this.UseOilSeal.GetHashCode() ^ this.ConnectableMotorCount.GetHashCode();
    }

    public override bool Equals( object obj )
    {
      // Both the serialized-data match and the base class's Equals must hold.
      return EqualSerializeData( obj ) && base.Equals( obj );
    }

    public override bool EqualSerializeData( object value )
    {
      // Null, or any object that is not a MotorizeKeyServo, yields false before any field is
      // compared.
      var key = value as MotorizeKeyServo;

      // Compares every serialized member of this class, including the private amplifier series
      // name. ValidAmpType is compared by its own serialized data rather than by reference.
      return key != null && base.EqualSerializeData( key )
        && this.PowerSupplyVoltage == key.PowerSupplyVoltage
        && this.VoltageCategory == key.VoltageCategory
        && this.MotorIsTorqueUp == key.MotorIsTorqueUp
        && this.DriveIsTorqueUp == key.DriveIsTorqueUp
        && this.MotorCoolingMethod == key.MotorCoolingMethod
        && this.UseOilSeal == key.UseOilSeal
        && this.IsConnectedToBoostTypeSimpleconveter == key.IsConnectedToBoostTypeSimpleconveter
        && this.ConnectableMotorCount == key.ConnectableMotorCount
        && this._ampSeriesName == key._ampSeriesName
        && this.ValidAmpType.EqualSerializeData( key.ValidAmpType );
    }

    #endregion Compare Method
  }
}
