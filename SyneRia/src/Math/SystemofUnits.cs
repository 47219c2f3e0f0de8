namespace SyneRia.Math
{
    /// <summary>
    /// 単位系
    /// </summary>
    public enum SystemofUnits
    {
        SI,
        Inch,
    }
}
