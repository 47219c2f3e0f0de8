/*
 * Cooling methods: NotLinear is -1, SelfCooling 0 and LiquidCooling 1.
 */
namespace Views.Project.Converter.Motsz
{
    /// <summary>
    /// リニアサーボの冷却方式
    /// </summary>
    public enum LinearServoCoolingMethod
    {
        NotLinear = -1,
        SelfCooling,
        LiquidCooling,
    }
}
