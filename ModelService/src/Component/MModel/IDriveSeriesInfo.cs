using System.Collections.Generic;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// One series of a drive product, grouped by supply voltage.
    /// </summary>
    public interface IDriveSeriesInfo 
    {
        /// <summary>
        /// 電源電圧
        /// </summary>
        int PowerSupplyVoltage { get; }

        /// <summary>
        /// ドライブがシリーズに所属しているか否か
        /// </summary>
        bool HasDrive { get; }

        /// <summary>
        /// 優先度リスト
        /// </summary>
        PriorityCollection PriorityCollection { get; }

        /// <summary>
        /// シリーズ名称
        /// </summary>
        string SeriesName { get; }

        /// <summary>
        /// ドライブ情報リスト
        /// </summary>
        IEnumerable<IDriveInfo> DriveList { get; }
    }
}
