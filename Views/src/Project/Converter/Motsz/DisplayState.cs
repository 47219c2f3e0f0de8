namespace Views.Project.Converter.Motsz
{
    /// <summary>
    /// 表示状態
    /// </summary>
    public enum DisplayState
    {
        /// <summary>
        /// Hide is 0 and Visible is 1.
        /// </summary>
        Hide,
        Visible,
    }
}
