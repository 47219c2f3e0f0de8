/*
 * Builds a project object from a delimited data section by chaining Sprache parsers in a fixed
 * record order. It keeps nine parsed sections and discards the records between them. The static
 * Parser runs each section parser in turn, and a failure in any step fails the whole parse. On
 * success the results pass through the constructor into read-only properties. CheckValues then
 * inspects the parsed selection result to decide whether the project can be loaded, and a separate
 * static helper judges an amplifier by its regenerative option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModelService;
using Sprache;

namespace Views.Project.Converter.Motsz
{
    // データ部のパーサ
    public class MotszProject
    {
        /// <summary>
        /// Only stores the sections. The arguments arrive in a different order from the one the
        /// parser reads them in, so match each argument to its property by name.
        /// </summary>
        public MotszProject(BasicSetting basicSettingData, MotorOptionSetting motorOptionSettingData, IEnumerable<ElementSetting> elementSettingData
            , CalculationModeSetting calculationModeSettingData, PositioningSetting positioningSettingData, SpeedSetting speedSettingData
            , SelectionResult selectionResultData, RegenerativePowerResult regenerativePowerResultData, TrqUpSetting trqUpSettingData)
        {
            this.BasicSettingData = basicSettingData;
            this.MotorOptionSettingData = motorOptionSettingData;
            this.ElementSettingData = elementSettingData;
            this.CalculationModeSettingData = calculationModeSettingData;
            this.PositioningSettingData = positioningSettingData;
            this.SpeedSettingData = speedSettingData;
            this.SelectionResultData = selectionResultData;
            this.RegenerativePowerResultData = regenerativePowerResultData;
            this.TrqUpSettingData = trqUpSettingData;
        }

        #region Parser
        /// <summary>
        /// Each access builds a new composed parser. Each from clause starts where the previous
        /// parser stopped, so adding or removing a step shifts every later section.
        /// </summary>
        public static Parser<MotszProject> Parser
        {
            get
            {
                // Record counts are fixed. Exactly 22 element records are read, and the skip steps
                // consume 1 + 48, then 3, then 1, then 8, then three single records. Their results
                // are bound to underscore names and never used. The responsiveness section is
                // parsed, but its result is not kept.
                return
                    from bs in BasicSetting.BasicSettingParser
                    from mo in MotorOptionSetting.MotorOptionSettingParser
                    from ed in Parse.Repeat(ElementSetting.ElementDataParser, 22)
                    from _1 in ResponsivenessSetting.ResponsivenessSettingParser
                    from _2 in SyneRia.Parser.CsvParser.Record
                    from _3 in Parse.Repeat(SyneRia.Parser.CsvParser.Record, 48)
                    from sr in SelectionResult.SelectionResultParser
                    from _5 in Parse.Repeat(SyneRia.Parser.CsvParser.Record, 3)
                    from rp in RegenerativePowerResult.RegenerativePowerPartParser
                    from _6 in SyneRia.Parser.CsvParser.Record
                    from cm in CalculationModeSetting.CalculationModeSettingParser
                    from po in PositioningSetting.PositioningSettingParser
                    from so in SpeedSetting.SpeedOperationSettingParser
                    from _7 in Parse.Repeat(SyneRia.Parser.CsvParser.Record, 8)
                    from _8 in SyneRia.Parser.CsvParser.Record
                    from _9 in SyneRia.Parser.CsvParser.Record
                    from _A in SyneRia.Parser.CsvParser.Record
                    from tu in TrqUpSetting.TrqUpSettingParser
                    select new MotszProject(bs, mo, ed, cm, po
                                            , so, sr, rp, tu);
            }
        }
        #endregion
        #region 一部入力値のパーサとデータ

        /// <summary>Basic Setting</summary>
        public BasicSetting BasicSettingData { get; }

        /// <summary>Motor Option Setting</summary>
        public MotorOptionSetting MotorOptionSettingData { get; }

        /// <summary>Element Setting</summary>
        public IEnumerable<ElementSetting> ElementSettingData { get; }

        /// <summary>Selection Result</summary>
        public SelectionResult SelectionResultData { get; }

        /// <summary>Regenerative Power Result</summary>
        public RegenerativePowerResult RegenerativePowerResultData { get; }

        /// <summary>Calculation Mode Setting</summary>
        public CalculationModeSetting CalculationModeSettingData { get; }

        /// <summary>Positioning Setting</summary>
        public PositioningSetting PositioningSettingData { get; }
        #endregion
        #region Speed Setting
        /// <summary>Speed Setting</summary>
        public SpeedSetting SpeedSettingData { get; }
        #endregion
        #region TrqUp Setting

        /// <summary>TrqUp Setting</summary>
        public TrqUpSetting TrqUpSettingData { get; }
        #endregion

        /// <summary>移行プロジェクトファイル入力条件チェック</summary>
        /// <returns>警告番号の取得。</returns>
        public AlertNo? CheckValues()
        {
            // The checks run from most basic to most specific, so the first failing one decides
            // the alert. An empty motor result gives ProjectLoadNotSelected even when the
            // amplifier is unsupported, and null means all three checks passed.
            if (IsSelectionCompleted())
            {

                if (IsSupportedAmplifierSeries())
                {

                    if (IsSupportedMotorSeries())
                    {
                        return null;
                    }
                    return AlertNo.ProjectLoadUnknownMotor;

                }
                return AlertNo.ProjectLoadUnknownDrive;

            }
            return AlertNo.ProjectLoadNotSelected;
        }

        /// <summary>MR-J4(MR-J4Wを除く)/MR-JEシリーズの選定対象か？</summary>
        bool IsSupportedAmplifierSeries()
        {
            // Matching is by case-sensitive substring. "MR-J4W2-22B" contains "MR-J4W" and is
            // rejected, while any name containing "MR-JE" is accepted.
            var series = SelectionResultData.AmplifierResult;

            if ((series.Contains("MR-J4") && !series.Contains("MR-J4W")) || series.Contains("MR-JE"))
            {
                return true;
            }

            return false;
        }
        /// <summary>HF-シリーズ以外のモータの選定対象か？</summary>
        bool IsSupportedMotorSeries()
        {
            // Any motor name containing "HF-" anywhere, such as "HF-KP13", is rejected.
            // CheckValues calls this only after IsSelectionCompleted has confirmed the name is
            // neither null nor empty.
            var series = SelectionResultData.MotorResult;
            if (!series.Contains("HF-"))
            {
                return true;
            }
            return false;
        }
        /// <summary>モータの選定が完了しているかどうか？</summary>
        bool IsSelectionCompleted()
        {
            var series = SelectionResultData.MotorResult;
            // Both null and "" count as no motor selected.
            if (string.IsNullOrEmpty(series))
            {
                return false;
            }
            return true;
        }

        public static bool IsSupportedAmplifierMotorSeries(MotorResult motorResult, AmpResult ampResult)
        {
            //アンプとモータの組み合わせのチェック　回生オプションによるもの
            if (ampResult.RegenerativeOption == "適合回生ｵﾌﾟｼｮﾝなし" || ampResult.RegenerativeOption == "No Applicable Regeneration option")
            {
                // Only an exact match with one of the two "no applicable regeneration option"
                // texts, Japanese or English, returns false. Any other option text returns true.
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
