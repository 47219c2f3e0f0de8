using System.ComponentModel;
using SyneRia;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// モーションパターン入力画面における速度の単位系の種類
    /// </summary>
    public enum SpeedUnit
    {
        /// <summary>負荷機構出力軸</summary>
        LoadEnd,
        /// <summary>モーター出力軸</summary>
        MotorEnd,
        /// <summary>運転周波数</summary>
        OperatingFrequency,
    }
}
