using System.Runtime.Serialization; //!< データコントラクト属性・データメンバー属性
using SyneRia.Localization;           //!< 多言語対応
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.Project;
using static ModelService.Component.Project.ProjectSettingUtilty;

namespace Views.Welcome.ViewModel
{
    /// <summary>
    /// 選択条件の設定画面のViewModelです。
    /// </summary>
    [DataContract(Namespace = "")]
    public class SelectConditionViewModel : IWelcome
    {
        /// <summary>
        /// 使用ドライブのタイプを取得します。
        /// </summary>
        public static TargetDriveType TargetDriveType =>
            InitProjectSetting.GetTargetDriveType("");
        
        /// <summary>
        /// 電源電圧の取得
        /// </summary>
        public static ConditionGroup PowerSupplyVoltage =>
            InitProjectSetting.PowerSupplyVoltage;
        
        /// <summary>
        /// ヘッダーの説明文を取得します。
        /// </summary>
        public string HeaderDescription =>
             string.Format(Translater.Translate("SettingDescription"), Translater.Translate("SelectionCondition"));

        /// <summary>
        /// フッターの説明文を取得します。
        /// </summary>
        public string FooterDescription =>
            string.Format(Translater.Translate("ChangeSettingDescription"), Translater.Translate("MotorDriveSelection"));
    }
}
