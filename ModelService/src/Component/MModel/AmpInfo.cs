/*
 * Describes one drive model as a serializable record: the constructor copies every specification
 * into properties, and nearly all setters are private, so the values stay as loaded. Properties
 * without DataMember derive further values on each read. TotalCapacity multiplies Output by the
 * connectable motor count looked up for SeriesName in ApplicationInfo.AmpCollection. StandbyPower
 * and CalculatedCapacitorCharging read the optional energy info, with zero as the fallback.
 * SupportOptions resolves the regenerative brake names against the shared option catalog. Because
 * these reads use shared ApplicationInfo state, their results follow whatever that state holds at
 * read time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using SyneRia.Core;
using SyneRia.Extensions;

namespace ModelService.Component.MModel {
  /// <summary>
  /// DataMember Order values 1 to 23 fix the element order when serialized. TotalCapacity,
  /// ConnectableMotorCount, StandbyPower, CalculatedCapacitorCharging and SupportOptions carry no
  /// DataMember, so they are recomputed after deserialization. The DataContract serializer fills
  /// the private setters directly without calling the constructor. For example, Output 0.75 on a
  /// series allowing 2 motors per drive gives TotalCapacity 1.5.
  /// </summary>
  [DataContract(Namespace = "")]
  public class AmpInfo : IDriveInfo {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="name">名称</param>
    /// <param name="nameWithoutModelSymbol">型式記号を省く名称</param>
    /// <param name="modelSymbol">型式記号</param>
    /// <param name="seriesName">シリーズ名</param>
    /// <param name="output">定格出力容量</param>
    /// <param name="ratedCurrent">定格出力電流</param>
    /// <param name="hasBuiltinRegenerativeBrake">内蔵回生ブレーキの有無</param>
    /// <param name="builtinRegenerativeBrake">内蔵回生ブレーキ</param>
    /// <param name="regenerativeBrakes">外付回生ブレーキ</param>
    /// <param name="regenerativeConverters">外付AC回生コンバータ</param>
    /// <param name="simpleConverters">単相昇圧簡易コンバータ</param>
    /// <param name="reactor">リアクトル</param>
    /// <param name="capacitorCharging">コンデンサ充電</param>
    /// <param name="width">幅寸法</param>
    /// <param name="waterproof">防水設計</param>
    /// <param name="dustproof">防塵設計</param>
    /// <param name="temperature">周囲温度使用範囲</param>
    /// <param name="altitude">高度耐量</param>
    /// <param name="sideBySideMountingConditions">横並び設置適否条件</param>
    /// <param name="hasMultiCombiMotor">多様な組み合わせモータの有無</param>
    /// <param name="reduceRatingRatioInfo">定格ディレイティング率情報等</param>
    /// <param name="specialSpecificationMessages">特別機器使用条件メッセージ</param>
    /// <param name="electricEnergyCalculationInfo">電力量情報</param>
    public AmpInfo(string name,
                   string nameWithoutModelSymbol,
                   string modelSymbol,
                   string seriesName,
                   decimal output,
                   decimal ratedCurrent,
                   bool hasBuiltinRegenerativeBrake,
                   RegenerativeOptionInfo builtinRegenerativeBrake,
                   IEnumerable<string> regenerativeBrakes,
                   IEnumerable<string> regenerativeConverters,
                   IEnumerable<string> simpleConverters,
                   string reactor,
                   decimal capacitorCharging,
                   decimal width,
                   int waterproof,
                   int dustproof,
                   Temperature temperature,
                   int altitude,
                   IEnumerable<SideBySideMountingCondition> sideBySideMountingConditions,
                   bool hasMultiCombiMotor,
                   ReduceRatingRatioInfoAbs reduceRatingRatioInfo,
                   Option<IEnumerable<SpecialSpecificationMessage>> specialSpecificationMessages,
                   Option<ElectricEnergyCalculationInfo> electricEnergyCalculationInfo)
    {
      // Each argument is stored as given, with no null checks and no copying of the sequences, so
      // a lazy sequence passed in is enumerated again by each reader such as SupportOptions.
      NameWithoutModelSymbol = nameWithoutModelSymbol;
      Name = name;
      ModelSymbol = modelSymbol;
      SeriesName = seriesName;
      Output = output;
      // RatedCurrent is the only property here with a public setter, so it may change after
      // construction while the other specifications stay fixed.
      RatedCurrent = ratedCurrent;
      HasBuiltinRegenerativeBrake = hasBuiltinRegenerativeBrake;
      // The built-in brake is kept even when the flag is false; SupportOptions consults it only
      // when HasBuiltinRegenerativeBrake is true.
      BuiltinRegenerativeBrake = builtinRegenerativeBrake;
      // A null list here makes SupportOptions yield nothing; the names in it are matched by Name
      // against the option candidates.
      RegenerativeBrakes = regenerativeBrakes;
      RegenerativeConverters = regenerativeConverters;
      SimpleConverters = simpleConverters;
      Reactor = reactor;
      CapacitorCharging = capacitorCharging;
      Width = width;
      Waterproof = waterproof;
      Dustproof = dustproof;
      Temperature = temperature;
      Altitude = altitude;
      SideBySideMountingConditions = sideBySideMountingConditions;
      HasMultiCombiMotor = hasMultiCombiMotor;
      ReduceRatingRatioInfo = reduceRatingRatioInfo;
      // Both Option values may be empty; an empty ElectricEnergyCalculationInfo makes StandbyPower
      // and CalculatedCapacitorCharging return the decimal.Zero passed as fallback.
      SpecialSpecificationMessages = specialSpecificationMessages;
      ElectricEnergyCalculationInfo = electricEnergyCalculationInfo;
    }

    /// <summary>
    /// 名称を取得
    /// </summary>
    [DataMember(Order = 1)] public string Name { get; private set; }

    /// <summary>
    /// 型式記号を省く名称
    /// </summary>
    [DataMember(Order = 2)] public string NameWithoutModelSymbol { get; private set; }

    /// <summary>
    /// 型式記号
    /// </summary>
    [DataMember(Order = 3)] public string ModelSymbol { get; private set; }

    /// <summary>
    /// シリーズ名
    /// </summary>
    [DataMember(Order = 4)] public string SeriesName { get; private set; }

    /// <summary>
    /// 定格出力容量
    /// </summary>
    [DataMember(Order = 5)] public decimal Output { get; private set; }

    /// <summary>
    /// 総合容量
    /// </summary>
    public decimal TotalCapacity => Output * ConnectableMotorCount;

    /// <summary>
    /// ドライブあたりの接続可能モータ数
    /// </summary>
    public int ConnectableMotorCount => DriveInfoHelper.GetDriveProduct(ApplicationInfo.AmpCollection, SeriesName)
                                                       .ConnectableMotorCount;

    /// <summary>
    /// 定格出力電流を取得する
    /// </summary>
    [DataMember(Order = 6)] public decimal RatedCurrent { get; set; }

    /// <summary>
    /// 内蔵回生ブレーキの有無
    /// </summary>
    [DataMember(Order = 7)] public bool HasBuiltinRegenerativeBrake { get; private set; }

    /// <summary>
    /// 内蔵回生ブレーキを取得
    /// </summary>
    [DataMember(Order = 8)] public RegenerativeOptionInfo BuiltinRegenerativeBrake { get; private set; }

    /// <summary>
    /// 回生オプションを取得
    /// </summary>
    [DataMember(Order = 9)] public IEnumerable<string> RegenerativeBrakes { get; private set; }

    /// <summary>
    /// ACコンバータを取得
    /// </summary>
    [DataMember(Order = 10)] public IEnumerable<string> RegenerativeConverters { get; private set; }

    /// <summary>
    /// 昇圧簡易コンバータを取得
    /// </summary>
    [DataMember(Order = 11)] public IEnumerable<string> SimpleConverters { get; private set; }

    /// <summary>
    /// リアクトルを取得
    /// </summary>
    [DataMember(Order = 12)] public string Reactor { get; private set; }

    /// <summary>
    /// コンデンサ充電を取得
    /// </summary>
    [DataMember(Order = 13)] public decimal CapacitorCharging { get; private set; }

    /// <summary>
    /// 外形寸法を取得
    /// </summary>
    [DataMember(Order = 14)] public decimal Width { get; private set; }

    /// <summary>
    /// 防水設計を取得
    /// </summary>
    [DataMember(Order = 15)] public int Waterproof { get; private set; }

    /// <summary>
    /// 防塵設計を取得
    /// </summary>
    [DataMember(Order = 16)] public int Dustproof { get; private set; }

    /// <summary>
    /// 周囲温度を取得
    /// </summary>
    [DataMember(Order = 17)] public Temperature Temperature { get; private set; }

    /// <summary>
    /// 高度耐量を取得
    /// </summary>
    [DataMember(Order = 18)] public int Altitude { get; private set; }

    /// <summary>
    /// 横並び設置適否条件を取得
    /// </summary>
    [DataMember(Order = 19)] public IEnumerable<SideBySideMountingCondition> SideBySideMountingConditions { get; private set; }

    /// <summary>
    /// 多様な組み合わせモータの有無を取得
    /// </summary>
    [DataMember(Order = 20)] public bool HasMultiCombiMotor { get; protected set; }

    /// <summary>
    /// 定格ディレイティング率情報を取得
    /// </summary>
    [DataMember(Order = 21)] public ReduceRatingRatioInfoAbs ReduceRatingRatioInfo { get; private set; }

    /// <summary>
    /// 特別機器使用条件メッセージを取得
    /// </summary>
    [DataMember(Order = 22)] public Option<IEnumerable<SpecialSpecificationMessage>> SpecialSpecificationMessages { get; private set; }

    /// <summary>
    /// 電力量情報を取得
    /// </summary>
    [DataMember(Order = 23)] public Option<ElectricEnergyCalculationInfo> ElectricEnergyCalculationInfo { get; private set; }

    /// <summary>
    /// 待機電力を取得
    /// </summary>
    public decimal StandbyPower => ElectricEnergyCalculationInfo
                                 .Return(eci => eci.StandbyPower, decimal.Zero);

    /// <summary>
    /// 計算コンデンサ充電
    /// </summary>
    public decimal CalculatedCapacitorCharging => ElectricEnergyCalculationInfo
                                                .Return(eci => eci.CalculatedCapacitorCharging, decimal.Zero);

    /// <summary>
    /// 対応する回生オプション（許容連続電力の昇順）
    /// </summary>
    public IEnumerable<IRegenerativeOptionInfo> SupportOptions {
      // As an iterator this runs only when enumerated, and the whole lookup repeats on each
      // enumeration, reading the catalog as it is at that moment.
      get {
        if(RegenerativeBrakes != null) {
          // Flattens every series' option list into one lazy candidate sequence, which is
          // evaluated again for each brake name searched below.
          var options = ApplicationInfo.RegenerativeOptionSeries.SelectMany(series => series.RegenerativeOptionInfos);

          // Adding the built-in brake lets a name in RegenerativeBrakes resolve to it as well as
          // to catalog entries.
          if(HasBuiltinRegenerativeBrake) {
            options = options.Cons(BuiltinRegenerativeBrake);
          }

          // Each brake name maps to the first candidate with an equal Name, so every name is
          // expected to exist among the candidates. The stable OrderBy then sorts ascending by
          // AllowableContinuousPower and keeps list order for ties. Example: names [X, Y] with
          // powers 200 and 100 yield Y, then X.
          foreach(var option in RegenerativeBrakes.Select(br => options.FirstOrDefault(op => op.Name == br)).OrderBy(option => option.AllowableContinuousPower)) {
            yield return option;
          }
        }
      }
    }
  }
}
