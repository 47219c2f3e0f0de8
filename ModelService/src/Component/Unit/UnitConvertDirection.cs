/*
 * Sets the direction of conversion on a unit change: from standard value to value, or back again.
 */
using GalaSoft.MvvmLight;
using SyneRia;

namespace ModelService.Component.Unit
{
    /// <summary>
    /// 単位系の変更が生じた場合、値をどうように変換するかのフラグ
    /// </summary>
    public enum UnitConvertDirection
    {
        StandardValueToValue,
        ValueToStandardValue
    }
}
