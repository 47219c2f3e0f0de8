/*
 * Serializable description of the group a result column belongs to: its name, its child item names
 * held as one string, its color string, and whether it belongs to the aggregation-condition
 * feature.
 */
namespace ModelService.Component.Result
{
    /// <summary>
    /// グループ設定に関する情報を表すクラス。
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class GroupSettingInfo
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public GroupSettingInfo(string groupName, string childNames, string groupColor, bool hasGroupFunction)
        {
            // Values are stored as given; GroupName may be absent for some groupings, and
            // ResultSetting treats a null or empty ChildNames as a separate case when building
            // column settings.
            GroupName = groupName;
            ChildNames = childNames;
            GroupColor = groupColor;
            HasGroupFunction = hasGroupFunction;
        }

        /// <summary>
        /// グループ名（番地、集計No.、ユーザ名の場合など、グループ名を振らない場合もある。）。
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 1)]
        public string GroupName { get; private set; }

        /// <summary>
        /// グループに属する集計データ項目名の一覧。
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 2)]
        public string ChildNames { get; private set; }

        /// <summary>
        /// グループの色。
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 3)]
        public string GroupColor { get; private set; }

        /// <summary>
        /// 集計条件の設定のあるプロジェクトで、集計条件関係のグループならくTrue、それ以外はFalse。
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 4)]
        public bool HasGroupFunction { get; private set; }
    }
}
