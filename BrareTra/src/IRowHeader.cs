using System.Windows;
using System.Windows.Controls;
using C1.WPF.FlexGrid;

namespace BrareTra
{
    /// <summary>
    /// 定义行头
    /// </summary>
    public interface IRowHeader
    {
        /// <summary>
        /// 创建行头
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="bdr"></param>
        /// <param name="rng"></param>
        void CreateRowHeaderContent(C1FlexGrid grid, Border bdr, CellRange rng);
    }
}
