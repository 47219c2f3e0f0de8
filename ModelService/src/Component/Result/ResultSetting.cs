/*
 * Builds the project's settings for the plain result list and the grouped result list from column
 * descriptions, taken either from the application defaults or from supplied ResultListInfo
 * objects, and lets another ResultSetting overwrite them.
 */
using System;
using System.Linq;
using SyneRia.EnumerableExt;
using BrareTra;

namespace ModelService.Component.Result
{
    /// <summary>
    /// 集計データの一覧、詳細の設定の変更を表すクラス。
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")][System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]

    public class ResultSetting
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public ResultSetting()
        {
            // Each column becomes a dictionary entry keyed by Name, holding -1, its position, its
            // default visibility and whether its group has no child names; e.g. the third column
            // with no DisplaySettingInfo and no Group gives (-1, 2, true, true). Duplicate names
            // make ToDictionary throw ArgumentException.
            ResultList = new ProjectSettingResultList(
                    ApplicationInfo.ResultListInfo.ResultColumnInfos.Indexed().ToDictionary(x => x.Item.Name, x => new ProjectSettingResultColumn(-1d, x.Index, x.Item.DisplaySettingInfo != null ? x.Item.DisplaySettingInfo.IsDisplay : true, string.IsNullOrEmpty(x.Item.Group?.ChildNames))),
                    ApplicationInfo.ResultListInfo.FrozenColumnCount
                );
            // Same mapping for the grouped list, taken from GroupResultListInfo.
            GroupResultList = new ProjectSettingResultList(
                    ApplicationInfo.GroupResultListInfo.ResultColumnInfos.Indexed().ToDictionary(x => x.Item.Name, x => new ProjectSettingResultColumn(-1d, x.Index, x.Item.DisplaySettingInfo != null ? x.Item.DisplaySettingInfo.IsDisplay : true, string.IsNullOrEmpty(x.Item.Group?.ChildNames))),
                    ApplicationInfo.GroupResultListInfo.FrozenColumnCount
                );
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public ResultSetting(ResultListInfo resultList, ResultListInfo groupResultList)
        {
            // Same mapping as the parameterless constructor, but from the given lists; both must
            // be non-null.
            ResultList = new ProjectSettingResultList(
                resultList.ResultColumnInfos.Indexed().ToDictionary(x => x.Item.Name, x => new ProjectSettingResultColumn(-1d, x.Index, x.Item.DisplaySettingInfo != null ? x.Item.DisplaySettingInfo.IsDisplay : true, string.IsNullOrEmpty(x.Item.Group?.ChildNames))),
                resultList.FrozenColumnCount
            );
            GroupResultList = new ProjectSettingResultList(
                    groupResultList.ResultColumnInfos.Indexed().ToDictionary(x => x.Item.Name, x => new ProjectSettingResultColumn(-1d, x.Index, x.Item.DisplaySettingInfo != null ? x.Item.DisplaySettingInfo.IsDisplay : true, string.IsNullOrEmpty(x.Item.Group?.ChildNames))),
                    groupResultList.FrozenColumnCount
            );
        }

        /// <summary>
        /// 集計データの一覧の設定。
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 1)]
        public ProjectSettingResultList ResultList { get; private set; }

        /// <summary>
        /// 集計No（グループ）データの一覧の設定。
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 2)]
        public ProjectSettingResultList GroupResultList { get; private set; }

        /// <summary>
        /// 更新する。
        /// </summary>
        public void UpdateValue(ResultSetting other)
        {
            // Both lists are updated from the matching lists of other, which must be non-null.
            ResultList.UpdateValue(other.ResultList);
            GroupResultList.UpdateValue(other.GroupResultList);
        }
    }
}
