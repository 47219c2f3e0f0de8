/*
 * Names a saved list of FilterInfo conditions for writing into and reading back from a project,
 * with equality by name and list contents.
 */
using ModelService.Component.SecretFunction;
using SyneRia.Extensions;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ModelService.Component.Result
{
    /// <summary>
    /// プロジェクト保存、読込で使用する
    /// </summary>
    [DataContract(Namespace = "")]
    public class FilterState
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public FilterState(string name, List<FilterInfo> filterInfo)
        {
            Name = name;
            FilterInfo = filterInfo;
        }

        /// <summary>
        /// フィルタの名前。
        /// </summary>
        [DataMember(Order = 0)]
        public string Name { get; private set; }

        /// <summary>
        /// プロジェクト内の文字列名のフィルタの情報を返す、
        /// </summary>
        [DataMember(Order = 1)]
        public List<FilterInfo> FilterInfo { get; private set; }

        /// <summary>
        /// 比較
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            var state = obj as FilterState;
            // The lists must hold equal FilterInfo entries in the same order;
            // SequenceEqualAllowNull performs that comparison.
            return state != null && this.Name == state.Name && this.FilterInfo.SequenceEqualAllowNull(state.FilterInfo);
        }

        /// <summary>
        /// ハッシュコード
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Only Name feeds the hash, which stays consistent with Equals because equal states
            // share a name; a null Name hashes to 0.
            return this.Name?.GetHashCode() ?? 0;
        }
    }
}
