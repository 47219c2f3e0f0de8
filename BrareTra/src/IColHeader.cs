using System.Windows.Controls;
using C1.WPF.FlexGrid;

namespace BrareTra
{
    /// <summary>
    /// 定义列头的内容
    /// </summary>
    public interface IColHeader
    {
        /// <summary>
        /// 创建列头
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="bdr"></param>
        /// <param name="rng"></param>
        void CreateColumnHeaderContent(C1FlexGrid grid, Border bdr, CellRange rng);
    }
}
