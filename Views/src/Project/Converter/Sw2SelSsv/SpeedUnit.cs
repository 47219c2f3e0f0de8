/*
 * Speed units: None is -1, and MMPerMinute through DegreePerMinute take 0 to 4.
 */
namespace Views.Project.Converter.Sw2SelSsv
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
