/*
 * Motor name cell that also keeps the row's selection key, from which CadDataUrl builds a CAD data
 * link on every read through MotorizeKeyHelper.
 */
using SyneRia;
using SyneRia.Extensions;
using ModelService.Component.MModel;
using ModelService.Component.MotorDriveSelection;

namespace ModelService.Component.Result
{
  /// <summary>
  /// モーター名列用の値クラスです。
  /// </summary>
  public class MotorValue : TextValue
  {
    /// <summary>
    /// Used only to build the CAD link; the shown text comes from the base TextValue.
    /// </summary>
    private MotorizeAxisKeyAbs motorizeKey;

    /// <summary>
    /// 値クラスの初期化を行います。
    /// </summary>
    /// <param name="column">列情報</param>
    /// <param name="value">値</param>
    /// <param name="motorizeKey">選定キー</param>
    public MotorValue(ResultColumn column, string value, MotorizeAxisKeyAbs motorizeKey) : base(column, value)
    {
      this.motorizeKey = motorizeKey;
    }


    public string CadDataUrl
    {
      get { return MotorizeKeyHelper.GetCadUrlLink(motorizeKey); }
    }
  }
}
