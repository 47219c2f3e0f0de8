/*
 * Builds one row of the result list from a calculation result. The base constructor walks the
 * column infos of ResultListInfo and creates one typed cell value per column, keyed by column
 * name. It reads each raw value from the result by that name and converts numeric values into
 * their column's unit. RegisterEvent wires the row's Select and Fix cells to callbacks supplied by
 * the caller, and UnregisterEvent detaches them. ResultItem supplies the application-wide column
 * list and takes messages, plot data and calculation-process views from a CalculationResult.
 */
using SyneRia;
using SyneRia.Core;
using SyneRia.Extensions.Object;
using GalaSoft.MvvmLight;
using ModelService.Calculation;
using ModelService.Component.Mechanism;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System;

namespace ModelService.Component.Result
{
    public abstract class ResultItemAbs : ObservableObject
    {
        public IDictionary<string, IResultValue> ColumnValues { get; private set; }
        public MotorizeCommonKeyAbs MotorizeKey { get; protected set; }
        /// <summary>
        /// These three accessors assume the column list includes the Select, Fix and Result
        /// columns; a missing key or a cell of another type throws.
        /// </summary>
        public SelectValue Select
        {
            get
            {
                return (SelectValue)ColumnValues[ResultList.Select];
            }
        }

        public FixValue Fix
        {
            get
            {
                return (FixValue)ColumnValues[ResultList.Fix];
            }
        }

        public ResultValue Result
        {
            get
            {
                return (ResultValue)ColumnValues[ResultList.Result];
            }
        }

        private bool _hiddenSelect;
        public bool HiddenSelect
        {
            get
            {
                return _hiddenSelect;
            }
            set
            {
                Set(ref _hiddenSelect, value);
            }
        }

        private bool _hiddenFix;
        public bool HiddenFix
        {
            get
            {
                return _hiddenFix;
            }
            set
            {
                Set(ref _hiddenFix, value);
            }
        }

        private int _hiddenOrder;
        public int HiddenOrder
        {
            get
            {
                return _hiddenOrder;
            }
            set
            {
                Set(ref _hiddenOrder, value);
            }
        }

        public CalculationProcess CalculationProcess { get; protected set; }
        public IEnumerable<string> WarningMessages { get; protected set; }
        public bool HasWarningMessages
        {
            get
            {
                // Null messages count as none.
                if (WarningMessages == null) return false;

                return WarningMessages.Any();
            }
        }
        public IEnumerable<string> InfoMessages { get; protected set; }
        public Lazy<StandardValuePointsMap<SpecificationType>> PlotDatas { get; protected set; }
        public Action OnSelectChanged { get; private set; }
        public Action OnFixChanged { get; private set; }

        /// <summary>
        /// columns must contain an entry for every column name in the list, and column types not
        /// handled below get no cell at all. This reads ResultListInfo, which a subclass overrides,
        /// before the subclass constructor body runs, so the override must not depend on the
        /// subclass's own fields.
        /// </summary>
        protected ResultItemAbs(IDictionary<string, ResultColumn> columns, ICalculationResult result, string toolTip)
        {
            ColumnValues = new Dictionary<string, IResultValue>();
            foreach (var columnInfo in this.ResultListInfo.ResultColumnInfos)
            {
                switch (columnInfo.ColumnType)
                {
                    case ColumnType.Select:
                        ColumnValues.Add(columnInfo.Name, new SelectValue(columns[columnInfo.Name], false, toolTip));
                        break;
                    case ColumnType.Fix:
                        ColumnValues.Add(columnInfo.Name, new FixValue(columns[columnInfo.Name], false, toolTip));
                        break;
                    case ColumnType.Result:
                        ColumnValues.Add(columnInfo.Name, new ResultValue(columns[columnInfo.Name], (Result)result.GetPropertyValue(columnInfo.Name)));
                        break;
                    case ColumnType.MotorKind:
                        ColumnValues.Add(columnInfo.Name, new MotorKindValue(columns[columnInfo.Name], (MotorKind)result.GetPropertyValue(columnInfo.Name)));
                        break;
                    case ColumnType.Motor:
                        // The Motor cell needs the motorize key, so this case requires result to
                        // be a CalculationResult.
                        ColumnValues.Add(columnInfo.Name, new MotorValue(columns[columnInfo.Name], (string)result.GetPropertyValue(columnInfo.Name), ((CalculationResult)result).MotorizeKey));
                        break;
                    case ColumnType.Text:
                        ColumnValues.Add(columnInfo.Name, new TextValue(columns[columnInfo.Name], (string)result.GetPropertyValue(columnInfo.Name)));
                        break;
                    case ColumnType.Numeric:
                        // A missing numeric value becomes a null cell value; otherwise the
                        // standard value is converted from its unit type into the column's current
                        // Unit.
                        var numInfo = (NumericInfo)result.GetPropertyValue(columnInfo.Name);
                        ColumnValues.Add(columnInfo.Name, new NumericValue(columns[columnInfo.Name], numInfo == null ? default(decimal?) : ResultItemHelper.ConvertFromStandardValue(numInfo.Value, numInfo.UnitType, ((NumericColumn)columns[columnInfo.Name]).Unit)));
                        break;
                    case ColumnType.DataBar:
                        var dataBarInfo = (DataBarInfo)result.GetPropertyValue(columnInfo.Name);
                        // Maximum, result and extra messages stay null when the column has no
                        // data-bar info.
                        ColumnValues.Add(columnInfo.Name, new DataBarValue(columns[columnInfo.Name],
                            dataBarInfo == null ? default(decimal?) : ResultItemHelper.ConvertFromStandardValue(dataBarInfo.Value, dataBarInfo.UnitType, ((DataBarColumn)columns[columnInfo.Name]).Unit),
                            dataBarInfo?.Maximum, dataBarInfo?.Result,
                            CreateMessage(columnInfo, dataBarInfo),
                            dataBarInfo != null ? dataBarInfo.AddMessage.ToArray() : null));
                        break;
                    // Takes the same inputs as a data-bar cell, wrapped in a DisplayOnNgValue
                    // instead.
                    case ColumnType.DisplayOnNgDataBar:
                        var dispInfo = (DataBarInfo)result.GetPropertyValue(columnInfo.Name);
                        ColumnValues.Add(columnInfo.Name, new DisplayOnNgValue(columns[columnInfo.Name],
                            dispInfo == null ? default(decimal?) : ResultItemHelper.ConvertFromStandardValue(dispInfo.Value, dispInfo.UnitType, ((DataBarColumn)columns[columnInfo.Name]).Unit),
                            dispInfo?.Maximum, dispInfo?.Result,
                            CreateMessage(columnInfo, dispInfo),
                            dispInfo != null ? dispInfo.AddMessage.ToArray() : null));
                        break;
                    default:
                        break;
                }
            }
        }

