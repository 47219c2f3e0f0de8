/*
 * Builds a data table from imported file data, and each CsvImportSetting change re-validates the
 * chosen start row and columns. Valid cells become imported points, which drive the wave charts,
 * the section-time check and the interval messages. The constructor fills the unit types, error
 * containers, table and columns first, because CreateImportData reads them when it builds the
 * CsvImportSetting with OnImportSettingChanged as its callback. Time comes either from a column or
 * from a fixed interval. Both paths share StartingRow, the table's cell status and
 * ImportSettingErrorInfos. ConvertToPointElement later packs the smoothed points with
 * SelectedUnitType as the X axis.
 */
using GalaSoft.MvvmLight.Messaging;

using SyneRia.Core;
using SyneRia.Drawing;
using SyneRia.Extensions;

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;

using BrareTra.C1Controls;

using ModelService.Component.Unit;
using ModelService.Component.Mechanism;

using BrareTraService.Localization;

namespace ModelService.Component.Motion.Import {
    /// <summary>
    /// Manager for motion point that provide by Motion.
    /// </summary>
    public class MotionPointManager : MotionPointManagerAbs{
				#region Public Properties
        /// <summary>
        /// Gets the selected unit type.
        /// </summary>
        public UnitTypeProvider SelectedUnitType { get; private set; }
        /// <summary>
        /// Gets a value indicating whether if item selector is visible on UI or not.
        /// </summary>
        public bool ItemSelectorVisible { get; }
        /// <summary>
        /// Row count of original data.
        /// </summary>
        public int RowCount { get; }
				#endregion

				#region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fileData">Imported file data.</param>
        /// <param name="loadUnitTypes">Collection of <see cref="LoadUnitType"/> to load.</param>
        /// <param name="sectionTime">Section tiem of operation pattern.</param>
        /// <param name="userSetting">User setting of <see cref="IImportUserSetting"/>.</param>
        public MotionPointManager(ImportedFileData fileData, IEnumerable<LoadUnitType> loadUnitTypes, Option<StandardValue> sectionTime, IImportUserSetting userSetting, MechanismType mechanismType) : base(sectionTime) {

            ImportedFileType = fileData.GetImportedFileType();
            // Single throws unless exactly one loaded unit type is a time type.
            TimeUnitType = loadUnitTypes.Single(item => item.Provider.UnitType == UnitUtility.UnitType.Time);
            // Where is lazy, so ItemUnitTypes re-filters loadUnitTypes each time it is enumerated.
            ItemUnitTypes = loadUnitTypes.Where(item => item.Provider.UnitType != UnitUtility.UnitType.Time);
            ItemSelectorVisible = ItemUnitTypes.Any(item => item.IsSelectorUnit);

            ImportSettingErrorInfos = new ImportErrorInfos();
            SmoothingSettingErrorInfos = new ImportErrorInfos();
            // CreateDataTableManager may add an OverColumns message to ImportSettingErrorInfos, so
            // that container must exist before this call.
            DataTableManager = CreateDataTableManager(fileData);
            // Column names come from the built table, whose column count was capped at MaxColumn,
            // not from the raw file.
            Columns = DataTableManager.Table.Columns.Cast<DataColumn>().Select(s=>s.ColumnName);
            RowCount = fileData.Rows.Count();
            CalculationPoints = new CalculationPoints();
            ChartSettingManager = new ChartSettingManager();

            // Must run after Columns, RowCount, ItemSelectorVisible, TimeUnitType and
            // ItemUnitTypes are set, since all are passed to the CsvImportSetting.
            ImportSetting = CreateImportData(fileData, userSetting, mechanismType);
            SmoothingSetting = new SmoothingSetting(ImportedFileType, OnSmoothing);
        }
        #endregion
        
