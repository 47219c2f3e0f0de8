/*
 * Models one pairing of an inverter drive and a motor under a chosen control method, and answers
 * the sizing calculations for that pairing. The constructor copies key values from the motor and
 * drive records. Most other properties are fetched on first use from ApplicationInfo master tables
 * and cached in private fields, so later reads reuse the same data. Short-time torque flows from
 * one matching coefficient row into sorted bending points and formula scripts, which
 * GetShortTimeMaxTorque reads by speed converted to the motor's rated unit, as do the current,
 * cooling and thermal lookups. Only the key values are serialized, and the deserialization
 * overrides look the motor and drive records up again from them.
 */
using SyneRia.Core;
using SyneRia.Drawing;
using SyneRia.Extensions;
using SyneRia.Math;
using SyneRia;
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.MModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System;

namespace ModelService.Component
{
  [DataContract( Namespace = "" )]
  public class MotorizeKeyInverter : MotorizeAxisKeyAbs
  {
    #region Variables

    /// <summary>
    /// Cache for DriveEfficiency. A null lookup result leaves it empty, so the master table is
    /// queried again on the next read.
    /// </summary>
    private decimal? _driveEfficiency;

    /// <summary>
    /// Serialized pole count. EnsureForwardCompatibility and OnDeserializedAction shift it by 100
    /// for one motor series when a brake is used.
    /// </summary>
    [DataMember( Order = 4, Name = "Pole" )]
    private int _pole;

    [DataMember( Order = 5, Name = "MultipleRating" )]
    private MultipleRating _multipleRating;

    /// <summary>
    /// Cache for IsSsvSelect, filled on first read.
    /// </summary>
    private bool? _isSsvSelect;

    /// <summary>
    /// Cache for ShortTimeTorqueCoef; every torque-curve property below derives from the row stored
    /// here.
    /// </summary>
    private MotorConditionShortTimeTrqCoef _shortTimeTorqueCoef;

    private IEnumerable<ConditionShortTimeTrqFomula> _shortTimeTrqScripts;

    private decimal? _dataBeginningTorque;

    private decimal? _firstBendingTorque;

    private decimal? _firstBendingSpeed;

    private decimal? _thermalSplitSpeed;

    private int? _transistorProtectedValue;

    private decimal? _pmTrqCurrent;

    /// <summary>
    /// Sorted, zero-free bending points built from ShortTimeTorqueCoef and cached as an array.
    /// </summary>
    private IEnumerable<PointM> _trqBendingPoints;

    /// <summary>
    /// Formula strings keyed by speed range, used by GetRatedSpeedOverTrq above the last bending
    /// point.
    /// </summary>
    private Dictionary<RangeCondition, string> _trqScripts;

    private string _reductionTrqScripts;

    private IEnumerable<RegenerativeOption> _supportRegenerative;

    private int? _coolId;

    private IEnumerable<SpeedConditionCoolCoef> _coolCoefs;

    private IEnumerable<MotorConditionCurrentFeature> _motorCurrentFeatureFormulas;

    private IEnumerable<SpeedConditionElectThrmFeature> _thermalFeatureFormulas;

    /// <summary>
    /// Cache for DriveProduct.
    /// </summary>
    private IDriveProductInfo _driveProduct;

    #endregion Variables

    #region Constructor

    public MotorizeKeyInverter( InvMotorInfo motorInfo, InvMotorSeries motorSeries, InvMotorSeriesCollection motorSeriesCollection, InvDriveInfo driveInfo, ReducerKey reducerKey, ControlMethod controlMethod, VfBoostType vfBoostType, DriveType validInvType, int pmTrqBoostValue, bool useBrake, string motorCapacityUnit, string driveCapacityUnit, IEnumerable<string> selectionTargetRegenerariveOptions, RegenerativeOption regeneOption = null, SelectionCondition selectionCondition = new SelectionCondition() )
      : base( motorInfo, driveInfo, motorSeries, motorSeriesCollection, reducerKey, useBrake, motorCapacityUnit, driveCapacityUnit, false, selectionTargetRegenerariveOptions )
    {
      // The typed motor and drive records are kept here as well as in the base, because the base
      // is given them only as general motor and drive info.
      this.InverterMotorInfo = motorInfo;
      this.InverterInfo = driveInfo;
      this.MotorCapacity = motorInfo.Capacity;
      this.DrvCapacity = driveInfo.Output;
      this.Volt = motorInfo.Voltage;
      this._pole = motorInfo.Pole;
      this._multipleRating = driveInfo.MultipleRating;
      this.VfBoostType = vfBoostType;
      this.ValidInvType = validInvType;
      this._controlMethod = controlMethod;
      this.MotorSeriesName = driveInfo.MotorName;
      // When no regenerative option is given, TargetRegenerariveOptions falls back to
      // SupportRegenerative.
      this.RegenerativeOption = Option.AsOption( regeneOption );

      // For the sync PM sensorless method on one drive series, the caller's boost value is
      // replaced by 50. Every other case keeps pmTrqBoostValue.
      var defaultPmTrqBoostValue = ( this.ControlMethod == ControlMethod.PMSensorlessVectorControlSync && this.InverterInfo.SeriesName == "FR-D800" ) ? 50 : pmTrqBoostValue;
      this.PMTrqBoostValue = defaultPmTrqBoostValue;
      
      this.ConverterSelectionMode = selectionCondition;
    }

    #endregion Constructor

    #region Property

