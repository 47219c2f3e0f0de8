using SyneRia;

namespace ModelService.Component.MotorDriveSelection
{
  /// <summary>
  /// 減速機名を保持します。
  /// </summary>
  public class ReducerTypeName
  {
    
    /// <summary>
    /// 名称
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    /// CSVファイルのProgram\SelectionData\ReducerType_MasterData2.csvからタイプ列の値を取得
    /// </summary>
    public string CsvType { get; set; }

    /// <summary>
    /// 共有の減速機かどうか
    /// </summary>
    public bool IsShared { get; set; }
    
    /// <summary>
    /// Compares Name with the other reducer's Name, or with the other object's ToString() for
    /// other types. A null obj is not equal.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj == null) return false;
      var other = obj as ReducerTypeName;
      return Name == (other != null ? other.Name : obj.ToString());
    }

    /// <summary>
    /// ハッシュコードを取得する。
    /// </summary>
    /// <returns>ハッシュコードを返す。</returns>
    public override int GetHashCode()
    {
      // Uses the reference hash, which does not follow Equals, so equal instances can land in
      // different hash buckets.
      return base.GetHashCode();
    }

    public override string ToString()
    {
      return Name.Translate();
    }
  }
}
