/*
 * Prepares a log-viewer motion import. The constructor splits the given unit types into exactly
 * one time type and the item types, then builds the data table, the import setting and the
 * smoothing setting. It seeds the smoothing interval from the most frequent time step in the file.
 * On each import-setting change, the interval and item columns are validated row by row. Valid
 * data becomes cumulative-time points scaled by a pulse or decimal factor, which are drawn on the
 * chart, checked against the section time and followed by an axis caption refresh. Findings
 * collect in ImportSettingErrorInfos and on grid cells, and present errors stop the point build.
 */
using SyneRia;
using SyneRia.Core;
using SyneRia.Extensions;
using BrareTra.C1Controls;
using BrareTraService.Localization;
using ModelService.Component;
using ModelService.Component.Mechanism;
using ModelService.Component.Motion;
using ModelService.Component.Motion.Import;
using ModelService.Component.Unit;
using static ModelService.Component.Unit.UnitUtility;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace ModelService.Component.Motion.Import
{
    public class MotionPointManagerLV : MotionPointManagerAbs
    {
        private readonly int _intervalColumnNo;
        private readonly IEnumerable<Func<string, Option<decimal>>> _columnType;

        protected override int MaxColumn => 32;

        public MotionPointManagerLV(ImportedLogViewerData fileData, IEnumerable<LoadUnitType> loadUnitTypes, Option<StandardValue> sectionTime, IImportUserSetting userSetting, MechanismType mechanismType) :
            base(sectionTime)
        {
            ImportedFileType = fileData.GetImportedFileType();
            // Single throws unless exactly one time unit type is supplied; the time unit is
            // preselected from the file's interval unit text.
            TimeUnitType = loadUnitTypes.Single(item => item.Provider.UnitType == UnitType.Time);
            TimeUnitType.Provider.SetSelectedUnit(fileData.IntervalUnitText);
            ItemUnitTypes = loadUnitTypes.Where(item => !(item.Provider.UnitType == UnitType.Time));

            ImportSettingErrorInfos = new ImportErrorInfos();
            SmoothingSettingErrorInfos = new ImportErrorInfos();
            DataTableManager = CreateDataTableManager(fileData);
            // These are the DataTable's ColumnName values, not the header captions.
            Columns = DataTableManager.Table.Columns.Cast<DataColumn>().Select(s => s.ColumnName);

            _intervalColumnNo = fileData.IntervalColumnNo;
            _columnType = fileData.DataTypes;

            CalculationPoints = new CalculationPoints();
            ChartSettingManager = new ChartSettingManager();
            // The table, _intervalColumnNo and _columnType must already be set here, because
            // CreateImportData and CalcMostInterval read them.
            ImportSetting = CreateImportData(fileData, userSetting, mechanismType);

            SmoothingSetting = new LogViewerSmoothingSetting(
            ImportedFileType,
            OnSmoothing,
            TimeUnitType.Provider,
            CalcMostInterval(fileData));
        }
        /// <summary>
        /// 読み込んだCSVファイルの加工条件を画面からエンジンに渡す     
        /// </summary>
        public override void OnImportSettingChanged(ImportSettingChangeEventArgs e)
        {
            var lvSetting = e.ImportSetting as LogViewerImportSetting;

            if (lvSetting.HasError)
                return;

            if (ItemUnitType == null)
            {
                // Resolved only on the first valid change; later changes to the selected unit type
                // do not replace it.
                ItemUnitType = ItemUnitTypes.Single(item => item.Type == lvSetting.UnitType.Type);
            }
            var itemColumnNo = lvSetting.SelectedColumnNo;

            // The caption updates after this call run even when UpdateLoadParameter returns early
            // on errors; only the HasError check above skips them.
            TryCalculation(ImportSettingErrorInfos, () =>
            {
                var factor = 1m;
                // For a pulse unit, the factor is the pulse movement's display value parsed with
                // invariant culture. Other units take the factor from the decimal-point setting.
                if (ItemUnitType.Provider.SelectedUnit is LogViewerPulseUnitAbs)
                {
                    var standardValue = lvSetting.PulseMovement.StandardValue;
                    var displayValue = lvSetting.PulseMovement.ValueProvider.ToDisplayValue(standardValue, false);
                    factor = displayValue.ParseToInvariantDecimal(NumberStyles.Number);

                }
                else
                {
                    factor = lvSetting.DecimalPointInfo.ConvertDecimalFactor();
                }

                UpdateLoadParameter(itemColumnNo, factor);
            });

            /// チャートのX軸(時間)のタイトルを更新
            ChartSettingManager.OnXAxisChanged(TimeUnitType.Provider);

            /// チャートのY軸(速度など)のタイトルを更新
            ChartSettingManager.OnYAxisChanged(ChartUnitType);
        }

        public override void OnSmoothing()
        {
            var logViewerSmoothingSetting = (LogViewerSmoothingSetting)SmoothingSetting;

            // Interval is replaced only when both inputs are visible. It is set, and the cutoff
            // range adjusted to it, before base.OnSmoothing runs.
            if (logViewerSmoothingSetting.CutoffFrequency.IsVisible && logViewerSmoothingSetting.TimeInterval.IsVisible)
            {
                Interval = logViewerSmoothingSetting.TimeInterval.StandardValue;
                logViewerSmoothingSetting.UpdateCutoffFrequencyRange(Interval.Value);
            }

            base.OnSmoothing();
        }
        /// <summary>
        /// 読み込んだCSVファイルの加工
        /// </summary>
        private void UpdateLoadParameter(int columnNo, decimal factor)
        {
            RemoveError();

            // Setting checks run first. The per-row checks, which index the table with these
            // column numbers, run only when the setting checks pass.
            ValidateSetting(StartingRow, _intervalColumnNo, columnNo);
            if (ImportSettingErrorInfos.HasError)
                return;

            ValidateInterval(_intervalColumnNo);
            // Both checks walk every row and collect all findings before the single HasError test.
            ValidateValue(columnNo);
            if (ImportSettingErrorInfos.HasError)
                return;

            /// 読み込んだCSVファイルの加工
            CalculationPoints.SetImportedPoints(DataTableManager.Table.CreateLogViewerPoints(_intervalColumnNo, columnNo, factor, _columnType.ElementAt(columnNo - 1)));

            /// 読み込みデータのグラフを反映
            UpdateChartPlots(ChartSettingManager.WaveSetting.WavePlots, CalculationPoints.ImportedPoints);

            /// SectionTime一致チェック
            var sectionTime = TimeUnitType.Provider.SelectedUnit.ConvertToStandardValue(CalculationPoints.ImportedPoints.Last().X);
            // The last point's X is the sum of all intervals, converted from the selected time
            // unit to a standard value. For example, intervals 10, 10 and 10 end at 30.
            RegisterUnmatchSectionTime(sectionTime);

            UpdateInterval(TimeUnitType.Provider);
        }

        /// <summary>
        /// 入力元に元単位を渡す
        /// </summary>
        protected override ImportSettingAbs CreateImportData(ImportedFileData fileData, IImportUserSetting userSetting, MechanismType mechanismType)
        {
            // Single requires exactly one non-time item type. The chart unit is Speed for a speed
            // item and Power for anything else.
            var itemUnitType = ItemUnitTypes.Single();
            var chartType = (itemUnitType.Provider.UnitType == UnitType.Speed) ? UnitType.Speed : UnitType.Power;
            return new LogViewerImportSetting(
                userSetting,
                Columns,
                _intervalColumnNo + 1,
                itemUnitType,
                new UnitTypeProvider(chartType),
                OnImportSettingChanged);
        }

        /// <summary>
        /// Returns 0 when the file has fewer than two rows, any interval cell is flagged Error, or
        /// every interval is zero.
        /// Returns 10 when any non-zero interval is below 1. Otherwise it returns the most frequent
        /// non-zero interval, the smaller one on a tie: 2, 2, 4, 4, 5 give 2.
        /// </summary>
        private decimal CalcMostInterval(ImportedLogViewerData fileData)
        {
            // Row indexes answer the two-row test without parsing. The interval column number is
            // 1-based, hence _intervalColumnNo - 1 as the cell index below.
            var rowNos = fileData.Rows.Select((v, i) => i);
            if (!rowNos.Any(rn => rn > 0))
                return 0;

            if (rowNos.Any(rn =>
            {
                CellStatus status;
                // Reads the grid status overlay at the interval column for each row index.
                return DataTableManager.CellsStatus.TargetCells.TryGetValue(rn, _intervalColumnNo - 1, out status) && status == CellStatus.Error;
            }))
                return 0;

            // もっとも多い間隔
            return fileData.Rows
                .Where(r => r[_intervalColumnNo - 1].ParseToLocaleDecimal(NumberStyles.Number) < 1 && r[_intervalColumnNo - 1].ParseToLocaleDecimal(NumberStyles.Number) != 0)
                .Any() ? 10 : fileData.Rows
                .GroupBy(row => row[_intervalColumnNo - 1].ParseToLocaleDecimal(NumberStyles.Number), (key, rows) => new { Interval = key, Count = rows.Count() })
                .OrderByDescending(grpItem => grpItem.Count)
                .ThenBy(grpItem => grpItem.Interval)
                .Where(grpItem => grpItem.Interval != 0)
                .Select(grpItem => grpItem.Interval)
                .FirstOrDefault();
        }

        private void ValidateInterval(int columnNo)
        {
            ValidateRowSetting(StartingRow + 1);

            var columnIndex = columnNo - 1;
            // Index is taken before Skip, so it is the table row index, and messages show it plus
            // one. With StartingRow 2, the first checked row has index 2 and is reported as row 3.
            var rows = DataTableManager.Table.AsEnumerable()
                .Select((row, index) => new { Content = row[columnIndex].ToString(), Index = index })
                .Skip(StartingRow);

            foreach (var row in rows)
            {
                if (!row.Content.TryParseToLocaleDecimal(out decimal time, NumberStyles.Number))
                {
                    var message = TranslateKeyFormter.ConvertArgumentFormat(TranslateKeyFormter.ToTransOption("CsvInvalidValueMessage"), (row.Index + 1).ToString());
                    AddError(ImportPointError.StringValue, message, row.Index, columnIndex, CellStatus.Error);
                    // An unparsable cell gets an error and is not range-checked.
                    continue;
                }

                // Zero intervals are exempt. A non-zero interval outside 1 to 999999 adds one
                // information message per row, not an error, and marks no cell.
                if (0 != time && (time < valueRange[SpecificationType.Time][0] || time > valueRange[SpecificationType.Time][1]))
                    ImportSettingErrorInfos.AddInfoMessage(new ImportInformation(ImportPointInfo.OutOfRangeInterval, "MSG_ExtremeInterval"));

            }
        }

        private void ValidateValue(int columnNo)
        {
            var columnIndex = columnNo - 1;
            var rows = DataTableManager.Table.AsEnumerable()
                .Select((row, index) => new { Content = row[columnIndex].ToString(), Index = index })
                .Skip(StartingRow);
            // Parsers are chosen by zero-based column index, matching
            // _columnType.ElementAt(columnNo - 1) in UpdateLoadParameter.
            var parser = _columnType.ElementAt(columnIndex);
            foreach (var value in rows)
            {
                // A parser returning no value marks the cell as invalid. A parsed value passes
                // when it lies within the SpeedCommand bounds, both included, whatever the item
                // type.
                parser(value.Content).Match(
                    () =>
                    {
                        var message = TranslateKeyFormter.ConvertArgumentFormat(TranslateKeyFormter.ToTransOption("CsvInvalidValueMessage"), (value.Index + 1).ToString());
                        AddError(ImportPointError.StringValue, message, value.Index, columnIndex, CellStatus.Error);
                    },
                    (v) =>
                    {
                        if (v >= valueRange[SpecificationType.SpeedCommand][0] && v <= valueRange[SpecificationType.SpeedCommand][1])
                            return;

                        // The bounds appear in the message with three decimals, for example
                        // -999999999.000.
                        var message = TranslateKeyFormter.ConvertArgumentFormat(TranslateKeyFormter.ToTransOption("MSG_CsvValueRangeError"),
                            (value.Index + 1).ToString(),
                            valueRange[SpecificationType.SpeedCommand][0].ToString("F3"),
                            valueRange[SpecificationType.SpeedCommand][1].ToString("F3"));
                        AddError(ImportPointError.ValueRangeError, message, value.Index, columnIndex, CellStatus.Error);
                    });
            }
        }

        /// <summary>
        /// Instance field initializers run before the constructor body, so these ranges exist
        /// before any validation.
        /// </summary>
        private readonly IDictionary<SpecificationType, decimal[]> valueRange = new Dictionary<SpecificationType, decimal[]>()
            {
                { SpecificationType.Time, new[] { 1m, 999999m } },
                { SpecificationType.SpeedCommand, new[] { -999999999.000m, 999999999.000m } },
            };
    }
}
