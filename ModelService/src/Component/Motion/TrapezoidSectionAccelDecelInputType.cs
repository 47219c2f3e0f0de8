using System.ComponentModel;
using SyneRia;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// 台形区間加減速入力の種類
    /// </summary>
    public enum TrapezoidSectionAccelDecelInputType
    {
        /// <summary>加速度指定</summary>
        Acceleration,
        /// <summary>立ち上がり時間指定</summary>
        Time
    }
}
