/*
 * Estimates a Y value for any X from a series of plot points by linear interpolation, or by
 * extrapolation from the two outermost points when X falls outside the series. The points are
 * indexed once and cached, so the neighbour search can step to adjacent points by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia.EnumerableExt;

namespace ModelService.Component.MModel
{
    [DataContract(Namespace = "")]
    public class LinearAppro
    {
        [DataMember(Order = 1)]
        public IEnumerable<PlotDatum> PlotData { get; private set; }

        IndexItem<PlotDatum>[] plotItems = null;
        /// <summary>
        /// Built from PlotData on first access and reused afterwards, so later changes to the
        /// enumeration are not seen.
        /// </summary>
        IndexItem<PlotDatum>[] PlotItems
        {
            get
            {
                if (plotItems == null)
                {
                    plotItems = PlotData.Indexed().ToArray();
                }

                return plotItems;
            }
        }

        public LinearAppro(IEnumerable<PlotDatum> plotData)
        {
            this.PlotData = plotData;
        }

        /// <summary>
        /// 按线性插值计算 Y 值。
        /// </summary>
        /// <param name="source">X 值</param>
        /// <returns></returns>
        public decimal GetYValue(decimal source)
        {
            // Both searches assume the points are sorted by ascending X; min is the last point at
            // or below source, max the first at or above it.
            var min = PlotItems.LastOrDefault(x => x.Item.XValue.Value <= source);
            var max = PlotItems.FirstOrDefault(x => x.Item.XValue.Value >= source);

            // When source lies past the last X, the last two points are used, which requires at
            // least two points.
            if (max.Item == null)
            {
                max = min;
                min = PlotItems[min.Index - 1];
            }
            else if (min.Item == null)
            {
                min = max;
                max = PlotItems[min.Index + 1];
            }

            // An exact hit makes min and max the same point, and this check also prevents division
            // by zero.
            if (min.Item.XValue.Value == max.Item.XValue.Value)
            {
                return min.Item.YValue;
            }

            // 簡單估計的方法！
            var f = (max.Item.YValue - min.Item.YValue) / (max.Item.XValue.Value - min.Item.XValue.Value);

            // Example: points (0,10) and (2,20) give f = 5, so source 1 yields 15 and source 3
            // yields 25.
            return (source - min.Item.XValue.Value) * f + min.Item.YValue;
        }

        /// <summary>
        /// 是否在取值区间内。
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public bool FittingRange(decimal time)
        {
            // 在最小值和最大值之间（收尾结尾）。
            var min = PlotData.First();
            var max = PlotData.Last();

            // Only the first and last points are checked, so the range check relies on the same
            // ascending order.
            if ((min.XValue.Value <= time && max.XValue.Value >= time) ||
                 min.XValue.FittingRange(time))
            {
                return true;
            }

            // 右边界。
            return max.XValue.FittingRange(time);
        }
    }
}