				#region Public Methods
        /// <summary>
        /// Occurs when the import setting changed.
        /// </summary>
        /// <param name="e">Event arguments for <see cref="ImportSettingChangeEventArgs"/>.</param>
        public override void OnImportSettingChanged(ImportSettingChangeEventArgs e) {
            var csvSetting = e.ImportSetting as CsvImportSetting;

            // A basic setting error returns early and keeps the previous points, unit types and
            // charts as they were.
            if (csvSetting.HasError) {
                // when have any error about basical setting
                return;
            }
            if (!ItemUnitTypes.Equals(csvSetting.ItemUnitTypes)) {
                ItemUnitTypes = csvSetting.ItemUnitTypes;
            }
            // The item unit type is taken on the first valid change and whenever the selection
            // changes.
            if (ItemUnitType == null || ItemUnitType.Name != csvSetting.SelectedItemUnitType.Name) {
                // Assigning ItemUnitType also calls ChartSettingManager.OnUnitTypeChanged through
                // the base setter. Single throws if no name, or more than one, matches the
                // selection.
                ItemUnitType = ItemUnitTypes.Single(item=>item.Name == csvSetting.SelectedItemUnitType.Name);
            }

            // The starting row is 1-based here. UpdateStartingRow turns it into the 0-based
            // StartingRow, so row 3 gives StartingRow 2.
            var rowNo = (int)csvSetting.StartingRow.GetDecimalScaleValue();
            var itemColumnNo = csvSetting.SelectedItemColumnNo;
            // TryCalculation records OutOfMemoryException or OverflowException as a
            // CalculationError message and rethrows any other exception. A clean run removes an
            // earlier CalculationError.
            TryCalculation(ImportSettingErrorInfos, () => {
                if(csvSetting.SelectedTimeType == TimeType.ColumnSelect) {

                    SelectedUnitType = csvSetting.TimeUnitType.Provider;
                    var timeColumnNo = csvSetting.SelectedTimeColumnNo;
                    UpdateLoadParameter(rowNo, timeColumnNo, itemColumnNo);
                } else {
                    // With a fixed interval, the X axis unit comes from the interval element's own
                    // provider.
                    SelectedUnitType = csvSetting.TimeInterval.UnitTypeProvider;
                    UpdateTimeInterval(rowNo,  csvSetting.TimeInterval, itemColumnNo);

                }
            });
            if (ItemUnitTypes.Any(item => item.Type == SpecificationType.Acceleration)) {
                LoadUnitType accelerationUnitType = ItemUnitTypes.Single(item => item.Type == SpecificationType.Acceleration);
                // The acceleration series takes the acceleration unit matching the item's selected
                // unit, for example a position unit's matching acceleration unit.
                accelerationUnitType.Provider.SetSelectedUnit(GetAccelerationUnit());
            }
            
            // The axes are refreshed even when the calculation above recorded errors.
            ChartSettingManager.OnXAxisChanged(SelectedUnitType);
            ChartSettingManager.OnYAxisChanged(ChartUnitType);            
        }

        public override PointElement ConvertToPointElement() {
            PointElement pointElement = new PointElement() {
                XAxisUnitTypeProvider = SelectedUnitType,
                YAxisUnitTypeProvider = ItemUnitType.Provider,
                Points = PointConvertHelper.ToStandardValuePoints(CalculationPoints.SmoothedPoints, SelectedUnitType, ItemUnitType.Provider)
            };
            return pointElement;
        }
        #endregion

