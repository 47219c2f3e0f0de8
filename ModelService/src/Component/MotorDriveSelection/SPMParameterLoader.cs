using System.Collections.Generic;
using SyneRia;
using ConditionCSV = ModelService.Component.MotorDriveSelection.MotorConditionSPMParameterCSV;
using DataCSV = ModelService.Component.MotorDriveSelection.MotorDataSPMParameterCSV;
using TorqueConstantCSV = ModelService.Component.MotorDriveSelection.TorqueConstantCSV;

namespace ModelService.Component.MotorDriveSelection
{
  /// <summary>
  /// SPMパラメータ算出に使用するCSVの読込み
  /// </summary>
  /// <typeparam name="T">出力タイプ</typeparam>
	public static class SPMParameterLoader<T>
    where T : MRow, new()
  {
    /// <summary>
    /// 値
    /// </summary>
		public static readonly IEnumerable<T> Items = MCsvParse.ParseToEntities<T>("MotorDrive", "MotorDrive.{0}");

    /// <summary>
    /// CSVデータのパースを行います。
    /// </summary>
    public static readonly IEnumerable<ConditionCSV> MotorConditionSPMParameterCSVItems
      = MCsvParse.ParseToEntities<ConditionCSV>("MotorDrive", "MotorDrive.{0}");

    /// <summary>
    /// CSVデータのパースを行います。
    /// </summary>
    public static readonly IEnumerable<DataCSV> MotorDataSPMParameterCSVItems
      = MCsvParse.ParseToEntities<DataCSV>("MotorDrive", "MotorDrive.{0}");

    /// <summary>
    /// CSVデータのパースを行います。
    /// </summary>
    public static readonly IEnumerable<TorqueConstantCSV> TorqueConstantCSVItems
      = MCsvParse.ParseToEntities<TorqueConstantCSV>("MotorDrive", "MotorDrive.{0}");
  }
}
