/*
 * One CSV row of motor data used to derive SPM parameters, bound to headers through CsvColumn;
 * every field, numeric ones such as rated speed, rated torque, magnet temperature and capacity
 * included, is kept as a raw string.
 */
using SyneRia;

namespace ModelService.Component.MotorDriveSelection
{
  /// <summary>
  /// SPMパラメータ算出の元になるCSVデータ
  /// </summary>
  public class MotorDataSPMParameterCSV : MRow
  {
    /// <summary>
    /// モータ仕様
    /// </summary>
    [CsvColumn(Name = "モーター仕様")]
    public string MotorSpec { get; set; }

    [CsvColumn(Name = "選択モーター")]
    public string SelectionMotor { get; set; }

    [CsvColumn(Name = "定格速度")]
    public string RatedSpeed { get; set; }

    [CsvColumn(Name = "定格トルク")]
    public string RatedTorque { get; set; }

    [CsvColumn(Name = "磁石温度")]
    public string MagnetTemperature { get; set; }

    [CsvColumn(Name = "キャパシティ")]
    public string Capacity { get; set; }
  }
}
