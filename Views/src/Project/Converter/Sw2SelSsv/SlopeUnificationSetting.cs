/*
 * Holds the record that opens each positioning block, read by PositioningSetting's parser before
 * the ten lines: an int setting state and a slope value. Unlike most values in these records, the
 * slope is a non-nullable decimal, so this record always carries a number for it.
 */
namespace Views.Project.Converter.Sw2SelSsv
{
    using SyneRia.Extensions;
    using SyneRia.Parser;
    using Sprache;

    /// <summary>
    /// 傾き統一設定を表します
    /// </summary>
    public class SlopeUnificationSetting
    {
        /// <summary>
        /// SlopeUnificationSetting::Constructorをパースするためのパーサを取得します
        /// </summary>
        public static Parser<SlopeUnificationSetting> SlopeUnificationSettingParser => CsvParser.RecordParser<SlopeUnificationSetting>();

        /// <summary>
        /// 初期化します
        /// </summary>
        /// <param name="settingState">傾き統一設定状態を取得します</param>
        /// <param name="value">スロープを取得します</param>
        [ParseTarget]
        public SlopeUnificationSetting(int settingState, decimal value)
        {
            this.SettingState = settingState;
            this.Value = value;
        }

        /// <summary>
        /// 傾き統一設定状態を取得します
        /// </summary>
        public int SettingState { get; }

        /// <summary>
        /// スロープを取得します
        /// </summary>
        public decimal Value { get; }
    }
}
