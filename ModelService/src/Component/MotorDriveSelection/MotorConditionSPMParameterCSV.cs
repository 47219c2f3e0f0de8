/*
 * One CSV row of motor conditions used to derive SPM parameters; each property binds to a header
 * through its CsvColumn name, and every value, dimensions included, stays a raw string.
 */
using SyneRia;

namespace ModelService.Component.MotorDriveSelection
{
  /// <summary>
  /// SPMパラメータ算出の元になるCSVデータ
  /// </summary>
  public class MotorConditionSPMParameterCSV : MRow
  {
    [CsvColumn(Name = "アブソリュート")]
    public string Absolute { get; set; }

    [CsvColumn(Name = "ブレーキ")]
    public string Brake { get; set; }

    [CsvColumn(Name = "保護方式")]
    public string ProtectionMethod { get; set; }

    [CsvColumn(Name = "DCリアクトル")]
    public string DCReactor { get; set; }

    [CsvColumn(Name = "最外径")]
    public string OutsideDiameter { get; set; }

    [CsvColumn(Name = "長さ")]
    public string MotorLength { get; set; }
  }
}
