namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// 読込ファイルのタイプ
    /// </summary>
    public enum ImportedFileType
    {
        /// <summary>
        /// Imported data read from a CSV file.
        /// </summary>
        Csv,
        ///<summary>LoGVIEWファイル</summary>
        Lv,
    }
}
