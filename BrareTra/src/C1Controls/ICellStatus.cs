#region using ...
using SyneRia.Collections;
using System.ComponentModel;
#endregion
namespace BrareTra.C1Controls
{
    /// <summary>
    /// 定义单元格的状态
    /// </summary>
    public interface ICellStatus : INotifyPropertyChanged
    {
        /// <summary>
        /// 目标单元格
        /// </summary>
        MultiIndexDictionary<int, CellStatus> TargetCells { get; }

        /// <summary>
        /// 获取单元格的状态
        /// </summary>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        CellStatus GetStatus(int row, int col);

        /// <summary>
        /// 设置单元格的状态
        /// </summary>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        /// <param name="status">状态</param>
        void SetStatus(int row, int col, CellStatus status);
    }
}
