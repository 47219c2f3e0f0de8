/*
 * Holds the allowable regenerative power data of one regenerative option. GetShortTimePower uses
 * the fitted curve ShortTimePermPowers when the time lies in its fitting range. Otherwise it
 * returns (2700 / time + 105), scaled by ContPermPower as a percentage. Time 30 with ContPermPower
 * 50 gives (90 + 105) × 0.5 = 97.5. A time of zero outside the range makes the decimal division
 * throw DivideByZeroException.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.MModel {
  [DataContract(Namespace = "")]
  public class PermPowerMaster {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="regenerativeOptionName">回生オプション名</param>
    /// <param name="shortTimePermPowers">短時間の最大電力係数</param>
    /// <param name="contPermPower">連続の最大電力係数</param>
    public PermPowerMaster(string regenerativeOptionName,
                           LinearAppro shortTimePermPowers,
                           decimal contPermPower)
    {
      // All three properties keep public setters, so the values can change after construction.
      RegenerativeOptionName = regenerativeOptionName;
      ShortTimePermPowers = shortTimePermPowers;
      ContPermPower = contPermPower;
    }

    /// <summary>
    /// 回生オプション名
    /// </summary>
    [DataMember(Order = 1)] public string RegenerativeOptionName { get; set; }

    /// <summary>
    /// 短時間の最大電力係数
    /// </summary>
    [DataMember(Order = 2)] public LinearAppro ShortTimePermPowers { get; set; }

    /// <summary>
    /// 連続の最大電力係数
    /// </summary>
    [DataMember(Order = 3)] public decimal ContPermPower { get; set; }

    /// <summary>
    /// 許容回生電力(短時間)を取得する
    /// </summary>
    /// <param name="time">時間</param>
    /// <returns>短時間の場合の回生最大電力値</returns>
    public decimal GetShortTimePower(decimal time)
      => !ShortTimePermPowers.FittingRange(time) ?
              (2700m / time + 105m) * (ContPermPower / 100m) :
              ShortTimePermPowers.GetYValue(time);

    [OnSerialized]
    void OnSerialized(StreamingContext context)
    {
      if (RegenerativeOptionName != "CapacitorRegenerative")
      {
      }
    }
  }
}
