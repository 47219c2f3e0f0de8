/*
 * Holds the two CheckState switches for load mass and load stress. PositioningSettingPerLine and
 * SpeedSettingPerLine both parse this record last in each line, after their other sections. The
 * parser property is expression-bodied, so each read calls CsvParser.RecordParser again.
 */
namespace Views.Project.Converter.Sw2SelSsv
{
    using SyneRia.Extensions;
    using SyneRia.Parser;
    using Sprache;

    /// <summary>
    /// 負荷率のオンオフを表します
    /// </summary>
    public class OperationOption
    {
        /// <summary>
        /// OperationOption::Constructorsをパースするためのパーサを取得します
        /// </summary>
        public static Parser<OperationOption> OperationOptionParser => CsvParser.RecordParser<OperationOption>();

        /// <summary>
        /// 初期化します
        /// </summary>
        /// <param name="loadMass">負荷イナーシャのオンオフを取得もしくは設定します</param>
        /// <param name="loadStress">負荷トルク率のオンオフを取得もしくは設定します</param>
        [ParseTarget]
        public OperationOption(CheckState loadMass, CheckState loadStress)
        {
            this.LoadMass = loadMass;
            this.LoadStress = loadStress;
        }

        /// <summary>
        /// 負荷イナーシャのオンオフを取得もしくは設定します
        /// </summary>
        public CheckState LoadMass { get; }

        /// <summary>
        /// 負荷トルク率のオンオフを取得もしくは設定します
        /// </summary>
        public CheckState LoadStress { get; }
    }
}
