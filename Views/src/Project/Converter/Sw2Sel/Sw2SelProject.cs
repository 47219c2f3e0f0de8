/*
 * Turns a sequence of CSV records into one project object and checks whether its settings can be
 * used. The Sprache parser reads the basic, inverter option and motor option settings, skips one
 * record, then reads 22 element records. It skips 48 more records, reads the selection result and
 * the speed setting, skips 5 more, and ends with the multiple-rating setting, so the input layout
 * must match these counts exactly. CheckValues checks the drive series, the motor series and the
 * selection state in that order. IsSupportedInverterMotorSeries checks a chosen motor and inverter
 * result against the master tables held in ApplicationInfo.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ModelService;
using ModelService.Component.MModel;
using SyneRia.Parser;
using Sprache;
using SyneRia.Extensions;
using System;

namespace Views.Project.Converter.Sw2Sel
{
    /// <summary>
    /// sw`2sel転換クラス
    /// </summary>
    public class Sw2SelProject
    {
        /// <summary>
        /// The selection result is parsed before the speed setting but passed last, so the parser's
        /// select call has to keep this parameter order.
        /// </summary>
        public Sw2SelProject(BasicSetting basicSettingData, InverterOptionSetting inverterOptionSettingData,
            MotorOptionSetting motorOptionSettingData, IEnumerable<ElementSetting> elementSettingData,
            SpeedSetting speedSettingData,
            MultipleRatingSetting multipleRatingSettingData, SelectionResult selectionResultData)
        {
            // The properties are get-only and set only here, so a parsed project stays unchanged.
            BasicSettingData = basicSettingData;
            InverterOptionSettingData = inverterOptionSettingData;
            MotorOptionSettingData = motorOptionSettingData;
            ElementSettingData = elementSettingData;
            SpeedSettingData = speedSettingData;
            MultipleRatingSettingData = multipleRatingSettingData;
            SelectionResultData = selectionResultData;
        }

        /// <summary>
        ///     sw`2sel情報取得用パーサー
        /// </summary>
        public static Parser<Sw2SelProject> Parser => from bs in BasicSetting.BasicSettingParser
            from iv in InverterOptionSetting.InverterOptionSettingParser
            from mo in MotorOptionSetting.MotorOptionSettingParser
            from _1 in CsvParser.Record
            from ed in Parse.Repeat(ElementSetting.ElementDataParser, 22)
            from _2 in Parse.Repeat(CsvParser.Record, 48)
            from sr in SelectionResult.SelectionResultParser
            from so in SpeedSetting.SpeedOperationSettingParser
            from _3 in Parse.Repeat(CsvParser.Record, 5)
            from mr in MultipleRatingSetting.MultipleRatingSettingSettingParser
            select new Sw2SelProject(bs, iv, mo, ed, so, mr, sr);

        /// <summary>
        ///     基本設定情報
        /// </summary>
        public BasicSetting BasicSettingData { get; }

        /// <summary>
        ///     インバータオプション設定
        /// </summary>
        public InverterOptionSetting InverterOptionSettingData { get; }

        /// <summary>
        ///     モータオプション設定
        /// </summary>
        public MotorOptionSetting MotorOptionSettingData { get; }

        /// <summary>
        ///     速度下段情報
        /// </summary>
        public IEnumerable<ElementSetting> ElementSettingData { get; }

        /// <summary>
        ///     選定結果
        /// </summary>
        public SelectionResult SelectionResultData { get; }

        /// <summary>
        ///     速度上限設定
        /// </summary>
        public SpeedSetting SpeedSettingData { get; }

        /// <summary>
        ///     MultipleRating設定
        /// </summary>
        public MultipleRatingSetting MultipleRatingSettingData { get; }

        /// <summary>
        ///     登録していない情報のチェック
        /// </summary>
        /// <returns></returns>
        public AlertNo? CheckValues()
        {
            // The first failing check decides the alert. For example, a project with an unknown
            // drive and no selection reports only ProjectLoadUnknownDrive.
            if (!IsSupportedInverterSeries())
            {
                return AlertNo.ProjectLoadUnknownDrive;
            }
            if (!IsSupportedMotorSeries())
            {
                return AlertNo.ProjectLoadUnknownMotor;
            }
            if (!IsSelectionCompleted())
            {
                return AlertNo.ProjectLoadNotSelected;
            }   
            // A null result means all three checks passed.
            return null;
        }

        /// <summary>
        ///     InverterSeriesのチェック
        /// </summary>
        /// <returns></returns>
        private bool IsSupportedInverterSeries()
        {
            // The series name is used as it is, with no trimming or case change, so it must match
            // a map key exactly.
            var inverterSeries = InverterOptionSettingData.SeriesName;

            if (!MZDriveSelection.DriveSeriesMap.ContainsKey(inverterSeries))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        ///     モータシリーズのチェック
        /// </summary>
        /// <returns></returns>
        private bool IsSupportedMotorSeries()
        {
            // Capacity is kept as text because it can be a code rather than a number.
            var motorSeriesName = MotorOptionSettingData.SeriesName;
            var motorKW = MotorOptionSettingData.Capacity;

            // An unknown series fails before any capacity is parsed.
            if (!MZMotorSelection.MotorSeriesMap.ContainsKey(motorSeriesName))
            {
                return false;
            }
            else if (motorSeriesName == "SF-JR" ||
                     motorSeriesName == "GM-S" ||
                     motorSeriesName == "GM-D" ||
                     motorSeriesName == "GM-SSY" ||
                     motorSeriesName == "GM-SHY")
            {
                // These two codes skip the capacity limit and are never parsed as numbers.
                if (motorKW != "999" &&
                    motorKW != "998")
                {
                    // The text is read as an invariant-culture decimal, so "0.4kW" gives 0.4
                    // whatever the machine's locale is.
                    var wMotorKW = motorKW.TrimEx("kW")
                        .ParseToInvariantDecimal(NumberStyles.Number);
                    // For the five listed series, only capacities up to 0.4 are accepted. For
                    // example, "0.75kW" gives 0.75 and fails, while "0.4kW" passes.
                    if (wMotorKW > 0.4M)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 選定結果チェック
        /// </summary>
        /// <returns></returns>
        private bool IsSelectionCompleted()
        {
            // An unfinished selection is recognised by an empty result field.
            var selResult = SelectionResultData.ResultData.Result;
            
            if (string.IsNullOrEmpty(selResult))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        ///     モータとインバータの対応チェック
        /// </summary>
        /// <returns></returns>
        public bool IsSupportedInverterMotorSeries(MotorResult motorResult, InverterResult inverterResult)
        {
            // Map indexers are used here, so a name missing from any of these maps throws instead
            // of returning false.
            var invSeriesName = MZResult.DriveSeriesMap[InverterOptionSettingData.SeriesName];
            var motorSeriesName = MZResult.MotorSeriesMap[MotorOptionSettingData.SeriesName];
            var multipleRated = MZResult.MultipleRatingMap[MultipleRatingSettingData.MultipleRating];
            // The trailing 'V' is removed, so "200V" gives 200. Text that is not a number makes
            // int.Parse throw.
            var volt = int.Parse(
                InverterOptionSettingData.Voltage.TrimEnd(new[] { 'V' }));
            // The motor capacity is taken from the chosen result, not from the project's own motor
            // setting.
            var motorCapacity = motorResult.MotorCapacity.TrimEx("kW")
                .ParseToInvariantDecimal(NumberStyles.Number);
            // A trailing 'K' is removed from the inverter capacity, so "3.7K" gives 3.7.
            var drvCapacity = inverterResult.InverterCapacity.TrimEnd(new[] { 'K' })
                .ParseToInvariantDecimal(NumberStyles.Number);
            // The mapped control method is needed only by the second check below.
            var controlMethod = MZResult.ControlMethodMap[InverterOptionSettingData.ControlMethod];

            //invMotorMaster側にmotorとinverterの対応が無ければ対応していないと判断する。 
            if (!ApplicationInfo.InvMotorMasterInfo
                .Where(x => x.InvSeriesName == invSeriesName && x.MotorSeriesNames.Contains(motorSeriesName))
                .SelectMany(x => x.MultipleConditionInvMotorDetails)
                .Where(x => x.MultipleRated == multipleRated)
                .SelectMany(x => x.VoltConditionInvMotorDetails)
                .Where(x => x.Volt == volt)
                .SelectMany(x => x.CapacityConditionInvMotorDetails)
                .Any(x => x.MotorCapacity == motorCapacity && (x.DrvCapacity == drvCapacity || x.DrvCapacity1Rankup == drvCapacity)))
            {
                // No master row matched series, rating, voltage and capacity. The drive capacity
                // may match either the normal size or the one-rank-up size.
                return false;
            }

            //支援機能情報情報からみて、motorSeriesNameとmotorKwとinvSeriesNameの組み合わせで利用できる制御方式だったかどうか。
            if (!ApplicationInfo.SupportControlCombiInfo
                .Where(x => x.InvSeriesName == invSeriesName)
                .SelectMany(x => x.MotorConditionSupportInfos)
                .Any(x => x.MotorSeriesNames.Contains(motorSeriesName) &&
                          x.MotorCapacityRanges.FittingRange(motorCapacity) &&
                          x.SupportControl.Contains(controlMethod)))
            {
                // The pair fits the master table, but the control method is not allowed for this
                // series and capacity range.
                return false;
            }
            // Both checks passed, so the motor and inverter work together with this control
            // method.
            return true;
        }
    }
}
