using System.ComponentModel;
using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// 最大速度の特記事項
    /// </summary>
    public enum MaxSpeedSpecial
    {
        /// <summary>
        /// 指定なし
        /// </summary>
        Standard,
        /// <summary>
        /// インクリメンタルエンコーダ使用時に最大速度アップ
        /// </summary>
        MaxSpeedUpIncEncoder,
    }
}
