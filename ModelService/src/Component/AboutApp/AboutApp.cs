namespace ModelService.Component.AboutApp
{
    /// <summary>
    /// バージョン情報（設定メニューの「このアプリについて」）です。
    /// </summary>
    public class AboutApp
    {
        /// <summary>
        /// 製品名
        /// </summary>
        public string ProductName => ApplicationInfo.ProductName;

        /// <summary>
        /// リリースバージョン
        /// </summary>
        public string ReleaseVersion => Versions.ReleaseVersion;
    }
}
