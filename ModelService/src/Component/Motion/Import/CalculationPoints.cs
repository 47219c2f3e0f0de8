using System.Collections.Generic;
using System.Linq;
using SyneRia.Drawing;

namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// 取り込んだ点列と、平滑化（ノイズ除去・間引き）後の点列（表示単位）
    /// </summary>
    public class CalculationPoints
    {
        public IEnumerable<PointM> ImportedPoints { get; private set; } = Enumerable.Empty<PointM>();

        public IEnumerable<PointM> SmoothedPoints { get; private set; } = Enumerable.Empty<PointM>();

        /// <summary>
        /// New imported points also become the smoothed points until they are smoothed.
        /// </summary>
        public void SetImportedPoints(IEnumerable<PointM> points)
        {
            ImportedPoints = points.ToList();
            SmoothedPoints = ImportedPoints;
        }

        public void SetSmoothedPoints(IEnumerable<PointM> points)
        {
            SmoothedPoints = points.ToList();
        }
    }
}
