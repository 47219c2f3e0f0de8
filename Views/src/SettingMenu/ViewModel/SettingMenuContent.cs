namespace Views.SettingMenu.ViewModel
{
    /// <summary>
    /// 設定メニューコンテンツの種類
    /// </summary>
    public enum SettingMenuContent
    {
        /// <summary>
        /// 制御機器の選択
        /// </summary>
        SettingMenu,

        /// <summary>
        /// 単位系の選択
        /// </summary>
        UnitSetting,
    }
}
