namespace Views.Common
{
    /// <summary>
    /// コピーペースト操作を行い制御できることを表す命令インターフェース
    /// </summary>
    public interface ICopyPasteController
    {
        /// <summary>
        /// コピー可能か取得するプロパティ
        /// </summary>
        /// <value>
        /// true:能、false:不能
        /// </value>
        bool CanCopy { get; }

        /// <summary>
        /// カット可能か取得するプロパティ
        /// </summary>
        /// <value>
        /// true:能、false:不能
        /// </value>
        bool CanCut { get; }

        /// <summary>
        /// ペースト可能か取得するプロパティ
        /// </summary>
        /// <value>
        /// true:能、false:不能
        /// </value>
        bool CanPaste { get; }

        /// <summary>
        /// コピーする
        /// </summary>
        void Copy();

        /// <summary>
        /// カットする
        /// </summary>
        void Cut();

        /// <summary>
        /// ペーストする
        /// </summary>
        void Paste();
    }
}
