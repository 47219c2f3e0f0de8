/*
 * Parses the amplifier selection result string of a MotszProject into a supply voltage, amplifier
 * type, series, type letters and regenerative option. The constructor runs GetAmpResultInfo on
 * local variables passed by ref and then fixes the results in getter-only properties. Names
 * containing a parenthesized "DC…V" part take a short path; every other name goes through
 * regenerative-option cleanup, type-letter matching and priority sorting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Views.Transmission.ViewModel;
using SyneRia;
using SyneRia.Extensions;
using ModelService.Component.MModel;
using ModelService;

namespace Views.Project.Converter.Motsz
{
    /// <summary>
    /// アンプ選定情報
    /// </summary>
    public class AmpResult
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="content">プロジェクトのデータを持つオブジェクト</param>
        public AmpResult(MotszProject content)
        {
            // Every path assigns voltage, ampType and regenerativeOption, but the series stays
            // empty when neither branch sets it, for example when no series prefix is recognized.
            string tmpPowerSupplyVoltage = string.Empty;
            string tmpAmplifierType = null;
            string tmpAmplifierSeries = string.Empty;
            string tmpRegenerativeOption = string.Empty;
            var tmpAmpType = new List<string>();
            GetAmpResultInfo(content.SelectionResultData.AmplifierResult, content.RegenerativePowerResultData.Value, ref tmpPowerSupplyVoltage, ref tmpAmplifierType, tmpAmpType, ref tmpRegenerativeOption, ref tmpAmplifierSeries);
            this.PowerSupplyVoltage = tmpPowerSupplyVoltage;
            this.AmplifierType = tmpAmplifierType;
            this.AmpliferTypes = tmpAmpType;
            this.AmplifierSeries = tmpAmplifierSeries;
            this.RegenerativeOption = tmpRegenerativeOption;
        }

        /// <summary>
        /// アンプの種類を格納するプロパティ
        /// </summary>
        public string AmplifierType { get; }

        /// <summary>
        /// トルク種類を格納するプロパティのリスト
        /// </summary>
        public List<string> AmpliferTypes { get; }

        /// <summary>
        /// アンプシリーズを格納するプロパティ
        /// </summary>
        public string AmplifierSeries { get; }

        /// <summary>
        /// 回生オプションを格納するプロパティ
        /// </summary>
        public string RegenerativeOption { get; }

        /// <summary>
        /// Holds voltage digits as a string: "100", "200" or "400" from the name's last character,
        /// or the digits found in a DC marker.
        /// </summary>
        public string PowerSupplyVoltage { get; }

        /// <summary>
        /// アンプ選定結果からアンプ名、回生オプションを抜き出す
        /// </summary>
        /// <param name="ampResult">アンプ選定結果</param>
        /// <param name="regenerativePower">回生電力データ</param>
        /// <param name="voltage">電源電圧格納用</param>
        /// <param name="ampType">アンプの種類</param>
        /// <param name="types">トルクの種類を格納するリスト</param>
        /// <param name="regenerativeOption">回生オプション格納用</param>
        /// <param name="ampSeries">アンプシリーズ格納用</param>
        private static void GetAmpResultInfo(string ampResult, string regenerativePower, ref string voltage, ref string ampType, List<string> types, ref string regenerativeOption, ref string ampSeries)
        {
            // 必要情報を抜き出す
            var resultName = ampResult.Split(' ')[0];
            // Looks for a parenthesized part ending in DC, digits and V, taken from the first
            // space-separated token only.
            var resultInfomations = Regex.Match(resultName, @"\(.+?DC\d+V\)");

            // 結果にDC文字列が含まれたら、アンプ一体型のアンプ
            if (resultInfomations.Success)
            {
                regenerativeOption = "Builtin";
                // Example: "ABC-10A(P-DC48V)" gives the type "ABC-10A", the voltage "48", the
                // series "ABC-A" from the text before the last hyphen plus the last A or B, and
                // the types ["A"].
                ampType = resultName.Substring(0, resultInfomations.Index);
                voltage = Regex.Match(resultInfomations.Value, @"\d+").Value;
                var indexOfSeparator = ampType.LastIndexOf('-');
                var indexOfSeparatorA_B = ampType.LastIndexOfAny(new[] { 'A', 'B' });
                ampSeries = ampType.Substring(0, indexOfSeparator) + "-" + ampType[indexOfSeparatorA_B];
                types.Add(ampType[indexOfSeparatorA_B].ToString());
            }
            else
            {
                // アンプ名から回生オプション
                regenerativeOption = ampResult.Split(new[] { ' ' }, 2).ElementAtOrDefault(1);
                // With no option text, or a regenerative power that parses to zero, the option
                // becomes "OptionNo".
                if (regenerativeOption == null || regenerativePower.ParseToInvariantDecimal(System.Globalization.NumberStyles.Number) == decimal.Zero)
                {
                    regenerativeOption = "OptionNo";
                }
                else if (regenerativeOption == "回生ｵﾌﾟｼｮﾝ不要" || regenerativeOption == "Regeneration needless")
                {
                    regenerativeOption = "Builtin";
                }

                // Removes "set", turns square brackets into parentheses and appends Ω after any
                // "-d.d" value, so "OPT-2.0set" becomes "OPT-2.0Ω".
                regenerativeOption = regenerativeOption.Replace("set", string.Empty);
                regenerativeOption = regenerativeOption.Replace("[", "(");
                regenerativeOption = regenerativeOption.Replace("]", ")");
                regenerativeOption = Regex.Replace(regenerativeOption, @"-\d\.\d", "$0Ω");
                // Takes the third hyphen-separated part of the name, so the name must contain at
                // least two hyphens.
                var nameAndTorqueType = resultName.Split('-')[2];

                // Matches type letters that are followed by an optional 1 or 4 and then a slash or
                // the end; for example, "10A/20B4" yields "A" and "B".
                var matchesType = Regex.Matches(nameAndTorqueType, @"(A|AS|B|BF|C|GF|TM)(?=[14]?(/|$))"); // A|AS|B|BF|C|GF|TM　1桁目or2桁目の1or4 or 2桁目かどうか
                foreach (Match match in matchesType)
                {
                    types.Add(match.Value);
                }

                var positionOfSlash = resultName.IndexOf('/');
                // When there is a slash, the type is the text before it; the index is valid
                // because resultName is a prefix of ampResult.
                ampType = positionOfSlash > 0 ? ampResult.Substring(0, positionOfSlash) : resultName;
                voltage = PowerSupplyVoltageDecision(resultName);

                string prefix = string.Empty;
                // "J4-DU" is tested before "J4" because any name containing "J4-DU" also contains
                // "J4".
                if (resultName.Contains(@"J4-DU"))
                {
                    prefix = @"MR-J4-DU";
                }
                else if (resultName.Contains(@"J4"))
                {
                    prefix = @"MR-J4-";
                }
                else if (resultName.Contains(@"JE"))
                {
                    prefix = @"MR-JE-";
                }
                else
                {
                    // 処理なし
                }
                if (!string.IsNullOrEmpty(prefix))
                {
                    // Sorts the types by ascending priority, so the highest-priority letter comes
                    // first; the series and the type's suffix letter both use that first entry.
                    types.Sort((a, b) => GetPriority(prefix + a) - GetPriority(prefix + b));
                    ampSeries = prefix + types[0];
                    ampType = Regex.Replace(ampType, @"(A|AS|B|BF|C|GF|TM)(?=[14]?$)", types[0]);
                }
            }
        }

        /// <summary>
        /// シリーズ別優先度を取得する
        /// </summary>
        /// <param name="series">シリーズ</param>
        /// <remarks>小さいほど優先的に選定結果として出力される</remarks>
        /// <returns>優先度</returns>
        private static int GetPriority(string series)
        {
            // Expects exactly one entry in AmpCollection with this series, because Single throws
            // on none or on duplicates, and uses the priority number of its first drive series.
            return ApplicationInfo.AmpCollection.Single(ap => ap.Series == series).DriveSeries.First().PriorityCollection.PriorityNumber;
        }

        /// <summary>
        /// 電源電圧を決定する関数
        /// </summary>
        /// <param name="amplifierName">アンプ名</param>
        /// <returns>電源電圧</returns>
        private static string PowerSupplyVoltageDecision(string amplifierName)
        {
            // Decides by the last character only: "1" gives 100, "4" gives 400, and anything else
            // gives 200.
            switch (amplifierName.Substring(amplifierName.Length - 1))
            {
                case "1":
                    return "100";

                case "4": 
                    return "400";

                default:
                    return "200";
            }
        }
    }
}