    public override string MotorDisplayName
    {
      get
      {
        // Fills the "{0}" slot of the type-name template with "G0" only when a reducer key of type
        // G0 is present, and with nothing otherwise. A null template falls back to MotorTypeName.
        var tn = this.InverterMotorInfo.TypeName?.Replace( "{0}", this.HasReducerKey ? this.ReducerKey.ReducerType == ReducerType.G0 ? "G0" : string.Empty : string.Empty ) ?? this.MotorTypeName;
        // Example: template "M{0}{B}" with a G0 reducer and a brake gives "MG0B"; with no reducer
        // and no brake it gives "M".
        return tn.Replace( "{B}", this.UseBrake ? "B" : string.Empty );
      }
    }

    public override string DriveDisplayName
    {
      get
      {
        // Looks up the rated-capacity entry for this drive type, voltage and capacity; its type,
        // capacity and current-type parts make up the start of the name.
        var ratedCapacity = ApplicationInfo.InvSeriesInfo.GetCapacityConditionInvInfo( this.DriveTypeName, this.Volt, this.DrvCapacity );
        var modelType = ratedCapacity.InvType;
        var modelCapacity = ratedCapacity.InvCapacityType;
        var modelCurrentType = ratedCapacity.InvCurType;
        var modelSpecialType = DriveInfoHelper.GetSpecialTypeOfModelType( this.DriveTypeName );

        // The name is model type + capacity + current type (hyphen or brackets, see
        // GetDisplayCurrentType) + communication symbols + special-type suffix.
        return modelType
             + modelCapacity
             + GetDisplayCurrentType( modelType, modelCurrentType )
             + GetCommunicationName( this.ValidInvType.ModelSymbols )
             + modelSpecialType;
      }
    }

    public override MotorType MotorType => this.MotorSeries?.MotorType ?? MotorType.Unknown;

    [DataMember( Order = 1 )]
    public decimal MotorCapacity { get; private set; }

    public MotorRatedType MotorRatedType => InverterMotorInfo.RatedType;

    public decimal MotorMinSpeed
    {
      get
      {
        // The first bending point's speed is in the rated unit (Hz or rpm), so it is converted to
        // the standard unit before being compared with the motor's minimum speed.
        var minTrqRotate = ConvertMotorSpeedStandard( this.TrqBendingPoints.First().X );
        var motorMinSpeed = this.UseBrake ? this.InverterMotorInfo.MinSpeedWithBrake : this.InverterMotorInfo.MinSpeedWithoutBrake;
        // The larger of the two wins, so the minimum never lies below the start of the torque
        // curve. First throws when there are no bending points.
        return Math.Max( motorMinSpeed, minTrqRotate );
      }
    }

    /// <summary>
    /// The master value is divided by 100, which turns a percent value into a ratio.
    /// </summary>
    public decimal MotorEfficiency => this.InverterMotorInfo.ReverseMotorEfficiency / 100;

    [DataMember( Order = 2 )]
    public decimal DrvCapacity { get; private set; }

    public decimal DriveEfficiency
    {
      get
      {
        if ( !this._driveEfficiency.HasValue )
        {
          this._driveEfficiency = ApplicationInfo.InvMotorMasterInfo.GetDriveEfficiency( this );
        }
        return this._driveEfficiency ?? 0M;
      }
    }

    /// <summary>
    /// Loss multiplied by 1000; a loss of 0.05 gives 50.
    /// </summary>
    public decimal DriveLossWattUnit => this.InverterInfo.Loss * 1000;

    public decimal DriveCapacitance => this.InverterInfo.Capacitance;

    [DataMember( Order = 3 )]
    public int Volt { get; private set; }

    public override int Pole => this._pole;

    public override MultipleRating MultipleRating => this._multipleRating;

    [DataMember( Order = 6 )]
    private ControlMethod _controlMethod { get; set; }
    /// <summary>
    /// Read-only view of _controlMethod, which EnsureForwardCompatibility and OnDeserialized may
    /// rewrite.
    /// </summary>
    public override ControlMethod ControlMethod => this._controlMethod;

    [DataMember( Order = 7 )]
    private string ControlMethodNameCompatibility { get; set; }
    /// <summary>
    /// True when the method is one of the seven listed in the negated chain, or is
    /// PMSensorlessVectorControlSync. Any other method gets stored by name in
    /// ControlMethodNameCompatibility.
    /// </summary>
    private bool HasForwardCompatibilityControlMethod => !( this._controlMethod != ControlMethod.VectorControl
                                            && this._controlMethod != ControlMethod.VFControlConstant
                                            && this._controlMethod != ControlMethod.VFControlVariable
                                            && this._controlMethod != ControlMethod.RealSensorlessVectorControl
                                            && this._controlMethod != ControlMethod.AdvancedMagneticFluxVectorControl
                                            && this._controlMethod != ControlMethod.PMMotorControl
                                            && this._controlMethod != ControlMethod.PMSensorlessVectorControlHigh ) || this._controlMethod == ControlMethod.PMSensorlessVectorControlSync;

    public string ControlMethodName
    {
      get
      {
        if ( this.ControlMethod == ControlMethod.VFControlConstant || this.ControlMethod == ControlMethod.VFControlVariable )
        {
          // Returns a format template with its arguments joined by "`@"; for V/F control the
          // arguments are the method and the boost type.
          return "{0} <{1}>`@" + this.ControlMethod + "`@" + this.VfBoostType;
        }
        else if ( this.ControlMethod == ControlMethod.PMSensorlessVectorControlSync && this.InverterInfo.SeriesName == "FR-E700EX" )
        {
          // For the sync PM method on one drive series the boost percent is embedded in the
          // template, e.g. 50 gives "{0} <{1}=50%>`@...`@TrqBoost".
          return "{0} <{1}=" + PMTrqBoostValue + "%>`@" + this.ControlMethod + "`@TrqBoost";
        }
        else
        {
          return this.ControlMethod.ToString();
        }
      }
    }

