/*
 * View model for the unit-selection welcome page. UnitList and SelectedUnitMode pass straight
 * through to static UnitUtility members, so every instance and every other reader of UnitUtility
 * share one selection. The header and footer texts each insert one translated term into a
 * translated format string.
 */
using System.Collections.Generic;
using SyneRia.Localization;                           //!< Translater
using ModelService.Component.Unit;                  //!< Unit

namespace Views.UnitSetting.ViewModel
{
    /// <summary>
    /// 単位設定画面のViewModelです。
    /// </summary>
    public class UnitSettingViewModel : Views.Welcome.ViewModel.IWelcome
    {
        /// <summary>
        /// 単位一覧
        /// </summary>
        public static IEnumerable<UnitTypeAbs> UnitList => UnitUtility.GetUnitTypes();

        /// <summary>
        /// 選択した単位のモードを取得・設定します
        /// </summary>
        public static UnitMode SelectedUnitMode
        {
            // Nothing is stored here; a read returns whatever UnitUtility currently holds.
            get => UnitUtility.SelectedUnitMode;
            set => UnitUtility.SelectedUnitMode = value;
        }

        /// <summary>
        /// ヘッダーの説明文を取得します。
        /// </summary>
        public string HeaderDescription => string.Format(Translater.Translate("SettingDescription"), Translater.Translate("DefaultUnit"));
        /// <summary>
        /// フッターの説明文を取得します。
        /// </summary>
        public string FooterDescription => string.Format(Translater.Translate("ChangeSettingDescription"), Translater.Translate("SettingMenu"));
    }
}
