using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareTraService
{
    /// <summary>
    /// The column headers of a list together with a getter of its current rows.
    /// </summary>
    public class HeaderDefinitions
    {
        private readonly IList<CustomColHeaderAbs> _columns;

        private readonly Func<IEnumerable<CustomRowHeader>> _rowsGetter;

        /// <summary>
        /// The columns are copied in the given order. The rows are read through the getter each
        /// time, so a replaced row collection is seen.
        /// </summary>
        public HeaderDefinitions(IEnumerable<CustomColHeaderAbs> columns, Func<IEnumerable<CustomRowHeader>> rowsGetter)
        {
            _columns = columns.ToList();
            _rowsGetter = rowsGetter;
        }

        /// <summary>
        /// The header of the column at the given index.
        /// </summary>
        public CustomColHeaderAbs this[int column] => _columns[column];
    }
}
