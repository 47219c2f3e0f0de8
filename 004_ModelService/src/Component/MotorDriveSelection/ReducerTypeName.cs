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
    /// Compares Name with the other object's ToString(). Because ToString returns the translated
    /// name, two reducers are equal only when the translation matches the raw name. A null obj
    /// throws.
    /// </summary>
    public override bool Equals(object obj)
    {
      return Name == obj.ToString();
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