    [DataMember( Order = 7 )]
    public VfBoostType VfBoostType { get; private set; }

    [DataMember( Order = 8 )]
    public int PMTrqBoostValue { get; private set; }

    [DataMember( Order = 9 )]
    public DriveType ValidInvType { get; private set; }
    public override DriveType ValidDriveType => ValidInvType;

    [DataMember( Order = 10 )]
    public Option<RegenerativeOption> RegenerativeOption { get; private set; } = SyneRia.Core.Option<RegenerativeOption>.None;

    [DataMember( Order = 11 )]
    public SelectionCondition ConverterSelectionMode { get; private set; }
    public IEnumerable<RegenerativeOption> TargetRegenerariveOptions
    {
      get
      {
        // A fixed regenerative option narrows the candidates to that one option; otherwise every
        // supported option is a candidate.
        IEnumerable<RegenerativeOption> targetOptions = this.RegenerativeOption.Match(
           () => this.SupportRegenerative,
          v => new List<RegenerativeOption>
          {
                        v
          } );

        if ( this.SelectionTargetRegenerariveOptions.Any() )
        {
          // Keeps the candidates whose names appear in the caller's selection list.
          var selectionResult = targetOptions.Where( oi => this.SelectionTargetRegenerariveOptions.Contains( oi.RegenerativeOptionName ) );

          // When any selection name contains the FRXC series name, only options of that series are
          // kept, and the name filter above is discarded.
          if ( this.SelectionTargetRegenerariveOptions.Any( option => option.Contains( PeripheralHelper.SeriesNameFRXC ) ) )
          {
            selectionResult = targetOptions.Where( option => option.RegenerativeOptionSeries == PeripheralHelper.SeriesNameFRXC );
          }

          // A filter that leaves nothing is dropped and the unfiltered candidates are returned, so
          // the result is empty only when there were no candidates.
          if ( selectionResult.Any() )
          {
            return selectionResult;
          }
          else
          {
            return targetOptions;
          }
        }
        else
        {
          return targetOptions;
        }
      }
    }

    private InvMotorInfo InverterMotorInfo { get; set; }

    private InvDriveInfo InverterInfo { get; set; }

    public bool IsInductionMotor
    {
      get
      {
        return this.MotorType == MotorType.InductionInv;
      }
    }

    public bool IsSsvSelect
    {
      get
      {
        if ( !this._isSsvSelect.HasValue )
        {
          // Computed once from the drive series, motor type, capacity and control method. When it
          // is true, GetCoolCoef skips the cooling tables and returns 1.
          this._isSsvSelect = ApplicationInfo.SupportControlCombiInfo.IsCalcSsv( this.DriveSeriesName, this.MotorTypeName, this.MotorCapacity, this.ControlMethod );
        }
        return this._isSsvSelect ?? false;
      }
    }

    public bool IsShowA800gfAmbientTempMsg
    {
      get
      {
        // True only for one drive series whose model symbols include "-GF".
        return this.DriveSeriesName == "FR-A800" && this.ValidInvType.ModelSymbols.Contains( "-GF" );
      }
    }

    public bool IsShowE700exDustProofMsg
    {
      get
      {
        return this.DriveSeriesName == "FR-E700EX";
      }
    }

    public bool CanSideBySideMoutingByINV
    {
      get
      {
        // Single throws unless exactly one series row matches the drive series name.
        return ApplicationInfo.InvSeriesInfo.Single( imi => imi.InvSeriesName == this.DriveSeriesName ).CanSideBySide;
      }
    }

    public bool IsMultipleRatedFreq
    {
      get
      {
        // Single throws unless exactly one motor series row matches.
        return ApplicationInfo.MotorSeriesInfo.Single( x => x.MotorSeriesName == this.MotorSeriesName ).IsMultipleRatedFreq;
      }
    }

    /// <summary>
    /// SingleOrDefault throws when more than one master row matches. Rows with BoostType
    /// Unknown (no boost given) match any boost, and rows with no poles match any pole. A null result is not
    /// cached, and the curve properties below dereference it.
    /// </summary>
    public MotorConditionShortTimeTrqCoef ShortTimeTorqueCoef => this._shortTimeTorqueCoef ?? (
      this._shortTimeTorqueCoef = ApplicationInfo.ShortTimeTrqCoefMasterInfo
      .Where( x => x.MotorSeriesNames.Contains( this.MotorSeriesName ) )
      .Where( x => x.TrqTypes.Contains( ApplicationInfo.TrqTypeMasterInfo.GetTrqType( this ) ) )
      .SelectMany( x => x.MotorConditionShortTimeTrqCoefs )
      .Where( y => y.BoostType == VfBoostType.Unknown || ( y.BoostType != VfBoostType.Unknown && y.BoostType == this.VfBoostType ) )
      .Where( x => x.MotorCapacityRanges.FittingRange( this.MotorCapacity ) )
      .Where( x => !x.Poles.Any() || x.Poles.Contains( this.Pole ) ).SingleOrDefault() );

    /// <summary>
    /// Chooses the frequency-based or the speed-based formula list to match the motor's rated unit,
    /// so formula ranges are read in the same unit as the converted speeds.
    /// </summary>
    public IEnumerable<ConditionShortTimeTrqFomula> ShortTimeTrqScripts
    {
      get
      {
        if ( this._shortTimeTrqScripts == null )
        {
          if ( this.MotorRatedType == MotorRatedType.Hz )
          {
            this._shortTimeTrqScripts = this.ShortTimeTorqueCoef.FrqConditionShortTimeTrqFomulas;
          }
          else
          {
            this._shortTimeTrqScripts = this.ShortTimeTorqueCoef.SpeedConditionShortTimeTrqFomulas;
          }
        }
        return this._shortTimeTrqScripts;
      }
    }

