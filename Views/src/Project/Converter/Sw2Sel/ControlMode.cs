/*
 * Control modes: None is -1 and Speed is 1, so 0 names no member.
 */
namespace Views.Project.Converter.Sw2Sel
{
    /// <summary>
    /// 制御モード
    /// </summary>
    public enum ControlMode
    {
        None = -1,
        Speed = 1,
    }
}
