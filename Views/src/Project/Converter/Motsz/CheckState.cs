namespace Views.Project.Converter.Motsz
{
    /// <summary>
    /// チェック状態
    /// </summary>
    public enum CheckState
    {
        /// <summary>
        /// Off is 0 and On is 1; there is no None member here, unlike Sw2Sel.
        /// </summary>
        Off,
        On,
    }
}