    public decimal DataBeginningTorque
    {
      get
      {
        // Caches the torque where the curve starts. Variable-torque V/F control evaluates the
        // reduction formula at the coefficient's beginning point; every other method uses the
        // lowest-speed bending point's torque.
        if ( !this._dataBeginningTorque.HasValue )
        {
          if ( this.ControlMethod == ControlMethod.VFControlVariable )
          {
            this._dataBeginningTorque = MotorizeKeyHelper.GetCalcReductionTrqFormula( this.ReductionTrqScripts, this.ShortTimeTorqueCoef.ReductionBeginningPoint );
          }
          else
          {
            this._dataBeginningTorque = this.TrqBendingPoints.First().Y;
          }
        }
        return this._dataBeginningTorque.Value;
      }
    }

    public decimal DataBeginningSpeed
    {
      get
      {
        // Speeds here are in the motor's rated unit, because TrqBendingPoints is built from master
        // data in that unit.
        return this.TrqBendingPoints.First().X;
      }
    }

    public decimal BendingPointsMaxSpeed
    {
      get
      {
        return this.TrqBendingPoints.Last().X;
      }
    }

    public decimal FirstBendingTorque
    {
      get
      {
        // For variable-torque V/F control the first bend equals the curve start. Otherwise this is
        // the torque at FirstBendingSpeed, which is always one of the bending point speeds.
        if ( !this._firstBendingTorque.HasValue )
        {
          if ( this.ControlMethod == ControlMethod.VFControlVariable )
          {
            this._firstBendingTorque = this.DataBeginningTorque;
          }
          else
          {
            this._firstBendingTorque = this.TrqBendingPoints.First( t => t.X == this.FirstBendingSpeed ).Y;
          }
        }
        return this._firstBendingTorque.Value;
      }
    }

    public decimal FirstBendingSpeed
    {
      get
      {
        if ( !this._firstBendingSpeed.HasValue )
        {
          if ( this.ControlMethod == ControlMethod.VFControlVariable )
          {
            this._firstBendingSpeed = this.DataBeginningSpeed;
          }
          else
          {
            // A flat curve, where every point has the starting torque, bends at its first point;
            // otherwise the bend is the second point. Example: (10,150),(60,120) gives 60, and a
            // single point always counts as flat, so Skip(1) is never reached with one point.
            if ( this.TrqBendingPoints.All( p => p.Y == this.DataBeginningTorque ) )
            {
              this._firstBendingSpeed = this.TrqBendingPoints.First().X;
            }
            else
            {
              this._firstBendingSpeed = this.TrqBendingPoints.Skip( 1 ).First().X;
            }
          }
        }
        return this._firstBendingSpeed.Value;
      }
    }

    public decimal ThermalSplitSpeed
    {
      get
      {
        if ( !this._thermalSplitSpeed.HasValue )
        {
          // The split speed of the first current-feature row, converted to the standard unit.
          // First throws when no rows exist.
          this._thermalSplitSpeed = ConvertMotorSpeedStandard( this.MotorCurrentFeatureFormulas.First().SplitSpeed );
        }
        return this._thermalSplitSpeed.Value;
      }
    }

    public int TransistorProtectedValue
    {
      get
      {
        if ( !this._transistorProtectedValue.HasValue )
        {
          // Drive-series and rating lookup, cached after the first read.
          this._transistorProtectedValue = ApplicationInfo.InvMasterInfo.GetTransistorProtectionThermal( this.DriveSeriesName, this.MultipleRating );
        }
        return this._transistorProtectedValue.Value;
      }
    }

    public decimal PMTrqCurrent
    {
      get
      {
        if ( !this._pmTrqCurrent.HasValue )
        {
          // Takes the single current-feature row that has PM plot data and reads its curve at
          // PMTrqBoostValue. With no such row the result is 0; with more than one, SingleOrDefault
          // throws.
          this._pmTrqCurrent = this.MotorCurrentFeatureFormulas.SingleOrDefault( x => x.PMConditionCurrentFeatures.PlotData.Any() )?.PMConditionCurrentFeatures?.GetYValue( this.PMTrqBoostValue ) ?? 0m;
        }
        return this._pmTrqCurrent.Value;
      }
    }

    public IEnumerable<PointM> TrqBendingPoints
    {
      get
      {
        if ( this._trqBendingPoints == null )
        {
          // Pairs speeds with torques (Zip stops at the shorter list), drops zero-torque points
          // and sorts by speed. Example: speeds [0,10,60] and torques [0,150,120] give
          // (10,150),(60,120).
          this._trqBendingPoints = this.ShortTimeTorqueCoef.ShortBendingPointSpeed
            .Zip( this.ShortTimeTorqueCoef.ShortBendingPointMaxTorque, ( speed, torque ) => new PointM( speed, torque ) )
            .Where( p => p.Y != decimal.Zero ).OrderBy( point => point.X ).ToArray();
        }
        return this._trqBendingPoints;
      }
    }

    public Dictionary<RangeCondition, string> TrqScripts
    {
      get
      {
        if ( this._trqScripts == null )
        {
          // ToDictionary throws when two formula rows share the same speed range. A null script
          // list leaves the cache null, so it is rebuilt on the next read.
          this._trqScripts = this.ShortTimeTrqScripts?.ToDictionary( script => script.SpeedRange, script => script.ShortTimeTrqFormula );
        }
        return this._trqScripts;
      }
    }

