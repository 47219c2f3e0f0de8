/*
 * Groups the drive models of one series with series-wide attributes such as supply voltage,
 * converter support and a priority collection. It exposes them through IDriveSeriesInfo, where
 * SeriesName returns AmpSeriesName and DriveList returns the same AmpInfos sequence. Values are
 * set once by the constructor. UpdateAmpInfos builds a new series that carries every current
 * attribute with a replaced drive list, leaving this instance unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel {
  /// <summary>
  /// Serialized in DataMember order; HasDrive, SeriesName and DriveList are derived and not
  /// written.
  /// </summary>
  [DataContract(Namespace = "")]
  public class AmpSeries : IDriveSeriesInfo {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="ampSeriesName">シリーズ名</param>
    /// <param name="powerSupplyVoltage">入力電源電圧</param>
    /// <param name="isConnectedToBoostTypeSimpleconveter">昇圧方式簡易コンバータに接続できるか</param>
    /// <param name="isTorqUp">トルクアップ機能の有無</param>
    /// <param name="hasConverterUnit">単相昇圧方式簡易コンバータユニットの有無</param>
    /// <param name="priorityCollection">クラス別適用機器優先順位</param>
    /// <param name="ampInfos">シリーズに属するドライブ情報</param>
    public AmpSeries(string ampSeriesName,
                     int powerSupplyVoltage,
                     bool isConnectedToBoostTypeSimpleconveter,
                     bool isTorqUp,
                     bool hasConverterUnit,
                     PriorityCollection priorityCollection,
                     IEnumerable<AmpInfo> ampInfos)
    {
      AmpSeriesName = ampSeriesName;
      PowerSupplyVoltage = powerSupplyVoltage;
      IsConnectedToBoostTypeSimpleconveter = isConnectedToBoostTypeSimpleconveter;
      IsTorqUp = isTorqUp;
      HasConverterUnit = hasConverterUnit;
      // PriorityCollection has a protected setter, so a derived type may replace it;
      // UpdateAmpInfos passes on whatever value it holds at the time of the call.
      PriorityCollection = priorityCollection;
      // The drive sequence is kept by reference. HasDrive calls Any on it at each read, so an
      // empty list makes HasDrive false and a lazy sequence is enumerated anew.
      AmpInfos = ampInfos;
    }

    /// <summary>
    /// シリーズ名
    /// </summary>
    [DataMember(Order = 1)] public string AmpSeriesName { get; private set; }

    /// <summary>
    /// 入力電源電圧
    /// </summary>
    [DataMember(Order = 2)] public int PowerSupplyVoltage { get; private set; }

    /// <summary>
    /// 昇圧方式簡易コンバータに接続できるか
    /// </summary>
    [DataMember(Order = 3)] public bool IsConnectedToBoostTypeSimpleconveter { get; private set; }

    /// <summary>
    /// トルク特性改善（トルクアップ機能）機能の有無
    /// </summary>
    [DataMember(Order = 4)] public bool IsTorqUp { get; private set; }

    /// <summary>
    /// 単相昇圧簡易コンバータの有無
    /// </summary>
    [DataMember(Order = 5)] public bool HasConverterUnit { get; private set; }

    /// <summary>
    /// 抽出方法優先順位
    /// </summary>
    [DataMember(Order = 6)] public PriorityCollection PriorityCollection { get; protected set; }

    /// <summary>
    /// ドライブリスト
    /// </summary>
    [DataMember(Order = 7)] public IEnumerable<AmpInfo> AmpInfos { get; private set; }

    /// <summary>
    /// ドライブを有しているか
    /// </summary>
    public bool HasDrive => AmpInfos.Any();

    /// <summary>
    /// 称呼
    /// </summary>
    public string SeriesName => AmpSeriesName;

    /// <summary>
    /// ドライブリスト
    /// </summary>
    public IEnumerable<IDriveInfo> DriveList => AmpInfos;

    /// <summary>
    /// ドライブを更新
    /// </summary>
    /// <param name="ampInfos">ドライブリスト</param>
    /// <returns>シリーズ情報</returns>
    public AmpSeries UpdateAmpInfos(IEnumerable<AmpInfo> ampInfos) => new AmpSeries(AmpSeriesName, PowerSupplyVoltage, IsConnectedToBoostTypeSimpleconveter, IsTorqUp, HasConverterUnit, PriorityCollection, ampInfos);
  }
}
