using System.ComponentModel;
using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.Mechanism
{
    /// <summary>
    /// 負荷機構の種類
    /// Listboxで表示しているものに相当
    /// 機構画面のラジオボタンの選択がこの値を<see cref="MechanismCategory"/>が示している
    /// <see cref="MechanismItem"/>は機構画面の1行分に相当する
    /// </summary>
    public enum LoadMechanismType
    {
        /// <summary>
        /// 対応しない
        /// </summary>
        None,
        /// <summary>
        /// 直動
        /// </summary>
        Linear,
        /// <summary>
        /// 回転
        /// </summary>
        Rotary,
        /// <summary>
        /// クランク
        /// </summary>
        Crank,
        /// <summary>
        /// Matches MechanismType.LinearServo.
        /// </summary>
        LinearServo,
    }
}