    public string ReductionTrqScripts
    {
      get
      {
        if ( this._reductionTrqScripts == null )
        {
          this._reductionTrqScripts = this.ShortTimeTorqueCoef.ReductionFormula;
        }
        return this._reductionTrqScripts;
      }
    }

    /// <summary>
    /// Supported options for this drive, motor, rating, voltage, pole and capacities, copied into
    /// an array so the lookup runs only once.
    /// </summary>
    public IEnumerable<RegenerativeOption> SupportRegenerative => this._supportRegenerative ?? (
        this._supportRegenerative = ApplicationInfo.RegeneTrqCoefInfo.GetSupportRegenerativeOptions(
          this.DriveSeriesName, this.MotorSeriesName, this.MultipleRating, this.Volt, this.Pole, this.DriveRatedCapacity, this.MotorCapacity ).ToArray() );

    /// <summary>
    /// Caches the cooling-coefficient id used both to select CoolCoefs and inside GetCoolCoef.
    /// </summary>
    public int CoolId => this._coolId ?? (
      this._coolId = ApplicationInfo.MotorCoolCoefIDInfo.GetCoolCoefId( this.MotorSeriesName, this.ControlMethod, this.MotorCapacity ) ).Value;

    /// <summary>
    /// Gathers the speed-condition rows of every cooling entry that shares CoolId.
    /// </summary>
    public IEnumerable<SpeedConditionCoolCoef> CoolCoefs => this._coolCoefs ?? (
       this._coolCoefs = ApplicationInfo.MotorCoolCoefInfo
       .Where( x => x.CoolCoefId == this.CoolId )
       .SelectMany( x => x.SpeedConditionCoolCoefs )
       .ToArray() );

    /// <summary>
    /// Current-feature rows for this drive series, motor series, pole and capacity;
    /// GetCurrentFeatureFormula chooses among them by speed.
    /// </summary>
    public IEnumerable<MotorConditionCurrentFeature> MotorCurrentFeatureFormulas => this._motorCurrentFeatureFormulas ?? (
        this._motorCurrentFeatureFormulas = ApplicationInfo.MotorCurrentFeatureInfo
          .GetCurrentFeatures( this.DriveSeriesName, this.MotorSeriesName, this.Pole, this.MotorCapacity ).ToArray() );

    public IEnumerable<SpeedConditionElectThrmFeature> ThermalFeatureFormulas => this._thermalFeatureFormulas ?? (
        this._thermalFeatureFormulas = ApplicationInfo.ElectThrmFeatureInfo
          .GetThermalFeatures( this.MotorSeriesName, this.MotorRatedOutput, this.ControlMethod ).ToArray() );

    public override IDriveProductInfo DriveProduct => this._driveProduct ?? (
        this._driveProduct = DriveInfoHelper.GetDriveProduct( ApplicationInfo.InvDriveCollection, this.DriveSeriesName ) );

    #endregion Property

    #region Public Method

    /// <summary>
    /// Converts a standard-unit speed into the motor's rated unit. Hz conversion needs the pole
    /// count and rpm conversion does not; an unrated type gives zero.
    /// </summary>
    public decimal ConvertMotorRatedTypeSpeed( decimal speed )
    {
      if ( this.MotorRatedType == MotorRatedType.Hz )
      {
        return UnitConvert.ConvertRadsToHz( speed, this.Pole );
      }
      else if ( this.MotorRatedType == MotorRatedType.Rpm )
      {
        return UnitConvert.ConvertRadsToRpm( speed );
      }

      return decimal.Zero;
    }

    /// <summary>
    /// Inverse of ConvertMotorRatedTypeSpeed, from the rated unit back to the standard unit, also
    /// zero for an unrated type.
    /// </summary>
    public decimal ConvertMotorSpeedStandard( decimal speed )
    {
      if ( this.InverterMotorInfo.RatedType == MotorRatedType.Hz )
      {
        return UnitConvert.ConvertHzToRads( speed, this.Pole );
      }
      else if ( this.InverterMotorInfo.RatedType == MotorRatedType.Rpm )
      {
        return UnitConvert.ConverRpmToRads( speed );
      }

      return decimal.Zero;
    }

    public decimal GetRegeneTorque( RegenerativeOption option, decimal speed )
    {
      // Above rated speed the deceleration coefficient falls in inverse proportion to speed.
      // Example: rated 1500 and speed 3000 give DecelCoef × 0.5.
      if ( this.MotorInfo.RatedSpeed < speed )
      {
        return option.DecelCoef * this.MotorInfo.RatedSpeed / speed;
      }
      return option.DecelCoef;
    }

    public decimal GetShortTimeMaxTorque( decimal speed, bool isBeginningClamp, bool isFirstBendingClamp, bool isInductionMotor )
    {
      // All curve lookups below take the rated-unit speed, so the standard-unit input is converted
      // first.
      var speedConverted = this.ConvertMotorRatedTypeSpeed( speed );

      // Past the last bending point, the curve continues through the range formulas instead of the
      // points.
      if ( this.IsOverBendingPlotSpeed( speedConverted ) )
      {
        return GetRatedSpeedOverTrq( speedConverted );
      }

      var shortTimeTorque = this.GetBendingShortTimeTrq( speedConverted );

      // Only induction motors are clamped. With isBeginningClamp the torque is raised to at least
      // FirstBendingTorque (isFirstBendingClamp) or DataBeginningTorque. This lifts the zero
      // returned below the first point, and isFirstBendingClamp is ignored without
      // isBeginningClamp.
      return isInductionMotor ?
          ( isBeginningClamp ? isFirstBendingClamp ? Math.Max( shortTimeTorque, this.FirstBendingTorque ) : Math.Max( shortTimeTorque, this.DataBeginningTorque ) : shortTimeTorque ) :
          shortTimeTorque;
    }

