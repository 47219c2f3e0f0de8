/*
 * Check states with None as -1, Off 0 and On 1.
 */
namespace Views.Project.Converter.Sw2Sel
{
    /// <summary>
    /// チェック状態
    /// </summary>
    public enum CheckState
    {
        None = -1,
        Off,
        On,
    }
}
