using GalaSoft.MvvmLight.Messaging;

using SyneRia.Core;
using SyneRia.Drawing;
using SyneRia.Extensions;
using SyneRia.Extensions.Object;
using SyneRia.Math;

using BrareTra.C1Controls;

using ModelService.Component.Unit;
using ModelService.Component.Mechanism;

using BrareTraService.Localization;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Data;

namespace ModelService.Component.Motion.Import {
    /// <summary>
    /// Base class for Motion point manager.
    /// </summary>
    public abstract class MotionPointManagerAbs {

				#region Public Properties
        /// <summary>
        /// Gets imported file type.
        /// </summary>
        public ImportedFileType ImportedFileType { get; protected set; }
        /// <summary>
        /// Gets time unit type.
        /// </summary>
        public LoadUnitType TimeUnitType { get; protected set; }
        /// <summary>
        /// Gets item unit types.
        /// </summary>
        public IEnumerable<LoadUnitType> ItemUnitTypes { get; protected set; }
        /// <summary>
        /// Backing field for ItemUnitType. It stays null until OnImportSettingChanged first picks
        /// an item unit type.
        /// </summary>
        LoadUnitType _itemUnitType;
        /// <summary>
        /// Gets or selected item unit type.
        /// </summary>
        public LoadUnitType ItemUnitType {
            get {
                return _itemUnitType;
            }
            // Every assignment notifies the chart, even when the value is unchanged, so the chart
            // axes follow the selected item unit.
            protected set {
                _itemUnitType = value;
                ChartSettingManager.OnUnitTypeChanged(TimeUnitType, ChartUnitType);
            }
        }
        /// <summary>
        /// Gets the import setting.
        /// </summary>
        public ImportSettingAbs ImportSetting { get; protected set; }
        /// <summary>
        /// Gets the error information of import setting.
        /// </summary>
        public ImportErrorInfos ImportSettingErrorInfos { get; protected set;}
        /// <summary>
        /// Gets the text of header.
        /// </summary>
        public string Header {
            get {
                // Throws KeyNotFoundException for any file type other than Csv or Lv, because
                // HeaderText only has those two keys.
                return HeaderText[ImportedFileType];
            }
        }
        /// <summary>
        /// Gets the columns of the imported file.
        /// </summary>
        public IEnumerable<string> Columns { get; protected set; }
        /// <summary>
        /// Gets the starting row.
        /// </summary>
        public int StartingRow { get; protected set; } = 0;
        /// <summary>
        /// Gets the smoothing setting.
        /// </summary>
        public SmoothingSetting SmoothingSetting { get; protected set; }
        /// <summary>
        /// Gets the error information shown with the smoothing setting. Interval messages and
        /// smoothing calculation errors go here, apart from the import setting errors.
        /// </summary>
        public ImportErrorInfos SmoothingSettingErrorInfos { get; protected set; }
        /// <summary>
        /// Gets the interval.
        /// </summary>
        public StandardValue Interval { get; protected set; }
        /// <summary>
        /// Gets the value that indicates whether the interval is even or not.
        /// </summary>
        public bool IsIntervalEven { get; protected set; }
        /// <summary>
        /// Gets the value that indicates whether the interval size is not bigger.
        /// </summary>
        public bool IsIntervalNotBigger { get; protected set; }
        /// <summary>
        /// Gets the calculation points.
        /// </summary>
        public CalculationPoints CalculationPoints { get; protected set; }
        /// <summary>
        /// Gets the manager of data table.
        /// </summary>
        public DataTableManager DataTableManager { get; protected set; }
        /// <summary>
        /// Gets the chart setting manager.
        /// </summary>
        public ChartSettingManager ChartSettingManager { get; protected set; }
        /// <summary>
        /// Gets the unit tytpes that displayed on chart.
        /// </summary>
        public IEnumerable<LoadUnitType> ChartUnitType {
            get {
                // Non-selector units are always charted; of the selector units, only the one whose
                // name matches ItemUnitType is shown. ItemUnitType must be set before this is
                // read.
                return ItemUnitTypes.Where(item => !item.IsSelectorUnit || item.Name == ItemUnitType.Name);
            }
        }
        /// <summary>
        /// Gets the max column of file.
        /// </summary>
        protected virtual int MaxColumn {
            get {
                // Files wider than this are cut to this many columns by CreateDataTableManager,
                // which also adds an OverColumns message.
                return 16;
            }
        }
        /// <summary>
        /// 時刻刻み上限値.
        /// </summary>
        protected readonly decimal LimitInterval = new decimal(500);
        /// <summary>
        /// Maps the file type to the translation key of the header text.
        /// </summary>
        protected readonly IDictionary<ImportedFileType, string>  HeaderText = new Dictionary<ImportedFileType, string>() {
            { ImportedFileType.Csv, "CsvImport" },
            { ImportedFileType.Lv, "LogViewerImport" }
        };
        /// <summary>
        /// Speed command points are drawn as they are; load and thrust points are drawn as constant
        /// segments. An item type missing here throws KeyNotFoundException in UpdateChartPlots.
        /// </summary>
        private readonly IDictionary<SpecificationType, Func<IEnumerable<PointM>, IEnumerable<Point>>> dispPointsConverter
            = new Dictionary<SpecificationType, Func<IEnumerable<PointM>, IEnumerable<Point>>>() {
                { SpecificationType.SpeedCommand, points => PointConvertHelper.ToDisplayPoints(points) },
                { SpecificationType.MassOfLoad, points => PointConvertHelper.ToConstantSegment(points) },
                { SpecificationType.Thrustload, points => PointConvertHelper.ToConstantSegment(points) },
            };
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sectionTime">Contains section time.</param>
        protected MotionPointManagerAbs(Option<StandardValue> sectionTime) {
            // Empty when there is no section time to compare against; RegisterUnmatchSectionTime
            // then does nothing.
            this.sectionTime = sectionTime;
        }
        #endregion

