using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using SyneRia;
using SyneRia.Extensions;

namespace ModelService.Component.Result
{
  /// <summary>
  /// 数値列用の値クラスです。
  /// </summary>
  public class NumericValue : ResultValueAbs<decimal?>
  {
    /// <summary>
    /// 値クラスの初期化を行います。
    /// </summary>
    /// <param name="column">列情報</param>
    /// <param name="value">値</param>
    public NumericValue(ResultColumn column, decimal? value) : base(column, value)
    { }


    /// <summary>
    /// 値（画面表示用）
    /// </summary>
    public override string DisplayValue
    {
      // The column's Format is inserted into a composite format. For example "N2" gives "{0:N2}",
      // so 1.5 shows as "1.50". Column must be a NumericColumn.
      get { return HasValue ? string.Format("{0:" + ((NumericColumn)Column).Format + "}", Value.Value) : "-"; }
    }


    /// <summary>
    /// The range is inclusive at both ends and compared as double. For example, with bounds 0..100,
    /// both 100 and 0 pass. A missing value never passes.
    /// </summary>
    public bool IsAcceptFilter(NumericRangeFilterValue filterValue)
    {
      return HasValue && !((double)Value.Value < filterValue.LowerValue || (double)Value.Value > filterValue.UpperValue);
    }
  }

  /// <summary>
  /// バー付き数値列用の値クラスです。
  /// </summary>
  public class DataBarValue : NumericValue
  {
    /// <summary>
    /// 値クラスの初期化を行います。
    /// </summary>
    /// <param name="column">列情報</param>
    /// <param name="value">値</param>
    /// <param name="maximum">表示の最大値</param>
    /// <param name="result">選定結果色</param>
    /// <param name="message">エラーメッセージ</param>
    /// <param name="addMessage">追加メッセージ</param>
    public DataBarValue(ResultColumn column, decimal? value, decimal? maximum, Result? result, string message, params string[] addMessage)
      : base(column, value)
    {
      Maximum = maximum;
      Result = result;
      Message = message;
      AddMessage = addMessage;

      // With extra messages, the text becomes "@" + message + "`" + the extras joined by "`". For
      // example "@A`B`C". The leading "@" marks this combined form.
      if (AddMessage != null && AddMessage.Any())
      {
        Message = "@" + Message + Delimiter + string.Join(Delimiter, AddMessage);
      }
    }

    /// <summary>
    /// 表示の最大値
    /// </summary>
    public decimal? Maximum { get; }
    /// <summary>
    /// 選定結果色
    /// </summary>
    public Result? Result { get; }
    /// <summary>
    /// エラーメッセージ
    /// </summary>
    public string Message { get; }
    /// <summary>
    /// 追加アラームメッセージ
    /// </summary>
    public IEnumerable<string> AddMessage { get; }
    private const string Delimiter = "`";
  }
}