        #region Private Methods
        void UpdateStartingRow(int rowNo) {
            // For example, rowNo 1 gives StartingRow 0, the first table row.
            StartingRow = rowNo - 1;
            DataTableManager.UpdateRowStatus(StartingRow);
        }
        void UpdateLoadParameter(int rowNo, int timeColumnNo, int itemColumnNo) {
            // Clears every import error and cell mark first, so each change is validated from a
            // clean state.
            RemoveError();
            UpdateStartingRow(rowNo);
            ValidateSetting(rowNo, timeColumnNo, itemColumnNo);
            // error may be setted after messages ordered, Current Logic check holding data not order received value.
            if (ImportSettingErrorInfos.HasError) {
                // when have any error about data setting
                return;
            }
            // The valueRange indexer throws KeyNotFoundException for any type without an entry.
            ValidateValue(timeColumnNo, valueRange[TimeUnitType.Type], TimeUnitType.Type);
            ValidateValue(itemColumnNo, valueRange[ItemUnitType.Type], ItemUnitType.Type);
            if (ImportSettingErrorInfos.HasError) {
                // when have any error about input and selected values
                return;
            }
            // Points are read only from StartingRow onward.
            var itemPoints = PointConvertHelper.CreatePoints(DataTableManager.Table, timeColumnNo, itemColumnNo, StartingRow);
            CalculationPoints.SetImportedPoints(itemPoints);
            UpdateChartPlots(ChartSettingManager.WaveSetting.WavePlots, CalculationPoints.ImportedPoints);

            // The last point's X counts as the total time, because time values were checked to
            // rise strictly.
            var tortalTime = SelectedUnitType.SelectedUnit.ConvertToStandardValue(CalculationPoints.ImportedPoints.Last().X);
            RegisterUnmatchSectionTime(tortalTime);
            // Sets IsIntervalEven and Interval in standard units, compares Interval with the 500
            // ms limit and updates both information messages.
            UpdateInterval(SelectedUnitType);
        }
        void UpdateTimeInterval(int rowNo, Element intervalElement, int itemColumnNo) {
            RemoveError();
            UpdateStartingRow(rowNo);
            // There is no time column on this path, so only the row count is checked.
            ValidateRowSetting(rowNo);
            // error may be setted after messages ordered, Current Logic check holding data not order received value.
            if (ImportSettingErrorInfos.HasError) {
                // when have any error about data setting
                return;
            }
            ValidateValue(itemColumnNo, valueRange[ItemUnitType.Type], ItemUnitType.Type);
            if (ImportSettingErrorInfos.HasError) {
                // when have any error about input and selected values
                return;
            }

            // The interval is turned back into the element's selected unit, so the generated X
            // values match SelectedUnitType.
            var interval = intervalElement.ConvertFromStandardValue(intervalElement.StandardValue);
            var itemPoints = PointConvertHelper.CreateIntervalPoints(DataTableManager.Table, interval, itemColumnNo, StartingRow);
            CalculationPoints.SetImportedPoints(itemPoints);
            UpdateChartPlots(ChartSettingManager.WaveSetting.WavePlots, CalculationPoints.ImportedPoints);

            var tortalTime = SelectedUnitType.SelectedUnit.ConvertToStandardValue(CalculationPoints.ImportedPoints.Last().X);
            RegisterUnmatchSectionTime(tortalTime);
            // Evenly spaced points are built from one interval, so the interval is even by
            // construction.
            Interval = intervalElement.StandardValue;
            IsIntervalEven = true;
            MeasureIntervalSize(SelectedUnitType);
            RegisterIntervalMessage();
        }

        string GetAccelerationUnit() {
            Type unitType = ItemUnitType.Provider.SelectedUnit.GetType();
            Type accelerationUnit = UnitUtility.GetAccelerationUnitType(unitType);
            // The acceleration unit type must have a parameterless constructor, because
            // Activator.CreateInstance needs one.
            return ((IUnit)Activator.CreateInstance(accelerationUnit)).Text;
        }
        protected override void UpdateChartPlots(SmoothingWavePlots plots, IEnumerable<PointM> points) {
            base.UpdateChartPlots(plots, points);
            var dict = new Dictionary<string, IEnumerable<Point>>();
            // After the base plots the item series, an acceleration series is built from the same
            // points when the charted types include Acceleration.
            if (ChartUnitType.Any(item => item.Type == SpecificationType.Acceleration)) {
                var accelerationUnitType = ChartUnitType.Single(item => item.Type == SpecificationType.Acceleration);
                dict.Add(accelerationUnitType.Name, PointConvertHelper.ToAccelerationPoints(points, SelectedUnitType, ItemUnitType.Provider));
            }
            plots.ResetPoints(dict);
        }

