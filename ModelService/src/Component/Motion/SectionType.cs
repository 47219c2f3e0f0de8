/*
 * Section kinds with explicit hex values. Waveform models use the 0x1000 range, and the CSV and
 * LoGVIEW file imports use 0x2000 and 0x4000.
 */
using SyneRia;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// セクションの種類
    /// </summary>
    public enum SectionType
    {
        /// <summary>動作開始条件設定</summary>
        [Compatibilty("1.000A")] StartCondition = 0x1000,
        /// <summary>定速区間</summary>
        [Compatibilty("1.000A")] ConstantSpeed = 0x1001,
        /// <summary>加減速区間</summary>
        [Compatibilty("1.000A")] AccelDecel = 0x1002,
        /// <summary>台形モデル</summary>
        [Compatibilty("1.000A")] Trapezoid = 0x1003,
        /// <summary>三角モデル</summary>
        [Compatibilty("1.000A")] Triangle = 0x1004,
        /// <summary>巻取り・巻出し</summary>
        [Compatibilty("1.050C")] WinderUnwinder = 0x1005,

        /// <summary>csvファイル読込</summary>
        [Compatibilty("1.000A")] CsvFile = 0x2000,
        /// <summary>LoGVIEWファイル読込</summary>
        [Compatibilty("1.000A")] LogViewerFile = 0x4000,

        /// <summary>
        /// None is 0x0, which lies outside both ranges. Its place at the end of the list does not
        /// change its value.
        /// </summary>
        [Compatibilty("1.000A")] None = 0x0,
    }
}
