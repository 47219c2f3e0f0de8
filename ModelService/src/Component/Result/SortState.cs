using System.Runtime.Serialization;

namespace ModelService.Component.Result
{
  /// <summary>
  /// ソートの状態を表すクラスです。
  /// </summary>
  [DataContract (Namespace = "")]
  public class SortState
  {
    /// <summary>
    /// ソートの状態を初期化します。
    /// </summary>
    /// <param name="name">指定した列名</param>
    /// <param name="direction">昇順か降順か</param>
    public SortState(string name, string direction)
    {
      Name = name;
      Direction = direction;
    }

    /// <summary>
    /// 指定した列名
    /// </summary>
    [DataMember(Order = 0)]
    public string Name { get; private set; }

    /// <summary>
    /// 昇順か降順か
    /// </summary>
    [DataMember(Order = 1)]
    public string Direction { get; private set; }


    /// <summary>
    /// Equality is by value on column name and direction, so it can be used for lookups and
    /// comparisons.
    /// </summary>
    public override bool Equals(object obj)
    {
      SortState state = obj as SortState;
      return state != null && Name == state.Name && Direction == state.Direction;
    }

    public override int GetHashCode()
    {
      // A null Name or Direction contributes zero, as Equals accepts nulls.
      return (Name?.GetHashCode() ?? 0) ^ (Direction?.GetHashCode() ?? 0);
    }
  }
}
