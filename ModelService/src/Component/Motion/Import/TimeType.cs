/*
 * Times come either from a chosen data column or from a constant interval.
 */
namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// 時間指定方法の種類
    /// </summary>
    public enum TimeType
    {
        ColumnSelect,
        ConstantInterval
    }
}