				#region Public Methods
        /// <summary>
        /// Ons the import setting changed.
        /// </summary>
        /// <param name="e">Event of <see cref="ImportSettingChangeEventArgs"/>.</param>
        public abstract void OnImportSettingChanged(ImportSettingChangeEventArgs e);
        /// <summary>
        /// Creates imported points.
        /// </summary>
        /// <returns>Returns <see cref="ImportedResult"/>.</returns>
        public ImportedResult CreateImportedPoints() {
            // The settings are copied as disabled elements, so the result does not stay tied to
            // the live smoothing setting.
            var cutoffFrequency = ConvertToElement(SmoothingSetting.CutoffFrequency);
            var thinningPoints = ConvertToElement(SmoothingSetting.ThinningPoints);
            var points = ConvertToPointElement();
            return new ImportedResult(cutoffFrequency, thinningPoints, points);
        }

        /// <summary>
        /// Builds the result points from the smoothed points, using the time unit's provider for X
        /// and the item unit's provider for Y.
        /// </summary>
        public virtual PointElement ConvertToPointElement() {
            PointElement pointElement = new PointElement() {
                XAxisUnitTypeProvider = TimeUnitType.Provider,
                YAxisUnitTypeProvider = ItemUnitType.Provider,
                Points = PointConvertHelper.ToStandardValuePoints(CalculationPoints.SmoothedPoints, TimeUnitType.Provider, ItemUnitType.Provider)
            };
            return pointElement;
        }

