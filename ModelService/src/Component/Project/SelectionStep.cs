namespace ModelService.Component.Project
{
    /// <summary>
    /// 選定の段階
    /// </summary>
    public enum SelectionStep
    {
        /// <summary>
        /// The members are listed in the order the selection steps are taken.
        /// </summary>
        None,
        /// <summary>
        /// 機構選定
        /// </summary>
        Mechanism,
        /// <summary>
        /// 伝達容量
        /// </summary>
        TransMission,
        /// <summary>
        /// パターン選定
        /// </summary>
        MotionPattern,
        /// <summary>
        /// モーター選定
        /// </summary>
        MotorSelection,
        /// <summary>
        /// ドライブ選定
        /// </summary>
        DriveSelection,
        /// <summary>
        /// 計算結果
        /// </summary>
        CalculationResult,
        /// <summary>
        /// 選定結果の詳細
        /// </summary>
        Selection,
        /// <summary>
        /// 設定メニュー
        /// </summary>
        SettingMenu,
    }
}
