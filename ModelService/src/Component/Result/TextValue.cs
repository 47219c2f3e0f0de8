using SyneRia;
using SyneRia.Extensions;
using SyneRia.Localization;

namespace ModelService.Component.Result
{
  /// <summary>
  /// 文字列列用の値クラスです。
  /// </summary>
  public class TextValue : ResultValueAbs<string>
  {
    /// <summary>
    /// 値クラスの初期化を行います。
    /// </summary>
    /// <param name="column">列情報</param>
    /// <param name="value">値</param>
    public TextValue(ResultColumn column, string value) : base(column, !string.IsNullOrEmpty(value) ? value : null)
    { }


    /// <summary>
    /// 値（画面表示用）
    /// </summary>
    public override string DisplayValue
    {
      get { return HasValue ? Value.Translate() : "-"; }
    }
  }
}
