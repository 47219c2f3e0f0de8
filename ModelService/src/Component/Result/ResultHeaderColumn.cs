/*
 * Base for the result grid's filter columns: it holds a serialized name and header, gives the
 * header as display text, and tracks whether a filter is applied, with change notification so the
 * view can follow it.
 */
using System.Runtime.Serialization;
using GalaSoft.MvvmLight;
using SyneRia;

namespace ModelService.Component.Result
{
  /// <summary>
  /// 選定結果グリッドの絞り込みの列情報クラスの抽象クラスです。
  /// </summary>
  [DataContract (Namespace = "")]
  public abstract class ResultHeaderColumn : ObservableObject, IDisplayText
  {
    /// <summary>
    /// Backing field for HasApliedFilter; Set raises PropertyChanged only when the value actually
    /// changes.
    /// </summary>
    private bool _hasApliedFilter;

    /// <summary>
    /// 列情報クラスの初期化を行います。
    /// </summary>
    /// <param name="name">名前</param>
    /// <param name="header">ヘッダ</param>
    protected ResultHeaderColumn(string name, string header)
    {
      Name = name;
      Header = header;
    }

    /// <summary>
    /// 名前
    /// </summary>
    [DataMember(Order = 0)]
    public string Name { get; private set; }


    [DataMember(Order = 1)]
    public string Header { get; private set; }


    public string DisplayText
    {
      get { return Header; }
    }


    [DataMember(Order = 2)]
    public bool HasApliedFilter
    {
      get { return _hasApliedFilter; }
      set { Set(ref _hasApliedFilter, value); }
    }
  }
}
