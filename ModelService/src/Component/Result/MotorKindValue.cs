using SyneRia;
using SyneRia.Extensions;
using SyneRia.Localization;
using ModelService.Calculation;

namespace ModelService.Component.Result
{
  /// <summary>
  /// 種類列用の値クラスです。
  /// </summary>
  public class MotorKindValue : ResultValueAbs<MotorKind>
  {
    /// <summary>
    /// 値クラスの初期化を行います。
    /// </summary>
    /// <param name="column">列情報</param>
    /// <param name="value">値</param>
    public MotorKindValue(ResultColumn column, MotorKind value) : base(column, value)
    { }


    /// <summary>
    /// 値（画面表示用）
    /// </summary>
    public override string DisplayValue
    {
      // Shows the translated enum name of the motor kind.
      get { return Value.GetEnumName().Translate(); }
    }
  }
}
