namespace Views.Motion.ViewModel
{
    /// <summary>
    /// セクションのセル設定を行うことを表すインターフェース
    /// </summary>
    public interface ISectionListCellSetting
    {
        /// <summary>
        /// 入力可能なセルかを取得するプロパティ
        /// </summary>
        /// <value>
        /// true:入力可能、false:入力不可
        /// </value>
        bool IsInputtableCell { get; }

        /// <summary>
        /// 貼り付け時アクション
        /// </summary>
        /// <param name="value">貼り付け値</param>
        void OnPaste(string value);

        /// <summary>
        /// 値が有効かを検証する
        /// </summary>
        /// <param name="value">貼り付け値</param>
        /// <returns>
        /// true:有効、false:無効
        /// </returns>
        bool IsValid(string value);

        /// <summary>
        /// イベントの登録を解除する
        /// </summary>
        void UnregisterEvent();
    }
}
