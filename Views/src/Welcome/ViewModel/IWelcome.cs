namespace Views.Welcome.ViewModel
{
    /// <summary>
    /// ヘッダーとフッターの説明を取得するプロパティを表すインターフェース
    /// </summary>
    public interface IWelcome
    {
        /// <summary>
        /// ヘッダーの説明を取得するプロパティ
        /// </summary>
        /// <value>ヘッダーの説明</value>
        string HeaderDescription { get; }

        /// <summary>
        /// フッターの説明を取得するプロパティ
        /// </summary>
        /// <value>フッター説明</value>
        string FooterDescription { get; }
    }
}
