using System.ComponentModel;
using SyneRia;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// 台形区間入力の種類
    /// </summary>
    public enum TrapezoidSectionInputType
    {
        /// <summary>移動量・移動時間指定</summary>
        FeedTime,
        /// <summary>速度・移動時間指定</summary>
        SpeedTime,
        /// <summary>移動量・速度指定</summary>
        FeedSpeed
    }
}
