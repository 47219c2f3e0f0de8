/*
 * Filter state for the result grid. FilterValue tracks which of a fixed set of column values are
 * checked: a null checked list means all are checked, the first add or remove turns it into an
 * explicit list, and IsAllChecked follows as true, false or null for some. NumericRangeFilterValue
 * holds a lower and an upper double bound. ResultFilterValue holds one flag each for OK, Warning
 * and NG, and its IsAllChecked is computed from those flags rather than stored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using GalaSoft.MvvmLight;
using SyneRia.Extensions;
using BrareTraService.MMvvmLight;

namespace ModelService.Component.Result
{
  /// <summary>
  /// テキスト列の絞り込み用の値クラスです。
  /// </summary>
  [DataContract (Namespace = "")]
  public class FilterValue<T> : SerializableObservableObject
  {
    /// <summary>
    /// Every value of the column, copied from the constructor argument by ToList and never changed
    /// afterwards.
    /// </summary>
    private readonly List<T> _allValues;
    // 初期状態ではnullで、最初にチェックボックスをOffにされた時にnullを空のリストにする。
    // ここをToList()で初期化すると、最大化状態から元に戻した時にリストの数が多くなってしまうことからこのように対策した。
    private List<T> _values;
    /// <summary>
    /// true, false or null for all, none or some values checked; it starts as true.
    /// </summary>
    private bool? _isAllChecked;

    /// <summary>
    /// 値クラスの初期化を行います。
    /// </summary>
    public FilterValue(IEnumerable<T> allValues)
    {
      _allValues = allValues.ToList();
      _values = null;
      _isAllChecked = true;
    }

    public IEnumerable<T> AllValues
    {
      get { return _allValues; }
    }


    /// <summary>
    /// While _values is null, every value counts as checked, so the full list is returned.
    /// </summary>
    public IEnumerable<T> CheckedValues
    {
      get { return _values ?? _allValues; }
    }


    /// <summary>
    /// Setting false starts an empty checked list. Setting true or null clears any explicit list in
    /// place, without making it null, and records true.
    /// </summary>
    public bool? IsAllChecked
    {
      get { return _isAllChecked; }
      set
      {
        if (value == false)
        {
          _values = new List<T>();
          _isAllChecked = false;
        }
        else
        {
          if (_values != null)
          {
            _values.Clear();
          }
          
          _isAllChecked = true;
        }
        
        RaisePropertyChanged("IsAllChecked");
      }
    }
    

    /// <summary>
    /// Example: with four values and a null list, adding one value gives a list of one and
    /// IsAllChecked null, and adding all four gives true. Only the count is compared with the full
    /// list, so a duplicate add also counts toward the total.
    /// </summary>
    public void AddValue(T text)
    {
      // The first edit starts from an empty list, so the added values rebuild the checked set.
      if (_values == null)
      {
        _values = new List<T>();
      }
      
      _values.Add(text);

      if (_values.Count == 0)
      {
        _isAllChecked = false;
      }
      else
      {
        // All values checked gives true and some give null, as in ResultFilterValue.
        _isAllChecked = _values.Count == _allValues.Count ? true : (bool?)null;
      }
      
      RaisePropertyChanged("IsAllChecked");
    }


    /// <summary>
    /// Example: with four values, one removal leaves three and sets IsAllChecked to null, and
    /// removing the last one leaves none and sets false. Removing a value that is not in the list
    /// leaves the list unchanged but still sets the flag from the count.
    /// </summary>
    public void RemoveValue(T text)
    {
      // The first removal starts from the full list. A removal that leaves values makes
      // IsAllChecked null, as some values are then checked.
      if (_values == null)
      {
        _values = _allValues.ToList();
      }
      
      _values.Remove(text);
      
      if (_values.Count == 0)
      {
        _isAllChecked = false;
      }
      else
      {
        _isAllChecked = null;
      }
      
      RaisePropertyChanged("IsAllChecked");
    }
    
    /// <summary>
    /// Both lists are compared through SerializeSequenceEqual along with IsAllChecked; a null list
    /// and an explicit full list give the same CheckedValues and so compare alike.
    /// </summary>
    public bool EqualSerializeData(FilterValue<T> value)
    {
      return
        value != null &&
        
        AllValues.SerializeSequenceEqual(value.AllValues) &&
        
        CheckedValues.SerializeSequenceEqual(value.CheckedValues) &&
          
        IsAllChecked == value.IsAllChecked;
    }
  }

  /// <summary>
  /// 数値列の絞り込み用の値クラスです。
  /// </summary>
  [DataContract (Namespace = "")]
  public class NumericRangeFilterValue
  {
    /// <summary>
    /// 値クラスの初期化を行います。
    /// </summary>
    /// <param name="lowerValue">下限値</param>
    /// <param name="upperValue">上限値</param>
    public NumericRangeFilterValue(double lowerValue, double upperValue)
    {
      LowerValue = lowerValue;
      UpperValue = upperValue;
    }

    /// <summary>
    /// 下限値
    /// </summary>
    public double LowerValue { get; private set; }
    /// <summary>
    /// 上限値
    /// </summary>
    public double UpperValue { get; private set; }


    /// <summary>
    /// Compares both bounds with exact double equality.
    /// </summary>
    public bool EqualSerializeData(NumericRangeFilterValue value)
    {
      return
        value != null &&
        
        LowerValue == value.LowerValue &&
        
        UpperValue == value.UpperValue;
    }
  }


  /// <summary>
  /// 選定結果列の絞り込み用の値クラスです。
  /// </summary>
  [DataContract (Namespace = "")]
  public class ResultFilterValue : SerializableObservableObject
  {
    /// <summary>
    /// 値クラスの初期化を行います。
    /// </summary>
    public ResultFilterValue()
    {
      // All three result kinds start checked, so IsAllChecked starts as true.
      Ok = true;
      Warning = true;
      Ng = true;
    }

    private bool _ok;
    /// <summary>
    /// OK
    /// </summary>
    [DataMember(Order = 0)]
    public bool Ok
    {
      get { return _ok; }
      set
      {
        _ok = value;
        // Every flag setter also raises IsAllChecked, because that value is computed from the
        // three flags.
        RaisePropertyChanged("Ok");
        RaisePropertyChanged("IsAllChecked");
      }
    }

    private bool _warning;
    /// <summary>
    /// WARNING
    /// </summary>
    [DataMember(Order = 1)]
    public bool Warning
    {
      get { return _warning; }
      set
      {
        _warning = value;
        RaisePropertyChanged("Warning");
        RaisePropertyChanged("IsAllChecked");
      }
    }

    private bool _ng;
    /// <summary>
    /// NG
    /// </summary>
    [DataMember(Order = 2)]
    public bool Ng
    {
      get { return _ng; }
      set
      {
        _ng = value;
        RaisePropertyChanged("Ng");
        RaisePropertyChanged("IsAllChecked");
      }
    }

    public bool? IsAllChecked
    {
      // True when all three flags are set, false when none is, and null otherwise; for example, Ok
      // and Ng set with Warning clear gives null.
      get { return (Ok && Warning && Ng) ? true : (Ok || Warning || Ng) ? (bool?)null : false; }
      set
      {
        // Null and false both clear all three flags; only true sets them.
        var b = value == true;
        Ok = Warning = Ng = b;
      }
    }
  }
}
