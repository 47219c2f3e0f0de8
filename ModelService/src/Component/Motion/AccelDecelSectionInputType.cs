using System.ComponentModel;
using SyneRia;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// 加減速セクション入力の種類
    /// </summary>
    public enum AccelDecelSectionInputType
    {
        /// <summary>移動量指定</summary>
        Feed,
        /// <summary>最終速度指定</summary>
        FinalVelocity,
        /// <summary>加速度指定</summary>
        Acceleration
    }
}
