using System.Windows;
using C1.WPF.FlexGrid;

namespace BrareTra
{
    /// <summary>
    /// 接口循序单元格的资源
    /// </summary>
    public interface ICellContent
    {
        /// <summary>
        /// 创建单元格资源
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="rng"></param>
        /// <returns></returns>
        UIElement CreateCellContent(C1FlexGrid grid, CellRange rng);

        /// <summary>
        /// 创建单元格的编辑器
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="rng"></param>
        /// <returns></returns>
        UIElement CreateCellContentEditor(C1FlexGrid grid, CellRange rng);
    }
}
