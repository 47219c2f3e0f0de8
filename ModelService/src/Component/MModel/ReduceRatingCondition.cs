/*
 * Chooses whether a rating reduction applies: none, or one based on oil seal and temperature.
 */
using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// オイルシール・モーター設置環境温度・定格倍率・ギアヘッド減損条件
    /// </summary>
    public enum ReduceRatingCondition
    {
        None,
        OilSealAndTemperature,
    }
}
