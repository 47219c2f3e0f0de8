using System.Collections.Generic;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// One series of a motor product; a series can exist with no motors, and HasMotor tells when it
    /// has some.
    /// </summary>
    public interface IMotorSeriesInfo 
    {
        /// <summary>
        /// 電源電圧
        /// </summary>
        int PowerSupplyVoltage { get; }

        /// <summary>
        /// モーター回転数
        /// </summary>
        decimal RatedSpeed { get; }

        /// <summary>
        /// モーター種類
        /// </summary>
        MotorType MotorType { get; }

        /// <summary>
        /// モーターがシリーズに所属しているか否か
        /// </summary>
        bool HasMotor { get; }

        /// <summary>
        /// 優先度リスト
        /// </summary>
        PriorityCollection PriorityCollection { get; }

        /// <summary>
        /// シリーズ名称
        /// </summary>
        string SeriesName { get; }

        /// <summary>
        ///モーター情報リスト
        /// </summary>
        IEnumerable<IMotorInfo> MotorList { get; }
    }
}
