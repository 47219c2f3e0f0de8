/*
 * Stacks children in columns that break after set child positions. Quantity holds a
 * comma-separated list of integers, turned via SeqSum into positions, and a new column starts
 * right after the child whose 1-based position equals the next entry. Measure and arrange repeat
 * the same break test, and arrange reads the width remembered by measure, so both agree on where
 * columns split. A break happens only while the widest child of the current column, times the
 * number of columns, stays under that width.
 */
using SyneRia.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BrareTra.Controls
{
    public class FoldPanel : Panel
    {
        public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register("Quantity", typeof(string), typeof(FoldPanel),
            new FrameworkPropertyMetadata(default(string), FrameworkPropertyMetadataOptions.AffectsMeasure));

        public string Quantity
        {
            get { return (string)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        /// <summary>
        /// An empty or null Quantity means no breaks; a non-integer entry makes int.Parse throw.
        /// </summary>
        private int[] Quantities => string.IsNullOrEmpty(Quantity) ? new int[0] : Quantity.Split(',').Select(s => int.Parse(s)).SeqSum().ToArray();

        /// <summary>
        /// Width offered at the last measure, reused by arrange for the same break test.
        /// </summary>
        private double _measureWidth;

        protected override Size MeasureOverride(Size availableSize)
        {
            _measureWidth = availableSize.Width;
            var columnCount = 1;
            var currentColumnIndex = 0;
            var currentColumnWidth = 0.0;
            var datumX = 0.0;
            var currentHeight = 0.0;
            var heights = new List<double>();
            foreach (UIElement control in InternalChildren)
            {
                // Each child is measured with no limits, so its desired size is its natural size.
                control.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                currentColumnWidth = Math.Max(currentColumnWidth, control.DesiredSize.Width);
                currentHeight += control.DesiredSize.Height;
                // Example: with Quantities [2, 5], children 2 and 5 end the first two columns and
                // the rest form a third, as long as the width test passes. If the test fails,
                // currentColumnIndex stays put. Since columnCount only grows, no later child can
                // match that entry, so no further break happens.
                if (currentColumnIndex < Quantities.Length && columnCount == Quantities[currentColumnIndex] && currentColumnWidth * (Quantities.Length + 1) < availableSize.Width)
                {
                    datumX += currentColumnWidth;
                    currentColumnWidth = 0.0;
                    heights.Add(currentHeight);
                    currentHeight = 0;
                    currentColumnIndex++;
                }
                columnCount++;
            }
            // Adds the last column's width, so the result is the sum of column widths by the
            // tallest column.
            datumX += currentColumnWidth;
            heights.Add(currentHeight);
            return new Size(datumX, heights.MaxOrDefault());
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var controlPosition = new Point();
            var columnCount = 1;
            var currentColumnIndex = 0;
            var currentColumnWidth = 0.0;
            var offsetX = 0.0;
            var offsetY = 0.0;
            foreach (UIElement control in InternalChildren)
            {
                control.Arrange(new Rect(controlPosition, control.DesiredSize));
                currentColumnWidth = Math.Max(currentColumnWidth, control.DesiredSize.Width);
                if (currentColumnIndex < Quantities.Length && columnCount == Quantities[currentColumnIndex] && currentColumnWidth * (Quantities.Length + 1) < _measureWidth)
                {
                    // After a break the next child moves right by the finished column's width;
                    // offsetY is set to -1 only to mark the jump back to the top.
                    offsetX = currentColumnWidth;
                    offsetY = -1;
                    currentColumnWidth = 0.0;
                    currentColumnIndex++;
                }
                else
                {
                    offsetX = 0;
                    offsetY = control.DesiredSize.Height;
                }
                controlPosition.Offset(offsetX, offsetY);
                // Puts the next child at the top of the new column once the offset has marked a
                // break.
                if (offsetY < 0)
                    controlPosition.Y = 0;
                columnCount++;
            }

            return finalSize;
        }
    }
}
