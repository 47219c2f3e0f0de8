using SyneRia;

  namespace ModelService.Component.MotorDriveSelection
{
  /// <summary>
  /// SPMパラメータ算出の元になるCSVデータ
  /// </summary>
  public class TorqueConstantCSV : MRow
  {
    /// <summary>
    /// トルク係数
    /// </summary>
    [CsvColumn(Name = "トルク係数")]
    public virtual decimal TorqueConstant { get; set; }

    /// <summary>
    /// 磁石温度
    /// </summary>
    [CsvColumn(Name = "磁石温度")]
    public virtual decimal MagnetTemperature { get; set; }

    /// <summary>
    /// サイズ
    /// </summary>
    [CsvColumn(Name = "サイズ")]
    public virtual decimal Size { get; set; }
  }
}
