using C1.WPF.FlexGrid;
using GalaSoft.MvvmLight;
using System;
using System.Windows;

namespace BrareTraService
{
    /// <summary>
    /// Base of one column header of a list whose headers span several rows. The first header row
    /// shows Name; each further row shows the object GetRowObject returns for it.
    /// </summary>
    public abstract class CustomColHeaderAbs : ObservableObject
    {
        private bool _isVisible;
        private bool _isPrintTarget;
        private Column _column;

        /// <summary>Caption of the header (a translation key or caption text).</summary>
        public abstract String Name { get; }

        /// <summary>Identifier of the column.</summary>
        public abstract String ID { get; }

        /// <summary>Width of the column in device-independent pixels.</summary>
        public abstract Double Width { get; set; }

        /// <summary>Number of header rows this column uses.</summary>
        public abstract Int32 RowCount { get; }

        /// <summary>
        /// Returns the object shown in the given header row.
        /// </summary>
        public abstract Object GetRowObject(Int32 row);

        /// <summary>Whether the column is shown; the grid column follows it.</summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                Set(ref _isVisible, value);
                if (_column != null)
                {
                    _column.Visible = value;
                }
            }
        }

        /// <summary>Whether the column is printed.</summary>
        public bool IsPrintTarget
        {
            get { return _isPrintTarget; }
            set { Set(ref _isPrintTarget, value); }
        }

        /// <summary>
        /// The grid column of this header. It is made on first use with the current Width and
        /// IsVisible.
        /// </summary>
        public Column Column
            => _column ?? (_column = new Column { Width = new GridLength(Width), Visible = IsVisible });
    }
}
