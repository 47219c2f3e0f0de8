/*
 * Lays children out in equal-width columns and stacks each column top to bottom, dealing children
 * round-robin so child i goes to column i % n. Measure and arrange both walk the same ForEachChild
 * pass. Measure collects each child's bottom edge to report the tallest column, and arrange places
 * each child in its cell. The column count comes from the width divided by ColWidth, so a new
 * ColWidth triggers a fresh measure.
 */
using SyneRia.Extensions;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System;

namespace BrareTra.Controls
{
    public class FillWrapPanel : Panel
    {
        public static readonly DependencyProperty CurrentReadingProperty = DependencyProperty.Register("ColWidth", typeof(double), typeof(FillWrapPanel),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public double ColWidth
        {
            get { return (double)GetValue(CurrentReadingProperty); }
            set { SetValue(CurrentReadingProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var heights = new List<double>();
            ForEachChild(availableSize, (child, x0, y0, x1, y1) => heights.Add(y1));
            // Takes the full offered width, and as height the lowest child bottom across all
            // columns, via MaxOrDefault.
            return new Size(availableSize.Width, heights.MaxOrDefault());
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Runs the same pass with the final size, so the columns are recomputed from the final
            // width, which can differ from the measured one.
            ForEachChild(finalSize, (child, x0, y0, x1, y1) => child.Arrange(new Rect(new Point(x0, y0), new Point(x1, y1))));
            return finalSize;
        }

        /// <summary>
        /// Works out the column count and width. For each column it measures that column's children
        /// at the column width with unlimited height, and hands the action each child's cell as
        /// left, top, right, bottom. Example: width 300, ColWidth 100 and five children give three
        /// 100-wide columns holding children 0 and 3, 1 and 4, and 2.
        /// </summary>
        protected void ForEachChild(Size finalSize, Action<UIElement, double, double, double, double> action)
        {
            var colMax = GetColMax(finalSize.Width);
            var colW = finalSize.Width / colMax;
            for (int col = 1; col <= colMax; col++)
            {
                var children = GetChildren(col, colMax);
                var curX0 = colW * (col - 1);
                var curX1 = colW * col;
                var curY = 0.0;
                foreach (var child in children)
                {
                    child.Measure(new Size(colW, double.PositiveInfinity));
                    var newY = curY + child.DesiredSize.Height;
                    action.Invoke(child, curX0, curY, curX1, newY);
                    curY = newY;
                }
            }
        }

        private IEnumerable<UIElement> GetChildren(int col, int colMax)
        {
            for (var index = 0; index < InternalChildren.Count; index++)
            {
                // Column numbers start at 1, so column col takes the children whose index leaves
                // remainder col - 1.
                if (index % colMax == col - 1)
                {
                    yield return InternalChildren[index];
                }
            }
        }

        private int GetColMax(double width)
        {
            // ColWidth defaults to NaN, which gives no positive count here, so without a set value
            // everything goes into one column.
            var colMax = (int)(width / ColWidth);
            // A count below one falls back to one column. More columns than children is cut to the
            // child count, so two children at width 300 and ColWidth 100 share two 150-wide
            // columns.
            if (colMax <= 0)
                return 1;
            else if (InternalChildren.Count < colMax)
                return InternalChildren.Count;
            else
                return colMax;
        }
    }
}
