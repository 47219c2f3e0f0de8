using Calculation;
using Calculation.History;
using SyneRia.Core;
using ModelService.Component;
using ModelService.Component.Motion;
using System;
using C = ModelService.Component;

namespace ModelService.Calculation
{
    /// <summary>
    /// Drive data read by calculations. VA adapts values of type V and must have a parameterless
    /// constructor. Members wrapped in Option may be absent.
    /// </summary>
    public interface IDriveData<V, VA> where VA : IValueAdapter<V>, new()
    {
        /// <summary>
        /// モータが直線か
        /// </summary>
        Boolean IsLinear { get; }
        /// <summary>
        /// モータ定格速度
        /// </summary>
        CalcValue<V, VA> MotorRatedSpeed { get; }
        /// <summary>
        /// モータ瞬時最高速度
        /// </summary>
        CalcValue<V, VA> MotorMaxSpeed { get; }
        /// <summary>
        /// モータ定格負荷直線速度
        /// </summary>
        Option<CalcValue<V, VA>> MotorMinSpeed { get; }
        /// <summary>
        /// 慣性モーメント
        /// </summary>
        CalcValue<V, VA> MotorInertia { get; }
        /// <summary>
        /// モータ定格負荷直線力
        /// </summary>
        CalcValue<V, VA> MotorRatedTorque { get; }
        /// <summary>
        /// モータ瞬時最大発生推力
        /// </summary>
        CalcValue<V, VA> MotorMaxTorque { get; }
        /// <summary>
        /// モータ定格出力
        /// </summary>
        CalcValue<V, VA> MotorRatedOutput { get; }
        /// <summary>
        /// モータ逆効率
        /// </summary>
        CalcValue<V, VA> MotorReverseEfficiency { get; }
        /// <summary>
        /// 慣性モーメント
        /// </summary>
        CalcValue<V, VA> BrakeInertia { get; }
        /// <summary>
        /// 減速機効率
        /// </summary>
        CalcValue<V, VA> ReducerEfficiency { get; }
        /// <summary>
        /// 減速機慣性モーメント
        /// </summary>
        Option<CalcValue<V, VA>> ReducerInertia { get; }
        /// <summary>
        /// 減速機
        /// </summary>
        CalcValue<V, VA> ReducerRatio { get; }
        /// <summary>
        /// 減速機損失直線力
        /// </summary>
        CalcValue<V, VA> ReducerLossTorque { get; }
        /// <summary>
        /// アンプコンデンサ充電定数
        /// </summary>
        CalcValue<V, VA> AmpCapacitorCharging { get; }

        /// <summary>
        /// サーボ機計算かどうか
        /// </summary>
        Boolean IsServoCalc { get; }
        /// <summary>
        /// インバータ計算かどうか
        /// </summary>
        Boolean IsInverterCalc { get; }
        /// <summary>
        /// センサレス対応のサーボ機計算かどうか
        /// </summary>
        Boolean IsSensorlessServoCalc { get; }
    }
}
