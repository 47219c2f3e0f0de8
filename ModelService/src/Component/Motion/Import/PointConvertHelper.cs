/*
 * Extension helpers that turn the string cells of an imported DataTable into decimal PointM
 * series. They also convert point series for smoothing, thinning, unit conversion and display. The
 * table builders take 1-based column numbers and cast and trim each cell as a string. Those
 * written with yield run lazily, so the table is read only when the result is enumerated.
 * Filtering, decimation, constant segments and differentiation are delegated to WaveformMath, and
 * the display helpers turn decimals into double WPF Points.
 */
using SyneRia;
using SyneRia.Core;
using SyneRia.Drawing;
using SyneRia.Extensions;
using BrareTraService.Chart;
using BrareTraService.Component;
using ModelService.Mathematics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using ModelService.Component.Unit;
using ModelService.Component.Motion;

namespace ModelService.Component.Motion.Import
{
    public static class PointConvertHelper
    {
        /// <summary>
        /// rowNo is the zero-based first row to read; both coordinates come from the given columns.
        /// </summary>
        public static IEnumerable<PointM> CreatePoints(this DataTable table, int timeColumn, int itemColumn, int rowNo)
        {
            for (int i = rowNo; i < table.Rows.Count; i++)
            {
                var data = table.Rows[i].ItemArray;
                yield return new PointM(((string)data[timeColumn - 1]).Trim().ParseToLocaleDecimal(NumberStyles.Number), ((string)data[itemColumn - 1]).Trim().ParseToLocaleDecimal(NumberStyles.Number));
            }
        }

        public static IEnumerable<PointM> CreateIntervalPoints(this DataTable table, decimal interval, int itemColumn, int rowNo)
        {
            // X is generated from zero in equal steps: interval 0.5 over three rows gives 0, 0.5
            // and 1.0.
            var time = 0m;
            for (int i = rowNo; i < table.Rows.Count; i++)
            {
                var data = table.Rows[i].ItemArray;
                yield return new PointM(time, ((string)data[itemColumn - 1]).Trim().ParseToLocaleDecimal(NumberStyles.Number));
                time += interval;
            }
        }
        public static IEnumerable<PointM> CreateLogViewerPoints(this DataTable table, int timeColumn, int speedColumn, decimal factor, Func<string, Option<decimal>> parser)
        {
            var timeValue = 0m;
            // Unlike the other builders, this reads every row from the first, with no starting
            // row. The time column holds intervals that are summed, so X is a running total: 10,
            // 10 and 10 give 10, 20 and 30.
            foreach (DataRow row in table.Rows)
            {
                var data = row.ItemArray;
                timeValue += ((string)data[timeColumn - 1]).Trim().ParseToLocaleDecimal(NumberStyles.Number);
                yield return CreateLogViewerPoint(((string)data[speedColumn - 1]).Trim(), timeValue, factor, parser);
            }
        }

        private static PointM CreateLogViewerPoint(string value, decimal time, decimal factor, Func<string, Option<decimal>> parser)
        {
            var res = new PointM();

            // When the parser returns no value, the point stays the parameterless PointM, so the
            // sequence still has one point per row.
            var x = parser(value);
            x.Match(
                () => { },
                (v) => { res = new PointM(time, v * factor); });

            return res;
        }

        public static IEnumerable<PointM> CreateNoiseCutPoints(this IEnumerable<PointM> points, decimal hz, decimal interval)
        {
            return WaveformMath.ZeroPhaseFilter(points, hz, interval);
        }

        public static IEnumerable<PointM> CreateThinningPoints(this IEnumerable<PointM> points, int pointCount)
        {
            return WaveformMath.Decimating(points, pointCount);
        }

        /// <summary>
        /// 内部の負荷計算用標準単位の値(Standardではない他の単位になっていることもある)をStandard値のPointに変換
        /// </summary>
        public static IEnumerable<StandardValuePoint> ToStandardValuePoints(this IEnumerable<PointM> points, UnitTypeProvider timeUnitProvider, UnitTypeProvider itemUnitProvider)
        {
            // Both units are read when enumeration starts, not when the method is called, because
            // the iterator body runs lazily.
            var iUnit = itemUnitProvider.SelectedUnit;
            var iTime = timeUnitProvider.SelectedUnit;
            foreach (var point in points)
            {
                var x = iTime.ConvertToStandardValue(point.X);
                var y = iUnit.ConvertToStandardValue(point.Y);
                yield return new StandardValuePoint(x, y);
            }
        }

        public static IEnumerable<Point> ToDisplayPoints(this IEnumerable<PointM> points)
        {
            return points.Select(s => new Point((double)s.X, (double)s.Y));
        }

        public static IEnumerable<Point> ToConstantSegment(this IEnumerable<PointM> points)
        {
            return WaveformMath.ToConstantSegment(points.ToDisplayPoints());
        }

        public static IEnumerable<Point> ToAccelerationPoints(this IEnumerable<PointM> points, UnitTypeProvider timeUnitProvider, UnitTypeProvider itemUnitProvider)
        {
            var standardValuePoints = ToStandardValuePoints(points, timeUnitProvider, itemUnitProvider);
            // Differentiates in standard units, then converts X and Y back through the selected
            // units. The Select reads SelectedUnit for each point as the result is enumerated.
            var acceleratePoints = WaveformMath.DifferentialSegment(standardValuePoints, new StandardValue(1));
            return acceleratePoints.Select(s => new Point(
                (double)timeUnitProvider.SelectedUnit.ConvertFromStandardValue(s.X),
                (double)itemUnitProvider.SelectedUnit.ConvertFromStandardValue(s.Y)));
        }

        public static bool ValidateInterval(this IEnumerable<PointM> points, out decimal interval)
        {
            interval = 0;
            var times = points.Select((v, i) => i);
            // Fewer than two points return false with interval left at 0.
            if (!times.Any(i => i > 0))
                return false;

            var itemList = points.ToList();
            var firstInterval = itemList[1].X - itemList[0].X;
            // Each gap is compared with the first by exact decimal equality. X values 0, 1, 2, 4
            // fail at the last gap, where 2 differs from 1.
            for (int i = 1; i < itemList.Count - 1; i++)
            {
                var secondInterval = itemList[i + 1].X - itemList[i].X;
                if (firstInterval != secondInterval)
                {
                    return false;
                }
            }

            interval = firstInterval;
            return true;
        }
    }
}
