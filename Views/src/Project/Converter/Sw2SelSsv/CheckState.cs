namespace Views.Project.Converter.Sw2SelSsv
{
    /// <summary>
    /// チェック状態
    /// </summary>
    public enum CheckState
    {
        /// <summary>
        /// Off is 0 and On is 1.
        /// </summary>
        Off,
        On,
    }
}