        /// <summary>
        /// Converts import setting element to unoperatable element.
        /// </summary>
        /// <param name="element"><see cref="ImportSettingElement"/>.</param>
        /// <returns>Returns unoperatable element.</returns>
        public static Element ConvertToElement(ImportSettingElement element) {
            // Works on a copy so that the user-facing setting element stays editable.
            var copiedElement = element.Copy();
            // force to set IsVisible not validate.
            copiedElement.IsVisible = element.IsVisible;
            // set IsEnable false to disable user operation.
            copiedElement.IsEnable = false;
            return copiedElement;
        }
        /// <summary>
        /// Occured for smoothing setting that contains cutoff frequency and thinning points.
        /// </summary>
        public void OnSmoothingSetting() {
            // not visible does not means not validate.
            SmoothingSetting.UpdateElement(IsIntervalEven, IsIntervalNotBigger, Interval.Value, CalculationPoints.ImportedPoints.Count());
            // Called with the interval and point count of the latest import, so it must run after
            // the imported points and interval are set.
            ChartSettingManager.RegisterPropertyChangedEvent();
            OnSmoothing();
        }
        /// <summary>
        /// Occurs when points smoothing.
        /// </summary>
        public virtual void OnSmoothing() {
            // Overflow or out-of-memory during smoothing becomes a CalculationError message; any
            // other exception is rethrown.
            TryCalculation(SmoothingSettingErrorInfos, () => SmoothingInvoke());
        }
        /// <summary>
        /// Invokes smoothing.
        /// </summary>
        protected void SmoothingInvoke() {
            // All setting values are read before the error checks, but they are only used when
            // there are no errors.
            var isCutOffFreqVisible = SmoothingSetting.CutoffFrequency.IsVisible;
            var cutOffFreq = SmoothingSetting.CutoffFrequency.GetDecimalScaleValue();

            var isThinningPointsVisible = SmoothingSetting.ThinningPoints.IsVisible;
            var thinningPoints = decimal.ToInt32(SmoothingSetting.ThinningPoints.GetDecimalScaleValue());

            // error may be setted after messages ordered, Current Logic check holding data not order received value.
            if (SmoothingSetting.HasError) {
                // when have any error about cutoff frequency or thinning points
                return;
            }
            // Stops when the smoothing errors hold an OverPoints entry.
            if (SmoothingSettingErrorInfos.WhetherOtherErrorItem(ImportPointError.OverPoints)) {
                // Thin-out and noise removal processing cannot be executed when overpoints occurs.
                return;
            }
            // Noise cut runs before thinning, so thinning works on the filtered points. When
            // neither is visible, the smoothed points equal the imported points.
            IEnumerable<PointM> points = CalculationPoints.ImportedPoints;
            if (isCutOffFreqVisible) {
                points = PointConvertHelper.CreateNoiseCutPoints(points, cutOffFreq, Interval.Value);
            }
            if (isThinningPointsVisible) {
                points = PointConvertHelper.CreateThinningPoints(points, thinningPoints);
            }
            CalculationPoints.SetSmoothedPoints(points);
            UpdateChartPlots(ChartSettingManager.WaveSetting.SmoothedPlots, CalculationPoints.SmoothedPoints);
        }
        /// <summary>
        /// Updates the chart plots.
        /// </summary>
        /// <param name="plots">Plots of <see cref="SmoothingWavePlots"/>.</param>
        /// <param name="points">Points of <see cref="PointM"/>.</param>
        protected virtual void UpdateChartPlots(SmoothingWavePlots plots, IEnumerable<PointM> points) {
            // Throws when the item type has no display converter.
            var dispFunc = dispPointsConverter[ItemUnitType.Type];
            var dict = new Dictionary<string, IEnumerable<Point>>() {
                { ItemUnitType.Name, dispFunc(points) }
            };
            plots.ResetPoints(dict);
        }
        #endregion
        #region ImportMethods
        /// <summary>
        /// Updates the interval.
        /// </summary>
        /// <param name="provider">Provider of time unit type.</param>
        protected void UpdateInterval(UnitTypeProvider provider) {
            decimal intervalValue;
            // IsIntervalEven comes from the helper's check of the imported points, and
            // intervalValue is written through the out parameter. It is in the selected time unit
            // and is converted to a standard value next.
            IsIntervalEven = PointConvertHelper.ValidateInterval(CalculationPoints.ImportedPoints, out intervalValue);
            Interval = provider.SelectedUnit.ConvertToStandardValue(intervalValue);

            // Must follow the Interval assignment, because it compares the new Interval against
            // the limit.
            MeasureIntervalSize(provider);

            // Runs last, because the messages depend on both flags set above.
            RegisterIntervalMessage();
        }
        /// <summary>
        /// Measures interval size.
        /// </summary>
        /// <param name="provider">Provider of time unit type.</param>
        protected void MeasureIntervalSize(UnitTypeProvider provider) {
            // LimitInterval is read as milliseconds: 500 ms converted to the standard time unit.
            // The provider argument is not used.
            var limitInterValue = UnitUtility.GetUnitType(UnitUtility.UnitType.Time).GetUnit("ms").ConvertToStandardValue(LimitInterval);
            // Strictly below the limit, so an interval of exactly 500 ms counts as too big.
            IsIntervalNotBigger = Interval.Value < limitInterValue.Value;
        }
        /// <summary>
        /// Register interval message.
        /// </summary>
        protected void RegisterIntervalMessage() {
            Dictionary<ImportedFileType, ImportPointInfo> Dict = new Dictionary<ImportedFileType, ImportPointInfo> {
                { ImportedFileType.Csv, ImportPointInfo.NotEvenInterval },
                { ImportedFileType.Lv,  ImportPointInfo.NotEvenIntervalLv }
            };
            Dictionary<ImportedFileType, string> Diction = new Dictionary<ImportedFileType, string> {
                { ImportedFileType.Csv,  "MSG_CsvNotEvenInterval" },
                { ImportedFileType.Lv , "MSG_LogViewerNotEvenInterval" }
            };
            // Adds or removes the messages to match the current flags, so a re-import clears
            // messages that no longer apply.
            if (!IsIntervalEven) {
                ImportErrorInfosHelper.AddInformationMessage(SmoothingSettingErrorInfos, Dict[ImportedFileType], Diction[ImportedFileType]);//ERROR定数
            } else {
                SmoothingSettingErrorInfos.RemoveInfoMessage(Dict[ImportedFileType]);//ERROR定数
            }
            if (!IsIntervalNotBigger) {
                // The limit value is put into the message text without its unit.
                var errorMessage = TranslateKeyFormter.ConvertArgumentFormat(TranslateKeyFormter.ToTransOption("MSG_CsvBiggestInteerval"), new string[] { LimitInterval.ToString() });
                ImportErrorInfosHelper.AddInformationMessage(SmoothingSettingErrorInfos, ImportPointInfo.BiggestInterval, errorMessage);
            } else {
                SmoothingSettingErrorInfos.RemoveInfoMessage(ImportPointInfo.BiggestInterval);
            }
        }
        /// <summary>
        /// Creates the dataTable manager.
        /// </summary>
        /// <param name="fileData"><see cref="ImportedFileData"/>.</param>
        /// <returns>Returns <see cref="DataTableManager"/>.</returns>
        protected DataTableManager CreateDataTableManager(ImportedFileData fileData) {
            var columnCount = fileData.ColumnCount;
            // Extra columns are dropped, not rejected. This is only an information message, so the
            // import can continue.
            if (MaxColumn < columnCount) {
                ImportErrorInfosHelper.AddInformationMessage(ImportSettingErrorInfos, ImportPointInfo.OverColumns, TranslateKeyFormter.ConvertArgumentFormat(TranslateKeyFormter.ToTransOption("MSG_CsvColumnLimit"), new string[] { $"{MaxColumn}" }));
                columnCount = MaxColumn;
            }
            var manager = new DataTableManager() {
                Table = DataTableManager.CreateDataTable(fileData, columnCount),
            };
            return manager;
        }
        /// <summary>
        /// Tries calculation.
        /// </summary>
        /// <param name="errorInfo">Error information of <see cref="ImportErrorInfos"/>.</param>
        /// <param name="calcAction">Calculation action.</param>
        protected static void TryCalculation(ImportErrorInfos errorInfo, Action calcAction) {
            try {
                // Clears an earlier calculation error only when the action finishes without an
                // exception.
                calcAction();
                errorInfo.RemoveErrorMessage(ImportPointError.CalculationError);
            } catch (Exception ex) {
                // Only overflow and out-of-memory are turned into a user message; any other
                // exception is rethrown unchanged.
                if (ex is OutOfMemoryException || ex is OverflowException) {
                    System.Console.WriteLine("Csv caluculation error.");
                    ImportErrorInfosHelper.AddErrorMessage(errorInfo, ImportPointError.CalculationError, "MSG_CsvCalculationError");
                } else {
                    throw;
                }
            }
        }
        /// <summary>
        /// Validate setting of row number and column numbers.
        /// </summary>
        /// <param name="rowNo">Row number.</param>
        /// <param name="timeColumnNo">Time column number.</param>
        /// <param name="itemColumnNo">Item column number.</param>
        protected void ValidateSetting(int rowNo, int timeColumnNo, int itemColumnNo) { 
            ValidateRowSetting(rowNo);
            // Reports an error when time and item are taken from the same column.
            if (timeColumnNo == itemColumnNo) {
                var errorMessage = TranslateKeyFormter.ConvertArgumentFormat(TranslateKeyFormter.ToTransOption("MSG_CsvColumnWarning"), new string[] { TranslateKeyFormter.ToTransOption(ItemUnitType.Name) });
                ImportErrorInfosHelper.AddErrorMessage(ImportSettingErrorInfos, ImportPointError.SameColumnSelected, errorMessage);
            }
        }
        /// <summary>
        /// Validates row setting.
        /// </summary>
        /// <param name="rowNo">Row number.</param>
        protected void ValidateRowSetting(int rowNo) {
            if (IsLackOfRow(rowNo)) {
                ImportErrorInfosHelper.AddErrorMessage(ImportSettingErrorInfos, ImportPointError.UnderTwoPoint, "MSG_CsvUnderTwoPoint");
            }
        }
        /// <summary>
        /// Gets a value indicating whether the imported file data has lacked data row,
        /// line contents to the specified setting number.
        /// </summary>
        /// <param name="rowNo">Specified row number.</param>
        /// <returns>True if lacked data row, otherwise false.</returns>
        bool IsLackOfRow(int rowNo) {
            // Counts as lacking when the table has no row at or after rowNo. For example, 10 rows
            // and rowNo 10 gives 0, which is lacking.
            return DataTableManager.Table.Rows.Count - rowNo < 1;
        }
        /// <summary>
        /// Registers the error and messages of unmatched section time.
        /// </summary>
        /// <param name="tortalTime">Tortal time which calculates from selected time values.</param>
        protected void RegisterUnmatchSectionTime(StandardValue tortalTime) {
            // Nothing is checked when no section time is present.
            sectionTime.Match(
                () => { return; },
                val => {
                    // tortalTime is minus when import opera file. (Error)
                    // if the RUN file has IDLE time that is minus.
                    // LogViewer has IDLE time, CSV files not.
                    if (!CalcTolerance.ToleranceValueOrNot(tortalTime.Value, val.Value)) {
                        var message = TranslateKeyFormter.ConvertArgumentFormat(TranslateKeyFormter.ToTransOption("MSG_UnMatchSectionTime"), new string[] { $"{val.Value}" });
                        ImportErrorInfosHelper.AddErrorMessage(ImportSettingErrorInfos, ImportPointError.UnmatchSectionTime, message);
                    } else {
                        ImportSettingErrorInfos.RemoveErrorMessage(ImportPointError.UnmatchSectionTime);
                    }
                }
            );
        }
        /// <summary>
        /// Adds the error to the grid.
        /// </summary>
        /// <param name="type">Error type.</param>
        /// <param name="message">Error message.</param>
        /// <param name="rowIndex">Row index.</param>
        /// <param name="columnIndex">Column index.</param>
        /// <param name="status">Cell status.</param>
        protected void AddError(ImportPointError type, string message, int rowIndex, int columnIndex, CellStatus status) {
            // Adds the message and marks the offending cell, so the grid can highlight it.
            ImportErrorInfosHelper.AddErrorMessage(ImportSettingErrorInfos, type, message);
            DataTableManager.CellsStatus.SetStatus(rowIndex, columnIndex, status);
        }
        /// <summary>
        /// Removes the error from the ImportSettingErrors and CellsStatus.
        /// </summary>
        protected void RemoveError() {
            // Clears all import setting errors and every cell status before a new validation pass,
            // so errors from an earlier setting do not remain.
            ImportSettingErrorInfos.RemoveAllErrors();
            DataTableManager.CellsStatus.Clear();
        }
        #endregion
        #region privateMethods
        /// <summary>
        /// Abstracts input after data setting finished.
        /// </summary>
        /// <param name="fileData">Imported file data.</param>
        /// <param name="userSetting">User setting of <see cref="IImportUserSetting"/>.</param>
        /// <param name="mechanismType">Type of mechanism.</param>
        protected abstract ImportSettingAbs CreateImportData(ImportedFileData fileData, IImportUserSetting userSetting, MechanismType mechanismType);
        #endregion
        #region Field
        readonly Option<StandardValue> sectionTime;
        #endregion
    }
}