    public decimal GetBendingShortTimeTrq( decimal speed )
    {
      // Below the first bending point, allowing for tolerance, there is no short-time torque.
      if ( this.IsUnderBendingPlotSpeed( speed ) )
      {
        return decimal.Zero;
      }
      if ( !string.IsNullOrEmpty( this.ReductionTrqScripts ) )
      {
        // A reduction formula, when present, replaces point interpolation; its result is capped at
        // the highest bending-point torque.
        return Math.Min( MotorizeKeyHelper.GetCalcReductionTrqFormula( this.ReductionTrqScripts, speed ), this.TrqBendingPoints.Max( x => x.Y ) );
      }

      return MotorizeKeyHelper.GetShortTimeMaxTorqueOrThrust( this.TrqBendingPoints, speed );
    }

    private decimal GetRatedSpeedOverTrq( decimal speed )
    {
      // Two motor series of capacity 30 to 45 above 2400 use a fixed expression. Example: speed
      // 2800 gives 2250/2800 − 0.00025 × 400 ≈ 0.7036.
      if ( ( this.MotorSeriesName == "SF-V5RU" || this.MotorSeriesName == "SF-THY" ) &&
        ( this.MotorCapacity >= 30 && this.MotorCapacity <= 45 ) &&
        speed > 2400 )
      {
        return 2250 / speed - 0.00025M * ( speed - 2400 );
      }
      else if ( this.MotorSeriesName == "RF-SR" && speed > 4000 )
      {
        // Another series above 4000 uses its own expression. Example: 5400 gives 3600/5400 − 0.333
        // × 1400/1400 ≈ 0.3337.
        return 3600 / speed - 0.333M * ( speed - 4000 ) / 1400;
      }
      // Otherwise exactly one speed range must hold the speed; Single throws on no match or on
      // overlapping ranges.
      return MotorizeKeyHelper.GetCalcTrqFormula(
              this.TrqScripts.Single( ts => ts.Key.FittingRange( speed ) ).Value, speed );
    }

    public bool IsUnderBendingPlotSpeed( decimal speed )
    {
      // A speed counts as below the curve only when it is strictly less than the start and not
      // within calculation tolerance of it, so values just under the start stay on the curve.
      return this.DataBeginningSpeed > speed && !CalcTolerance.ToleranceValueOrNotForCalc( this.DataBeginningSpeed, speed );
    }

    public bool IsOverBendingPlotSpeed( decimal speed )
    {
      // Mirror of IsUnderBendingPlotSpeed for the top end of the curve.
      return this.BendingPointsMaxSpeed < speed && !CalcTolerance.ToleranceValueOrNotForCalc( this.BendingPointsMaxSpeed, speed );
    }

    public decimal GetMotorCurrentFeature( decimal loadTrqRatio, decimal speed )
    {
      // Direction is dropped by taking the absolute speed before conversion.
      var speedConverted = this.ConvertMotorRatedTypeSpeed( Math.Abs( speed ) );

      // The row is looked up before the zero check below, so a missing or ambiguous row throws
      // even for a standstill with no load.
      var feature = this.GetCurrentFeatureFormula( speedConverted );

      // No load at standstill draws no current.
      if ( loadTrqRatio == decimal.Zero && speedConverted == decimal.Zero )
      {
        return decimal.Zero;
      }

      // Rows with PM plot data give the fixed current for the configured boost, whatever the load
      // ratio.
      if ( feature.PMConditionCurrentFeatures.PlotData.Any() )
      {
        return this.PMTrqCurrent;
      }

      return feature.GetCurrentFeature( loadTrqRatio );
    }

    public MotorConditionCurrentFeature GetCurrentFeatureFormula( decimal speed )
    {
      // A row with no frequency or speed ranges matches every speed. Single therefore needs
      // exactly one match overall, and a catch-all row next to a ranged row that also fits makes
      // it throw.
      return this.MotorCurrentFeatureFormulas
        .Single( x =>
          !( x.FrequencyRanges.Any() || x.SpeedRanges.Any() ) ||
          ( x.FrequencyRanges.Any() && x.FrequencyRanges.FittingRange( speed ) ||
            x.SpeedRanges.Any() && x.SpeedRanges.FittingRange( speed ) ) );
    }

    public decimal GetCoolCoef( decimal aveSpeed )
    {
      // When IsSsvSelect is true the cooling coefficient is fixed at 1 and the cooling tables are
      // never read.
      if ( this.IsSsvSelect )
      {
        return 1m;
      }

      var speedConverted = this.ConvertMotorRatedTypeSpeed( aveSpeed );

      var coolCoef = this.GetCoolCoefFormula( speedConverted );
      // The chosen row computes the coefficient from the converted speed and CoolId.
      return coolCoef.GetCoolCoef( speedConverted, this.CoolId );
    }

    public SpeedConditionCoolCoef GetCoolCoefFormula( decimal speed )
    {
      return this.CoolCoefs
       .Single( x =>
          !( x.FrequencyRanges.Any() || x.SpeedRanges.Any() ) ||
          ( x.FrequencyRanges.Any() && x.FrequencyRanges.FittingRange( speed ) ||
            x.SpeedRanges.Any() && x.SpeedRanges.FittingRange( speed ) ) );
    }

