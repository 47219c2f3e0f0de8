/*
 * How load data is entered: none, constant, trapezoid or CSV file.
 */
namespace ModelService.Component.Motion
{
    /// <summary>
    /// 負荷データ入力の種類
    /// </summary>
    public enum LoadInputType
    {
        None,
        Constant,
        Trapezoid,
        Csv,
    }
}
