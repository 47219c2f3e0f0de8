namespace Views.Motion.ViewModel
{
    /// <summary>
    /// switchで切替え可能なViewModelであることを表すインターフェース
    /// </summary>
    public interface ISwitchViewModel
    {
        /// <summary>
        /// ヘッダーを取得するプロパティ
        /// </summary>
        /// <value>ヘッダー</value>
        string Header { get; }

        /// <summary>
        /// 移動可能か取得するプロパティ
        /// </summary>
        /// <value>
        /// true:可能、false:不能
        /// </value>
        bool CanMove { get; }
    }
}
