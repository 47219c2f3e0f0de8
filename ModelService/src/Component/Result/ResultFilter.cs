/*
 * Column filters for the result grid, each a ResultHeaderColumn carrying one kind of filter value:
 * FilterValue<string> items for text columns, a NumericRangeFilterValue for numeric columns and a
 * ResultFilterValue for the result column. The values are data members with private setters, and
 * the constructors set only the name and header.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SyneRia;
using SyneRia.Extensions;
using ModelService.Component.MModel;

namespace ModelService.Component.Result
{
  /// <summary>
  /// 選定結果グリッドの絞り込み機能の抽象クラスです。
  /// </summary>
  [DataContract (Namespace = "")]
  public abstract class ResultFilterAbs : ResultHeaderColumn
  { }
  
  /// <summary>
  /// テキスト列に絞り込みを掛けるクラスです。
  /// </summary>
  [DataContract (Namespace = "")]
  public class ResultTextFilter : ResultFilterAbs
  {
    /// <summary>
    /// Name and header go to ResultHeaderColumn; Items is not set here and stays null until a value
    /// is assigned.
    /// </summary>
    public ResultTextFilter(string name, string header) : base(name, header)
    { }
    
    /// <summary>
    /// フィルタをかける値
    /// </summary>
    [DataMember(Order = 0)]
    public Collection<FilterValue<string>> Items { get; private set; }
  }

  /// <summary>
  /// 数値列に絞り込みを掛けるクラスです。
  /// </summary>
  [DataContract (Namespace = "")]
  public class ResultNumericFilter : ResultFilterAbs
  {
    /// <summary>
    /// RangeValue is not set by this constructor.
    /// </summary>
    public ResultNumericFilter(string name, string header) : base(name, header)
    { }

    /// <summary>
    /// 数値範囲の絞り込みに関する値
    /// </summary>
    [DataMember(Order = 0)]
    public NumericRangeFilterValue RangeValue { get; private set; }
  }
  
  /// <summary>
  /// 選定結果列に絞り込みを掛けるクラスです。
  /// </summary>
  [DataContract (Namespace = "")]
  public class ResultValueFilter : ResultFilterAbs
  {
    /// <summary>
    /// 値クラスの初期化を行います。
    /// </summary>
    public ResultValueFilter(string name, string header) : base(name, header)
    { }

    /// <summary>
    /// フィルタをかける選定結果値
    /// </summary>
    [DataMember(Order = 0)]
    public ResultFilterValue Value { get; private set; }
  }
}
