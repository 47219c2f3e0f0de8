/*
 * Control modes: None is -1, Positioning 0 and Speed 1.
 */
namespace Views.Project.Converter.Motsz
{
    /// <summary>
    /// 制御モード
    /// </summary>
    public enum ControlMode
    {
        None = -1,
        Positioning,
        Speed,
    }
}
