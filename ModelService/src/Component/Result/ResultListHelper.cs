/*
 * Turns a unit reference that starts with "UnitType." into the unit text chosen in the system
 * settings; any other string, or null, comes back unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using ModelService.Component.Unit;

namespace ModelService.Component.Result
{
  /// <summary>
  /// リザルトリストのヘルパクラスです。
  /// </summary>
  public static class ResultListHelper
  {
    /// <summary>
    /// 指定した単位を画面表示用の単位文字列に置換します。
    /// </summary>
    public static string GetSelectedUnit(this IEnumerable<UnitTypeAbs> self, string unit)
    {
      if (unit != null && unit.StartsWith("UnitType."))
      {
        // The part after the first dot is matched against each unit type's Name, and Single throws
        // unless exactly one matches.
        var name = unit.Substring(unit.IndexOf(".") + 1);
        return self.Single(unitType => unitType.Name == name).SystemSelectedUnitText;
      }
      else return unit;
    }
  }
}
