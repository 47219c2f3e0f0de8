namespace BrareTra.Input
{
    using BrareTraService.Localization;

    /// <summary>
    /// 入力値が範囲外の場合に表示するエラーメッセージを表すクラスです。
    /// </summary>
    public class ElementRangeErrorMessage: IErrorMessage
    {
        /// <summary>
        /// 翻訳キーを取得します。
        /// </summary>
        public string MessageKey { get; }

        /// <summary>
        /// <see cref="ElementRangeErrorMessage"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="messageKey">翻訳キー。</param>
        public ElementRangeErrorMessage(string messageKey)
        {
            // The key is stored as given. No range arguments are added, so any bounds must already
            // be inside it.
            this.MessageKey = messageKey;
        }
    }
}
