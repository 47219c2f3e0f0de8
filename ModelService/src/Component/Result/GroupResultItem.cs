/*
 * Wraps a group calculation result as a result item: the constructor copies the result's motorize
 * group key, warning and info messages, plot data, energy-saving info and calculation source into
 * properties. It also builds a CalculationProcess from the result's history and its show flag.
 */
using System;
using System.Collections.Generic;
using ModelService.Calculation;
using ModelService.Component.Unit;

namespace ModelService.Component.Result {
    public class GroupResultItem : ResultItemAbs {

        public GroupResultItem(IDictionary<string,ResultColumn> columns,GroupCalculationResult result)
            : base(columns,result,"Tooltip_FixSelection_GroupResults") {

            MotorizeKey = result.MotorizeGroupKey;

            // Passes the result's flag on, so the process is marked whether it may be shown.
            CalculationProcess = new CalculationProcess(result.CalcHistory,result.CanShowCalculateProcess);

            WarningMessages = result.WarningMessages;
            InfoMessages = result.InfoMessages;

            PlotDatas = result.PlotDatas;

            // The Lazy is shared, not evaluated here; the energy-saving list is built only when
            // Value is first read.
            EnergySavingInfos = result.EnergySavingInfos ;

            CalculationSource = result.CalculationSource;
        }

        protected override ResultListInfo ResultListInfo {
            get { return ApplicationInfo.GroupResultListInfo; }
        }

        public Lazy<IEnumerable<EnergySavingInfo>> EnergySavingInfos { get; }

        public MultiAxisCalculationSource   CalculationSource { get; }

    }
}
