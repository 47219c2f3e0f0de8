/*
 * Names each quantity in a calculation specification. The list runs from time, position, speed,
 * acceleration, mass and thrust through the crank load-axis values to motor-end speed, torque,
 * output and current.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using SyneRia;


namespace ModelService.Component.Mechanism
{
    /// <summary>
    /// 計算仕様の種類
    /// 共通化したLoadモデルに必要な値。
    /// 機構モデルはこれらを計算して、モーターが必要とするトルクなどを生成する
    /// </summary>
    public enum SpecificationType
    {
        
        /// <summary>
        /// Time through Thrustload are the basic motion and load quantities; the crank and output
        /// members follow them.
        /// </summary>
        Time,
        Position,
        SpeedCommand,
        Acceleration,
        MassOfLoad,
        Thrustload,
        // [1.012H]
        /// <summary>クランク負荷軸位相角</summary>
        CrankLoadPosition,
        /// <summary>クランク負荷軸角速度</summary>
        CrankLoadSpeed,
        /// <summary>クランク負荷軸角加速度</summary>
        CrankLoadAcceleration,
        /// <summary>モーター端速度</summary>
        MotorEndSpeed,
        /// <summary>軸トルク</summary>
        Torque,
        /// <summary>モーター出力</summary>
        MotorOutput,
        /// <summary>軸出力</summary>
        Output,
        /// <summary>電流</summary>
        Current,
    }
}
