/*
 * Lists speed units; None is -1 and the rest count up from 0.
 */
namespace SyneRia.Math
{
    /// <summary>
    /// 速度単位
    /// </summary>
    public enum SpeedUnit
    {
        None = -1,
        MMPerMinute,
        MMPerSecond,
        MPerMinute,
        MPerSecond,
        DegreePerMinute,
    }
}
