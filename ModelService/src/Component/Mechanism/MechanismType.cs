using System.Xml.Serialization;
using SyneRia;


namespace ModelService.Component.Mechanism
{
    /// <summary>
    /// 負荷機構の種類
    /// </summary>
    public enum MechanismType
    {

        ///<summary>ボールネジ</summary>
        ///<remarks>直動</remarks>
        [Compatibilty("1.000A")] BallScrew = 0,

        ///<summary>ラック・アンド・ピニオン</summary>
        ///<remarks>直動, JGのみ</remarks>
        [Compatibilty("1.000A")] RackAndPinion = 1,

        ///<summary>ロールフィード</summary>
        ///<remarks>直動, JGのみ</remarks>
        [Compatibilty("1.000A")] RollFeed = 2,

        ///<summary>円テーブル</summary>
        ///<remarks>回転, 実機</remarks>
        [Compatibilty("1.000A")] RotaryTable = 3,

        ///<summary>台車</summary>
        ///<remarks>直動</remarks>
        [Compatibilty("1.000A")] Cart = 4,
        /// <summary>
        /// These two members have no description; their values 5 and 6 are saved, so they must not
        /// be renumbered.
        /// </summary>
        [Compatibilty("1.000A")] ElevatorHoist = 5,
        /// <summary>
        /// The explicit numbers are what gets stored, so a new mechanism needs the next free
        /// number, never one already used.
        /// </summary>
        [Compatibilty("1.000A")] Conveyor = 6,

        ///<summary>ファン</summary>
        ///<remarks>回転</remarks>
        [Compatibilty("1.000A")] Fan = 7,

        ///<summary>ポンプ</summary>
        ///<remarks>回転</remarks>
        [Compatibilty("1.000A")] Pump = 8,

        ///<summary>クランク機構</summary>
        ///<remarks>クランク</remarks>
        [Compatibilty("1.010L")] Crank = 9,

        ///<summary>巻取り・巻出し機構</summary>
        ///<remarks>直動</remarks>
        [Compatibilty("1.050C")] WinderUnwinder = 10,

        ///<summary>汎用（回転）</summary>
        ///<remarks>回転</remarks>
        [Compatibilty("1.000A")]GenericRotary = 11,

        ///<summary>汎用（直線）</summary>
        ///<remarks>直動</remarks>
        [Compatibilty("1.000A")]GenericLinear = 12,
        /// <summary>
        /// The highest value of the mechanisms the program calculates is 13.
        /// </summary>
        [Compatibilty("1.000A")] LinearServo = 13,

        ///<summary>負荷機構なし（不明）</summary>
        [Compatibilty("1.000A")] Unknown = -1,

        ///<summary>乾燥機（計算対象外の回転機構）</summary>
        [Compatibilty("1.000A")] DryMfg = 14,

        ///<summary>回転（計算対象外の回転機構）</summary>
        [Compatibilty("1.000A")] Rotation = 15,

        ///<summary>振動（計算対象外の機構）</summary>
        [Compatibilty("1.000A")] Vibration = 16,

        ///<summary>接触リンク（計算過程を表示しない機構）</summary>
        [Compatibilty("1.000A")] contact_link = 17,

        ///<summary>歯車（計算過程を表示しない機構）</summary>
        [Compatibilty("1.000A")] gear = 18,
    }
}