    public decimal GetElectThermalFeature( decimal aveSpeed )
    {
      // As with current features, the sign of the average speed is dropped before the rated-unit
      // conversion.
      var speedConverted = this.ConvertMotorRatedTypeSpeed( Math.Abs( aveSpeed ) );

      var electThreFeature = this.GetElectThermalFeatureFormula( speedConverted );
      return electThreFeature.GetElectThermalFeature( speedConverted );
    }

    public SpeedConditionElectThrmFeature GetElectThermalFeatureFormula( decimal speed )
    {
      // Same single-match rule as GetCurrentFeatureFormula, applied to the thermal rows.
      return this.ThermalFeatureFormulas
        .Single( x =>
          !( x.FrequencyRanges.Any() || x.SpeedRanges.Any() ) ||
          ( x.FrequencyRanges.Any() && x.FrequencyRanges.FittingRange( speed ) ||
            x.SpeedRanges.Any() && x.SpeedRanges.FittingRange( speed ) ) );
    }

    public string GetConverterUnitName( string optionSeriesName )
    {
      // One option series has no converter unit, so the result is null.
      if ( optionSeriesName == "FR-HC2" )
        return null;

      return ApplicationInfo.ConverterUnitInfo.GetConverterUnitName(
          this.DriveSeriesName,
          MotorizeKeyHelper.GetVoltage( this ),
          this.MultipleRating,
          this.MotorRatedOutput,
          this.DriveRatedCapacity
      );
    }

    public string GetDcReactorName( string optionSeriesName )
    {
      // No DC reactor name for that same option series or for the common-bus-regeneration and
      // harmonic-suppression converter functions.
      if ( ( optionSeriesName == "FR-HC2" ) || ( this.ConverterSelectionMode.Function == ConverterFunction.CommonBusRegeneration ) || ( this.ConverterSelectionMode.Function == ConverterFunction.HarmonicSuppression ) )
        return null;

      return ApplicationInfo.DcReactorInfo.GetDcReactor( MotorizeKeyHelper.GetVoltage( this ), this.MotorRatedOutput, this.DriveRatedCapacity );
    }

    #endregion Public Method

    #region Protected Method

    protected override bool InvalidMotorInfo()
    {
      // Flags one specific combination of motor type, rated output 22, reducer ratio "1/45" and
      // brake as invalid.
      if ( this.MotorTypeName == "GM-LJP" &&
         this.MotorRatedOutput == 22 && this.HasReducerKey && this.ReducerKey.DisplayRatio == "1/45" && this.UseBrake )
      {
        return true;
      }
      return false;
    }

    protected override bool InvalidDriveInfo()
    {
      return false;
    }

    protected override bool InvalidRegenerative()
    {
      // Invalid only when the chosen regenerative option is unsupported, the motor is one of two
      // series and the drive is one specific series; every other pairing passes.
      return !IsSupportRegenerativeOption() && ( this.MotorSeriesName == "EM-A" || this.MotorSeriesName == "MM-GKR" )
        && this.DriveSeriesName == "FR-E700EX";
    }

    protected override bool InvalidPartnerGearInfo()
    {
      return false;
    }

    private bool IsSupportRegenerativeOption()
    {
      // A regenerative name that contains the FRXC series name is supported when any supported
      // option belongs to that series; otherwise an exact option name must match.
      return this.RegenerativeName.Contains( PeripheralHelper.SeriesNameFRXC ) ?
        this.SupportRegenerative.Any( option => option.RegenerativeOptionSeries == PeripheralHelper.SeriesNameFRXC ) :
        this.SupportRegenerative.Any( option => option.RegenerativeOptionName == this.RegenerativeName );
    }

    protected override IMotorInfo OnDeserializedMotorInfo( Func<IMotorInfo> failure )
    {
      // Rebuilds the motor record from the serialized type, capacity, voltage and pole. The
      // failure callback supplies the result when nothing is found.
      this.InverterMotorInfo = MotorInfoHelper.GetInvMotorInfo( ApplicationInfo.InvMotorCollection, this.MotorTypeName, this.MotorCapacity, this.Volt, this.Pole );

      return this.InverterMotorInfo == null ? failure() : this.InverterMotorInfo;
    }

    protected override IMotorSeriesInfo OnDeserializedMotorSeriesInfo( Func<IMotorSeriesInfo> failure )
    {
      var motorSeriesInfo = MotorInfoHelper.GetInvMotorSeries( ApplicationInfo.InvMotorCollection, this.MotorTypeName, this.Volt, this.Pole );
      return motorSeriesInfo == null ? failure() : motorSeriesInfo;
    }

    protected override IMotorProductInfo OnDeserializedMotorProductInfo( Func<IMotorProductInfo> failure )
    {
      // Matches products whose name is contained in the motor series name. SingleOrDefault throws
      // when more than one product matches.
      var motorProduct = ApplicationInfo.InvMotorCollection.SingleOrDefault( msc => this.MotorSeriesName.Contains( msc.Name ) );
      return motorProduct == null ? failure() : motorProduct;
    }
    protected override IDriveInfo OnDeserializedDriveInfo( Func<IDriveInfo> failure )
    {
      // Rebuilds the drive record from the serialized drive and motor key values; a lookup that
      // finds nothing defers to the failure callback.
      this.InverterInfo = DriveInfoHelper.GetInverterInfo( ApplicationInfo.InvDriveCollection, this.DriveTypeName, this.DrvCapacity, this.MotorTypeName, this.MotorCapacity, this.Pole, this.Volt, this.MultipleRating );

      return this.InverterInfo == null ? failure() : this.InverterInfo;
    }

    #endregion Protected Method

    #region Compare Method

