using System.Linq;

namespace ModelService.Component.MModel {
    /// <summary>
    /// 电机系列项目解决方案 类信息
    /// </summary>
    public static class MotorSeriesAbsHelper {
        /// <summary>
        /// 获取 电机系列对应的集合
        /// </summary>
        public static MotorSeriesCollection GetMotorSeriesCollection(this MotorSeriesAbs self) =>
            ApplicationInfo.SvMotorCollection.FirstOrDefault(p => p.SeriesList.Any(s => s.SeriesName == self.SeriesName));
    }
}
