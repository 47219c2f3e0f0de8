// Stand-in for ComponentOne (C1.WPF.DataGrid): a plain stand-in.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace C1.WPF.DataGrid
{
    /// <summary>
    /// A column of a C1DataGrid, known by Name.
    /// </summary>
    public class DataGridColumn : DependencyObject
    {
        public string Name { get; set; }

        public object Header { get; set; }

        public Visibility Visibility { get; set; } = Visibility.Visible;

        /// <summary>
        /// Position in the grid's Columns.
        /// </summary>
        public int Index { get; internal set; } = -1;

        public int DisplayIndex { get; set; } = -1;

        public DataGridLength Width { get; set; } = DataGridLength.Auto;

        public double ActualWidth { get; internal set; }

        public bool IsFrozen { get; internal set; }

        /// <summary>
        /// The element showing the header; the stand-in draws no headers, so this is null.
        /// </summary>
        public Control HeaderPresenter { get; internal set; }

        public bool CanUserFilter { get; set; } = true;

        public bool CanUserSort { get; set; } = true;

        public bool CanUserResize { get; set; } = true;

        public bool CanUserMove { get; set; } = true;

        public string FilterMemberPath { get; set; }

        public string SortMemberPath { get; set; }

        public IDataGridFilter Filter { get; set; }

        public DataGridFilterState FilterState { get; internal set; }

        public DataGridSortState SortState { get; } = new DataGridSortState();

        public BindingExpressionBase SetBinding(DependencyProperty dp, BindingBase binding)
        {
            return BindingOperations.SetBinding(this, dp, binding);
        }
    }

    /// <summary>
    /// A column whose cells show CellTemplate.
    /// </summary>
    public class DataGridTemplateColumn : DataGridColumn
    {
        public DataTemplate CellTemplate { get; set; }
    }

    /// <summary>
    /// The columns of a C1DataGrid, also found by Name.
    /// </summary>
    public class DataGridColumnCollection : ObservableCollection<DataGridColumn>
    {
        public DataGridColumn this[string name] => this.FirstOrDefault(c => c.Name == name);

        public bool Contains(string name)
        {
            return this[name] != null;
        }

        protected override void InsertItem(int index, DataGridColumn item)
        {
            base.InsertItem(index, item);
            Renumber();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Index = -1;
            base.RemoveItem(index);
            Renumber();
        }

        private void Renumber()
        {
            for (var i = 0; i < Count; i++)
            {
                this[i].Index = i;
                if (this[i].DisplayIndex < 0)
                {
                    this[i].DisplayIndex = i;
                }
            }
        }
    }
}
