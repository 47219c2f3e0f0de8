using System.ComponentModel;
using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.Mechanism
{
    /// <summary>
    /// 水平から上方向への角度指定が有効か無効かの種類
    /// </summary>
    public enum InclinationType
    {
        /// <summary>
        /// 対応しない
        /// </summary>
        None,
        /// <summary>
        /// 角度に依存して変る場合がある
        /// </summary>
        DependingInclinationAngle,
        /// <summary>
        /// 常に傾斜が発生する
        /// </summary>
        AlwaysInclining,
    }
}
