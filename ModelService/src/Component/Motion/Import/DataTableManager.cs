/*
 * Turns imported file rows into a DataTable and keeps a per-cell status overlay for the grid.
 * CreateDataTable builds the table. The caller assigns it to Table before UpdateRowStatus, which
 * reads Table's column count. CellsStatus stores statuses keyed by row and column and raises
 * PropertyChanged for TargetCells after each change.
 */
using SyneRia;
using SyneRia.Collections;
using SyneRia.Drawing;
using BrareTra.C1Controls;
using BrareTraService.Chart;
using BrareTraService.Component;
using GalaSoft.MvvmLight;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace ModelService.Component.Motion.Import
{
    public class DataTableManager
    {
        public DataTable Table { get; set; }
        public CellsStatus CellsStatus { get; } = new CellsStatus();

        public void UpdateRowStatus(int startingRow)
        {
            // Marks every cell of rows 0 to startingRow - 1 as Prohibited; for example,
            // startingRow 3 with 5 columns sets 15 cells. Statuses that are already set are not
            // cleared first.
            CellsStatus.SetStatusRange(startingRow, Table.Columns.Count, CellStatus.Prohibited);
        }

        public static DataTable CreateDataTable(ImportedFileData fileData, int importColumnNumber)
        {
            var dataTable = new DataTable();
            for (int i = 0; i < importColumnNumber; i++)
            {
                // No ColumnName is given, so DataTable names the columns Column1, Column2 and so
                // on, with string as their type; the header text goes only to Caption. ElementAt
                // throws if the file has fewer headers than importColumnNumber.
                var column = new DataColumn() { Caption = fileData.ColumnHeaders.ElementAt(i) };
                dataTable.Columns.Add(column);
            }

            foreach (var row in fileData.Rows)
            {
                DataRow dataRow = dataTable.NewRow();
                // Values past importColumnNumber are dropped.
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    // 行が列数より少ない場合は、空文字の扱いになる                     
                    if (i < row.Count())
                    {
                        dataRow[i] = row[i];
                    }
                }
                dataTable.Rows.Add(dataRow);
            }

            return dataTable;
        }
    }

    public class CellsStatus : ICellStatus, INotifyPropertyChanged
    {
        public CellsStatus()
        {
            TargetCells = new MultiIndexDictionary<int, CellStatus>();
        }

        public MultiIndexDictionary<int, CellStatus> TargetCells { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public CellStatus GetStatus(int row, int col)
        {
            // Cells without an entry read as Normal.
            return TargetCells.TryGetValue(row, col, out CellStatus status) ? status : CellStatus.Normal;
        }
        public void SetStatus(int row, int col, CellStatus status)
        {
            TargetCells.Add(row, col, status);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TargetCells)));
        }

        /// <summary>
        /// Both bounds are counts, not indexes, and one notification covers the whole range.
        /// </summary>
        public void SetStatusRange(int maxRow, int maxColumn, CellStatus status)
        {
            for (int row = 0; row < maxRow; row++)
            {
                for (int col = 0; col < maxColumn; col++)
                {
                    TargetCells.Add(row, col, status);
                }
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TargetCells)));
        }

        public void Clear()
        {
            // Swaps in a new dictionary instead of emptying the old one, so code still holding the
            // previous TargetCells keeps its entries.
            TargetCells = new MultiIndexDictionary<int, CellStatus>();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TargetCells)));
        }
    }
}
