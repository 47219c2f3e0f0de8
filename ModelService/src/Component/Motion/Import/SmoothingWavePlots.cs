using System.Collections.Generic;
using System.Windows;
using BrareTraService.Chart;

namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// 取込み・平滑化グラフの波形
    /// </summary>
    public class SmoothingWavePlots : WavePlots
    {
        public SmoothingWavePlots(IEnumerable<string> items)
            : base(items)
        {
        }

        /// <summary>
        /// Replaces the points of the given waves; the other waves keep theirs.
        /// </summary>
        public void ResetPoints(IDictionary<string, IEnumerable<Point>> pointsMap)
        {
            Reset(pointsMap);
        }
    }
}
