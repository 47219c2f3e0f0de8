/*
 * Converts C1 DataGrid filter and sort state to and from FilterState and SortState records.
 * Columns are identified by Name, and enum values become strings through GetEnumName. Those
 * strings are read back with Parse<T>, so a saved state can be reapplied to a grid's column
 * collection.
 */
namespace Views.Result.View
{
    using C1.WPF.DataGrid;
    using ModelService.Component.Result;
    using SyneRia.Extensions;
    using System.Collections.Generic;
    using System.Linq;

    public static class ResultListDataGridHelper
    {
        #region Filter 관련
        /// <summary>
        /// Produces one FilterState per column, including columns with no filter; ToArray takes the
        /// snapshot immediately instead of leaving a deferred query over live columns.
        /// </summary>
        public static IEnumerable<FilterState> ToFilterStates(this DataGridColumn[] self)
        {
            return self.Select(column => new FilterState(column.Name, column.FilterState.FilterInfo.ToFilterInfos())).ToArray();
        }
        /// <summary>
        /// Each entry keeps combination, operation and type as enum-name strings, while Value
        /// passes through unchanged.
        /// </summary>
        public static List<FilterInfo> ToFilterInfos(this List<DataGridFilterInfo> self)
        {
            return self.Select(filterInfo => new FilterInfo(filterInfo.FilterCombination.GetEnumName(), filterInfo.FilterOperation.GetEnumName(), filterInfo.FilterType.GetEnumName(), filterInfo.Value)).ToList();
        }

        // 설정된 ResultGrid의 FilterState 를 이용해 DataGridColumnValue<DataGridFilterState> 배열 생성
        public static DataGridColumnValue<DataGridFilterState>[] ToDataGridColumnValues(this IEnumerable<FilterState> self, DataGridColumnCollection columns)
        {
            // Each state is matched back to its column through the collection's Name indexer, so
            // saved names must match current column names.
            return self.Select(filterState => new DataGridColumnValue<DataGridFilterState>(columns[filterState.Name], new DataGridFilterState() { FilterInfo = filterState.FilterInfo.ToDataGridFilterInfos() })).ToArray();
        }
        /// <summary>
        /// Inverse of ToFilterInfos: each string is parsed back into the matching C1 enum type.
        /// </summary>
        public static List<DataGridFilterInfo> ToDataGridFilterInfos(this List<FilterInfo> self)
        {
            return self.Select(filterInfo => new DataGridFilterInfo() { FilterCombination = filterInfo.FilterCombination.Parse<DataGridFilterCombination>(), FilterOperation = filterInfo.FilterOperation.Parse<DataGridFilterOperation>(), FilterType = filterInfo.FilterType.Parse<DataGridFilterType>(), Value = filterInfo.Value }).ToList();
        }
        #endregion
        #region Sort 관련
        /// <summary>
        /// Saves each column's sort direction as an enum name, paired with the column's Name.
        /// </summary>
        public static IEnumerable<SortState> ToSortStates(this DataGridColumn[] self)
        {
            return self.Select(column => new SortState(column.Name, column.SortState.Direction.GetEnumName())).ToArray();
        }
        /// <summary>
        /// Rebuilds column and direction pairs for the grid, parsing the stored direction strings
        /// back into DataGridSortDirection.
        /// </summary>
        public static DataGridColumnValue<DataGridSortDirection>[] ToDataGridColumnValues(this IEnumerable<SortState> self, DataGridColumnCollection columns)
        {
            return self.Select(sortState => new DataGridColumnValue<DataGridSortDirection>(columns[sortState.Name], sortState.Direction.Parse<DataGridSortDirection>())).ToArray();
        }
        #endregion
    }
}
