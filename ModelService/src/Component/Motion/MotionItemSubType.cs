/*
 * Detail kinds within the margin items: an additional item, a mass load or a thrust load.
 */
using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// 余裕度系における詳細情報の種類
    /// </summary>
    public enum MotionItemSubType
    {
        /// <summary>
        /// None is the zero value and names no detail.
        /// </summary>
        None,
        /// <summary>付加項目</summary>
        Additional,
        /// <summary>荷重</summary>
        Mass,
        /// <summary>推力負荷</summary>
        Thrust
    }
}
