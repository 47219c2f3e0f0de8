using System.ComponentModel;
using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// モーションパターンの入力データの種類
    /// </summary>
    public enum SectionClassify
    {
        /// <summary>
        /// Each value is a single bit of its own, and the Waveform, Import and Melsoft values equal
        /// the high parts of the SectionType values.
        /// </summary>
        None = 0x0,

        /// <summary>
        /// 波形モデル入力
        /// </summary>
        Waveform = 0x1000,

        /// <summary>
        /// ファイル入力
        /// </summary>
        Import = 0x2000,

        /// <summary>
        /// メルソフト型H8データ
        /// </summary>
        Melsoft = 0x4000,
    }
}
