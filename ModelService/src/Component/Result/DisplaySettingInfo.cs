/*
 * Carries one serialized flag for whether a column shows by default; ResultSetting uses IsDisplay
 * as a column's starting visibility.
 */
namespace ModelService.Component.Result
{
    /// <summary>
    /// 表示設定のデフォルト値を設定する画面の設定を表すクラス。
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class DisplaySettingInfo
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public DisplaySettingInfo(bool isDisplay)
        {
            // The setter is private, so only this constructor or deserialization assign it.
            IsDisplay = isDisplay;
        }

        /// <summary>
        /// 表示するならTrue。
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 1)]
        public bool IsDisplay { get; private set; }
    }
}