    public static bool operator ==( MotorizeKeyInverter left, MotorizeKeyInverter right )
    {
      //If both are null, or both are same instance, return true.
      if ( object.ReferenceEquals( left, right ) )
      {
        return true;
      }

      // Only the left side needs a null check, because Equals returns false for a null argument.
      if ( object.ReferenceEquals( left, null ) )
      {
        return false;
      }

      // Return true if the fields match:
      return left.Equals( right );
    }

    public static bool operator !=( MotorizeKeyInverter left, MotorizeKeyInverter right )
    {
      return !( left == right );
    }

    //Since equals is overridden, we have to override GetHashcode()
    //http://stackoverflow.com/questions/263400/what-is-the-best-algorithm-for-overriding-gethashcode
    public override int GetHashCode()
    {
      // Combines a subset of the compared fields with XOR. ConverterSelectionMode is compared in
      // EqualSerializeData but left out here, which still gives equal keys equal hashes as long as
      // the base hash follows the same rule.
      return base.GetHashCode() ^ this.MotorCapacity.GetHashCode() ^ this.DrvCapacity.GetHashCode() ^ this.Volt.GetHashCode()
          ^ this.Pole.GetHashCode() ^ this.MultipleRating.GetHashCode() ^ this.ControlMethod.GetHashCode()
          ^ this.VfBoostType.GetHashCode() ^ this.PMTrqBoostValue.GetHashCode() ^ this.RegenerativeOption.GetHashCode();
    }

    //Overridden method of class System.Object.
    public override bool Equals( object obj )
    {
      // Both the serialized key values and the base equality must match.
      return EqualSerializeData( obj ) && base.Equals( obj );
    }

    public override bool EqualSerializeData( object value )
    {
      // A non-MotorizeKeyInverter argument gives null here and therefore false.
      MotorizeKeyInverter key = value as MotorizeKeyInverter;

      return key != null && base.EqualSerializeData( key )
        && this.MotorCapacity == key.MotorCapacity
        && this.DrvCapacity == key.DrvCapacity
        && this.Volt == key.Volt
        && this.Pole == key.Pole
        && this.MultipleRating == key.MultipleRating
        && this.ControlMethod == key.ControlMethod
        && this.VfBoostType == key.VfBoostType
        && this.PMTrqBoostValue == key.PMTrqBoostValue
        && this.RegenerativeOption.Equals( key.RegenerativeOption )
        && this.ConverterSelectionMode.Equals( key.ConverterSelectionMode );
    }

    #endregion Compare Method

    #region Tools Method

    private static string GetCommunicationName( IEnumerable<string> types )
    {
      var communicationText = string.Empty;
      // Empty symbols are skipped and leading hyphens removed, then the names are joined with "/".
      // Example: ["", "-A", "-B"] gives "A/B".
      foreach ( var name in types.Where( t => !string.IsNullOrEmpty( t ) ).Select( t => t.TrimStart( '-' ) ) )
      {
        communicationText += ( string.IsNullOrEmpty( communicationText ) ? string.Empty : "/" ) + name;
      }
      // Gets a leading hyphen unless empty or "NF" is among the symbols, so "A/B" becomes "-A/B".
      communicationText = string.IsNullOrEmpty( communicationText ) || types.Contains( "NF" ) ? communicationText : "-" + communicationText;
      // An empty symbol among the types puts the text in brackets when there is text or when "NF"
      // is present: ["", "-A", "-B"] gives "(-A/B)", and ["", "NF"] gives "(NF)".
      return ( types.Contains( string.Empty ) && !string.IsNullOrEmpty( communicationText ) || types.Contains( string.Empty ) && types.Contains( "NF" ) ) ? "(" + communicationText + ")" : communicationText;
    }

    private static string GetDisplayCurrentType( string modelType, string currentType )
    {
      if ( string.IsNullOrEmpty( currentType ) )
      {
        return string.Empty;
      }

      // Model types containing "FR-D8" attach the current type with a hyphen; all others put it in
      // brackets.
      if ( modelType.Contains( "FR-D8" ) )
      {
        return "-" + currentType;
      }
      else
      {
        return "(" + currentType + ")";
      }
    }

    #endregion Tools Method

    #region Serialize Compatibility

    public void EnsureForwardCompatibility()
    {
      // Any control method outside the accepted set is kept as a name string, and the enum field
      // itself is set to Unknown.
      if ( !HasForwardCompatibilityControlMethod )
      {
        this.ControlMethodNameCompatibility = this._controlMethod.ToString();
        this._controlMethod = ControlMethod.Unknown;
      }

      if ( this.MotorSeriesName == "SF-V5RU" && this.UseBrake )
      {
        // Adds 100 to the pole of one brake-equipped motor series. The field is changed in place,
        // so Pole, Equals and GetHashCode see the shifted value until OnDeserializedAction removes
        // it.
        this._pole += 100;
      }
    }

    protected override void OnDeserializedAction()
    {
      // Undoes the +100 pole shift. The check for a value above 100 leaves unshifted data alone.
      if ( this.MotorSeriesName == "SF-V5RU" && this.UseBrake && this._pole > 100 )
      {
        this._pole -= 100;
      }
    }

    [OnDeserialized]
    private void OnDeserialized( StreamingContext context )
    {
      // Restores a control method that was stored by name. Enum.Parse throws when the stored name
      // is not a ControlMethod member.
      if ( this._controlMethod == ControlMethod.Unknown && !ControlMethodNameCompatibility.IsNullOrEmpty() )
      {
        this._controlMethod = (ControlMethod)Enum.Parse( typeof( ControlMethod ), ControlMethodNameCompatibility );
      }
    }

    #endregion Serialize Compatibility
  }
}
