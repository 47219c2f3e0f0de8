namespace ModelService.Component.Result
{
  /// <summary>
  /// NGの時だけ値を持つバー付き数値列用の値クラスです。
  /// Its column (DisplayOnNgColumn) is shown only when some item has a value, that is, when some
  /// item is NG.
  /// </summary>
  public class DisplayOnNgValue : DataBarValue
  {
    /// <summary>
    /// 値クラスの初期化を行います。値は選定結果がNGの時だけ保持します。
    /// </summary>
    /// <param name="column">列情報</param>
    /// <param name="value">値</param>
    /// <param name="maximum">表示の最大値</param>
    /// <param name="result">選定結果色</param>
    /// <param name="message">エラーメッセージ</param>
    /// <param name="addMessage">追加メッセージ</param>
    public DisplayOnNgValue(ResultColumn column, decimal? value, decimal? maximum, Result? result, string message, params string[] addMessage)
      : base(column, result == ModelService.Component.Result.Result.Ng ? value : null, maximum, result, message, addMessage)
    {
    }
  }
}
