/*
 * Grid control with two bindable properties, a DataTable and a cell-status object, which the inner
 * C1DataGrid binds to. Columns that the grid generates automatically take their header text from
 * the DataTable column Caption instead of the column name.
 */
using System.Data;
using System.Windows;
using C1.WPF.DataGrid;
using BrareTra.C1Controls;

namespace Views.Motion.View
{
    /// <summary>
    ///     ImportSettingDataGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class ImportSettingDataGrid
    {
        public static readonly DependencyProperty DataTableProperty = DependencyProperty.Register(
            nameof(DataTable), typeof(DataTable), typeof(ImportSettingDataGrid), new PropertyMetadata(null));

        public DataTable DataTable
        {
            get => (DataTable)GetValue(DataTableProperty);
            set => SetValue(DataTableProperty, value);
        }

        public static readonly DependencyProperty CellsStatusProperty = DependencyProperty.Register(
            nameof(CellsStatus), typeof(ICellStatus), typeof(ImportSettingDataGrid), new PropertyMetadata(null));
        
        public ICellStatus CellsStatus
        {
            get => (ICellStatus)GetValue(CellsStatusProperty);
            set => SetValue(CellsStatusProperty, value);
        }

        public ImportSettingDataGrid()
        {
            InitializeComponent();

            // The inner grid's bindings resolve against this control, so values set on DataTable
            // and CellsStatus reach the XAML whatever DataContext the control itself inherits.
            dataGrid.DataContext = this;
        }

        private void dataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            var control = sender as C1DataGrid;
            var view = control.ItemsSource as DataView;
            // Expects ItemsSource to be a DataView. The generated property name is the column
            // name, so a column named "v1" with Caption "Velocity" gets the header "Velocity".
            e.Column.Header = view.Table.Columns[e.Property.Name].Caption;
        }
    }
}
