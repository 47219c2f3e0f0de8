/*
 * Wraps the per-option PermPowerMaster entries as an enumerable collection. NeedJudgeRegene finds
 * the entry whose name equals the option's name and reports whether its short-time curve has any
 * plot points. Single throws InvalidOperationException when no entry, or more than one entry,
 * matches.
 */
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Component.MModel {
  [DataContract(Namespace = "")]
  public class PermPowerMasterInfo : IEnumerable<PermPowerMaster> {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="permPowerMasters">回生最大電力設定項目</param>
    public PermPowerMasterInfo(IEnumerable<PermPowerMaster> permPowerMasters) {
      // The private property is still serialized, because DataMember applies to non-public members
      // as well.
      PermPowerMasters = permPowerMasters;
    }

    /// <summary>
    /// 回生最大電力設定項目
    /// </summary>
    [DataMember] IEnumerable<PermPowerMaster> PermPowerMasters { get; set; }

    /// <summary>
    /// イテレータ
    /// </summary>
    /// <returns>イテレータ</returns>
    public IEnumerator<PermPowerMaster> GetEnumerator() => PermPowerMasters.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    // 指定した回生オプションが、グラフを作る回生オプションに影響するかを判断する
    public bool NeedJudgeRegene(RegenerativeOption option) => PermPowerMasters.Single(x => x.RegenerativeOptionName == option.RegenerativeOptionName)
                                                                               .ShortTimePermPowers
                                                                               .PlotData
                                                                               .Any();
  }
}
