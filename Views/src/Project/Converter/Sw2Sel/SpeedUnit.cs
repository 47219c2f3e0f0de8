/*
 * Speed units: None is -1, then MMPerMinute through Hz take 0 to 6.
 */
namespace Views.Project.Converter.Sw2Sel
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
        RPerMinute,
        DegreePerMinute,
        Hz,
    }
}