        protected override ImportSettingAbs CreateImportData(ImportedFileData fileData, IImportUserSetting userSetting, MechanismType mechanismType) {
            return new CsvImportSetting(userSetting, Columns, RowCount, ItemSelectorVisible, TimeUnitType, ItemUnitTypes, OnImportSettingChanged, mechanismType);
        }

        #region Validate
        void ValidateValue(int columnNo, decimal[] range, SpecificationType type) {
            // Column numbers are 1-based. Select runs before Skip, so Index stays the table row
            // index, and messages show Index + 1.
            var columnIndex = columnNo - 1;
            var collection = DataTableManager.Table.AsEnumerable()
                .Select((row,index)=> new { Content = row[columnIndex].ToString(), Index = index })
                .Skip(StartingRow);
            decimal? preValue = null;

            foreach (var value in collection) {
                // An unparsable cell is flagged and leaves preValue unchanged, so the next number
                // is compared with the last parsed one.
                if (!value.Content.TryParseToLocaleDecimal(out decimal numericValue, NumberStyles.Number)) {
                    var errorMessage = TranslateKeyFormter.ConvertArgumentFormat(TranslateKeyFormter.ToTransOption("CsvInvalidValueMessage"), new string[] { $"{value.Index + 1}" });
                    AddError(ImportPointError.StringValue, errorMessage, value.Index, columnIndex, CellStatus.Error);
                    continue;
                }

                // Time must rise strictly. For 0.1, 0.5, 0.3, 0.4 only 0.3 is flagged, naming rows
                // 3 and 2. preValue then becomes 0.3, so 0.4 passes.
                if (type == SpecificationType.Time && preValue is decimal valueOrDefault && numericValue <= valueOrDefault) {
                    var errorMessage = TranslateKeyFormter.ConvertArgumentFormat(TranslateKeyFormter.ToTransOption("MSG_CsvTimeOrderValidate"), new string[] { $"{value.Index + 1}", $"{value.Index}" });

                    AddError(ImportPointError.TimeOrderValidate, errorMessage, value.Index, columnIndex, CellStatus.Error);
                    preValue = numericValue;  //その時は基準を更新
                    continue;
                }


                // Both bounds are inclusive. A time of 999.999 passes and 1000 is an error.
                if (numericValue < range[0] || range[1] < numericValue) {
                    var errorMessage = TranslateKeyFormter.ConvertArgumentFormat(TranslateKeyFormter.ToTransOption("MSG_CsvValueRangeError"), new string[] { $"{value.Index + 1}", $"{range[0]:F3}", $"{range[1]:F3}" });
                    AddError(ImportPointError.ValueRangeError, errorMessage, value.Index, columnIndex, CellStatus.Error);
                    preValue = numericValue;  //その時も基準を更新。
                    continue;
                }

                preValue = numericValue;  //基準をできた場合に更新。
               
            }
        }
        #endregion
        #endregion

        #region Field
        /// <summary>
        /// Each entry is {minimum, maximum}, compared with the raw numbers in the selected column.
        /// </summary>
        readonly IDictionary<SpecificationType, decimal[]> valueRange = new Dictionary<SpecificationType, decimal[]>() {
            { SpecificationType.Time, new decimal[]{ 0.000m, 999.999m } },
            { SpecificationType.Position, new decimal[]{ -999999.999m, 999999.999m } },
            { SpecificationType.SpeedCommand, new decimal[]{ -999999.999m, 999999.999m } },
            { SpecificationType.MassOfLoad, new decimal[]{ 0.000m, 99999.999m } },
            { SpecificationType.Thrustload, new decimal[]{ -99999.999m, 99999.999m } },
        };
        #endregion
    }
}
