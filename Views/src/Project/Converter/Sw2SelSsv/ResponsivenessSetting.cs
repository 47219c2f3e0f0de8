/*
 * Holds one responsiveness record of an int selection index and a nullable settling time. Only
 * SettlingTime can be absent, so its readers must handle null, while the int index always carries
 * a value. The parser property calls CsvParser.RecordParser again on every get.
 */
namespace Views.Project.Converter.Sw2SelSsv
{
    using SyneRia.Extensions;
    using SyneRia.Parser;
    using Sprache;

    /// <summary>
    /// 応答性設定を表します
    /// </summary>
    public class ResponsivenessSetting
    {
        /// <summary>
        /// ResponsivenessSetting::Constructorをパースするためのパーサを取得します
        /// </summary>
        public static Parser<ResponsivenessSetting> ResponsivenessSettingParser { get { return CsvParser.RecordParser<ResponsivenessSetting>(); } }

        /// <summary>
        /// 初期化します
        /// </summary>
        /// <param name="selectIndex">横ゲインを選択します、整定時間と排他的にいずれかが選択されます</param>
        /// <param name="settlingTime">整定時間を取得もしくは設定します、横ゲインと排他的にいずれかが選択されます</param>
        [ParseTarget]
        public ResponsivenessSetting(int selectIndex, decimal? settlingTime)
        {
            this.SelectIndex = selectIndex;
            this.SettlingTime = settlingTime;
        }

        /// <summary>
        /// 横ゲインを選択します、整定時間と排他的にいずれかが選択されます
        /// </summary>
        public int SelectIndex { get; }

        /// <summary>
        /// 整定時間を取得もしくは設定します、横ゲインと排他的にいずれかが選択されます
        /// </summary>
        public decimal? SettlingTime { get; }
    }
}
