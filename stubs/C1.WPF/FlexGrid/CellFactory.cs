// Stand-in for ComponentOne (C1.WPF.FlexGrid): a plain stand-in.
using System.Windows.Controls;

namespace C1.WPF.FlexGrid
{
    /// <summary>
    /// Creates the content of grid cells.
    /// </summary>
    public class CellFactory
    {
        /// <summary>
        /// Puts the cell's value into the border as text.
        /// </summary>
        public virtual void CreateCellContent(C1FlexGrid grid, Border bdr, CellRange rng)
        {
            bdr.Child = new TextBlock { Text = grid[rng.Row, rng.Column]?.ToString() };
        }
    }

    /// <summary>
    /// Decides which cells are shown merged into one.
    /// </summary>
    public interface IMergeManager
    {
        /// <summary>
        /// The range shown as one cell together with the cell at rng.
        /// </summary>
        CellRange GetMergedRange(C1FlexGrid grid, CellType cellType, CellRange rng);
    }
}
