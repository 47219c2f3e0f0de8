using GalaSoft.MvvmLight;
using SyneRia;
using SyneRia.Extensions;
using SyneRia.Localization;
using ModelService.Calculation;
using ModelService.Component.MModel;
using ModelService.Component.MotorDriveSelection;

namespace ModelService.Component.Result
{
  /// <summary>
  /// ResultValueの抽象クラスです。
  /// </summary>
  public abstract class ResultValueAbs<T> : ObservableObject, IResultValue
  {
    private T _value;

    /// <summary>
    /// 値クラスの初期化を行います。
    /// </summary>
    /// <param name="column">列情報</param>
    /// <param name="value">値</param>
    public ResultValueAbs(ResultColumn column, T value)
    {
      Column = column;
      Value = value;
    }

    /// <summary>
    /// 列情報
    /// </summary>
    public ResultColumn Column {get;}
    /// <summary>
    /// 値
    /// </summary>
    public T Value
    {
      get { return _value; }
      set { Set(ref _value, value); }
    }


    /// <summary>
    /// For non-nullable T such as bool or an enum, this is always true.
    /// </summary>
    public bool HasValue
    {
      get { return Value != null; }
    }

    /// <summary>
    /// 値（画面表示用）
    /// </summary>
    public virtual string DisplayValue
    {
      // Throws for a null reference value; TextValue overrides this to show "-".
      get { return Value.ToString(); }
    }
  }

  /// <summary>
  /// チェックボックス列用のクラスです。
  /// </summary>
  public class SelectValue : ResultValueAbs<bool>
  {
    /// <summary>
    /// Row-selection checkbox value with its own tooltip text.
    /// </summary>
    public SelectValue(ResultColumn column, bool value, string toolTip) : base(column, value)
    {
      ToolTip = toolTip;
    }


    /// <summary>
    /// ツールチップ
    /// </summary>
    public string ToolTip {get;}
  }

  /// <summary>
  /// チェックボックス列用のクラスです。
  /// </summary>
  public class FixValue : ResultValueAbs<bool>
  {
    /// <summary>
    /// 項目列用の値クラスの初期化を行います。
    /// </summary>
    public FixValue(ResultColumn column, bool value, string toolTip) : base(column, value)
    {
      ToolTip = toolTip;
    }


    /// <summary>
    /// ツールチップ
    /// </summary>
    public string ToolTip {get;}
  }

  /// <summary>
  /// 選定判定列用の値クラスです。
  /// </summary>
  public class ResultValue : ResultValueAbs<Result>
  {
    /// <summary>
    /// 値クラスの初期化を行います。
    /// </summary>
    /// <param name="column">列情報</param>
    /// <param name="value">値</param>
    public ResultValue(ResultColumn column, Result value) : base(column, value)
    { }
    /// <summary>
    /// 値（画面表示用）
    /// </summary>
    public override string DisplayValue
    {
      // Shows the translated enum name of the verdict.
      get { return Value.GetEnumName().Translate(); }
    }


    /// <summary>
    /// A verdict passes when its own flag in the filter is on. A missing verdict never passes, and
    /// an enum value other than these three always passes.
    /// </summary>
    public bool IsAcceptFilter(ResultFilterValue filterValue)
    {
      return HasValue && !(Value == Result.Ok && !filterValue.Ok || Value == Result.Warning && !filterValue.Warning || Value == Result.Ng && !filterValue.Ng);
    }
  }
}
