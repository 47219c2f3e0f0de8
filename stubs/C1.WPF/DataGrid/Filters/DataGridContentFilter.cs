// Stand-in for ComponentOne (C1.WPF.DataGrid.Filters): a plain stand-in deriving from
// ContentControl.
using System;
using System.Windows.Controls;

namespace C1.WPF.DataGrid.Filters
{
    /// <summary>
    /// A column filter whose user interface is its content.
    /// </summary>
    public class DataGridContentFilter : ContentControl, IDataGridFilter
    {
        /// <summary>
        /// Raised when the filter the content sets changes.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs<DataGridFilterState>> FilterChanged;
    }
}