        protected abstract ResultListInfo ResultListInfo { get; }

        /// <summary>
        /// Replaces the cell rather than changing it, reusing its column, so code holding the old
        /// cell keeps the old name. The RegenerativeOption entry must already exist.
        /// </summary>
        public void UpdateRegenerativeOptionName(string optionName)
        {
            ColumnValues[ResultList.RegenerativeOption] = new TextValue(ColumnValues[ResultList.RegenerativeOption].Column, optionName);
        }

        /// <summary>
        /// Any property change on the Select or Fix cell calls the matching callback, whatever the
        /// property. Both callbacks must be non-null, and calling this twice subscribes twice.
        /// </summary>
        public void RegisterEvent(Action onSelectChanged, Action onFixChanged)
        {
            OnSelectChanged = onSelectChanged;
            Select.PropertyChanged += OnSelectPropertyChanged;
            OnFixChanged = onFixChanged;
            Fix.PropertyChanged += OnFixPropertyChanged;
        }

        /// <summary>
        /// The stored callbacks are kept; only the subscriptions are removed.
        /// </summary>
        public void UnregisterEvent()
        {
            Fix.PropertyChanged -= OnFixPropertyChanged;
            Select.PropertyChanged -= OnSelectPropertyChanged;
        }

        /// <summary>
        /// Message keys come from the error reason when one is given, otherwise from the column
        /// name. For example, a column Torque with no reason yields MSG_TorqueWarning and
        /// MSG_TorqueNg, which are passed with the result to ResultItemHelper.ToMessage. No info
        /// means no message.
        /// </summary>
        private static string CreateMessage(ResultColumnInfo info, DataBarInfo dataBarInfo)
        {
            if (!string.IsNullOrEmpty(dataBarInfo?.ErrorReason))
            {
                return dataBarInfo != null ? ResultItemHelper.ToMessage(dataBarInfo.Result, $"MSG_{dataBarInfo.ErrorReason}Warning", $"MSG_{dataBarInfo.ErrorReason}Ng") : null;
            }
            else
            {
                return dataBarInfo != null ? ResultItemHelper.ToMessage(dataBarInfo.Result, $"MSG_{info.Name}Warning", $"MSG_{info.Name}Ng") : null;
            }
        }

        private void OnSelectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnSelectChanged();
        }

        private void OnFixPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnFixChanged();
        }
    }

    public class ResultItem : ResultItemAbs
    {
        private MotorizeAxisKeyAbs _motorizeAxisKey;
        public HierarchicalCalculationProcess HierarchicalCalculationProcess { get; }
        public MultiAxisCalculationSource MultiCalcSource { get; }

        /// <summary>
        /// The tool-tip key is handed to the Select and Fix cells.
        /// </summary>
        public ResultItem(IDictionary<string, ResultColumn> columns, CalculationResult result) : base(columns, result, "Tooltip_FixSelection_Results")
        {
            MotorizeKey = result.MotorizeKey;

            ((NumericColumn)columns[ResultList.MotorCapacity]).UpdateUnit(result.MotorCapacityUnit);
            ((NumericColumn)columns[ResultList.DriveCapacity]).UpdateUnit(result.DriveCapacityUnit);

            this.CalculationProcess = new CalculationProcess(result.CalcHistory, result.CanShowCalculateProcess);
            // Pole is wrapped as an Option holding the pole count as an int only when result.Pole
            // has a value.
            this.HierarchicalCalculationProcess = new HierarchicalCalculationProcess(result.CalcHistory, result.MechanismType, Option.AsOption(result.Pole != null, () => (int)result.Pole.Value), result.CanShowCalculateProcess);

            this.WarningMessages = result.WarningMessages;
            this.InfoMessages = result.InfoMessages;
            // The same Lazy instance is shared with the result, so the plot data is evaluated once
            // for both.
            this.PlotDatas = result.PlotDatas;
            this.MultiCalcSource = result.MultiAxisCalcSource;
        }

        protected override ResultListInfo ResultListInfo
        {
            get
            {
                // Every ResultItem uses the shared application-wide column list.
                return ApplicationInfo.ResultListInfo;
            }
        }

        /// <summary>
        /// Cached on first read. If MotorizeKey is not a MotorizeAxisKeyAbs, the result is null and
        /// the cast is tried again on each read.
        /// </summary>
        public MotorizeAxisKeyAbs MotorizeAxisKey
        {
            get
            {
                if (_motorizeAxisKey == null)
                {
                    _motorizeAxisKey = MotorizeKey as MotorizeAxisKeyAbs;
                }
                return _motorizeAxisKey;
            }
        }
    }
}
