/*
 * Places children in columns of height ColumnHeight and width ColumnWidth, filling each top to
 * bottom before moving right, for at most ColumnCount columns. Measure always reports ColumnWidth
 * by ColumnHeight whatever the children are. Arrange does the actual placement and writes into
 * ContentCount how many children it placed.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrareTra.Controls
{
    public class StackPanelEx : Panel
    {
        public double ColumnHeight { get { return (double)GetValue(ColumnHeightProperty); } set { SetValue(ColumnHeightProperty, value); } }

        public double ColumnWidth { get { return (double)GetValue(ColumnWidthProperty); } set { SetValue(ColumnWidthProperty, value); } }

        public int ColumnCount { get { return (int)GetValue(ColumnCountProperty); } set { SetValue(ColumnCountProperty, value); } }

        public int ContentCount { get { return (int)GetValue(ContentCountProperty); } set { SetValue(ContentCountProperty, value); } }

        public static readonly DependencyProperty ColumnHeightProperty = DependencyProperty.Register("ColumnHeight", typeof(double), typeof(StackPanelEx), new PropertyMetadata(0.0));
        public static readonly DependencyProperty ColumnWidthProperty = DependencyProperty.Register("ColumnWidth", typeof(double), typeof(StackPanelEx), new PropertyMetadata(0.0));

        public static readonly DependencyProperty ColumnCountProperty = DependencyProperty.Register("ColumnCount", typeof(int), typeof(StackPanelEx), new PropertyMetadata(1));
        public static readonly DependencyProperty ContentCountProperty = DependencyProperty.Register("ContentCount", typeof(int), typeof(StackPanelEx), new PropertyMetadata(0));

        protected override Size MeasureOverride(Size availableSize)
        {
            return new Size(ColumnWidth, ColumnHeight);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var controlPosition = new Point();
            var currentColumnHeight = 0.0;
            var currentColumnCount = 1;
            var loadCount = 0;

            foreach (UIElement control in InternalChildren)
            {
                control.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                // Example: ColumnHeight 100, ColumnCount 2, children 40 high. Two fit in column 1,
                // the third starts column 2 and the fourth fits under it. A fifth would need
                // column 3, so the loop stops with ContentCount 4.
                if (currentColumnHeight + control.DesiredSize.Height <= ColumnHeight)
                {
                    control.Arrange(new Rect(controlPosition, control.DesiredSize));
                    loadCount++;
                    currentColumnHeight += control.DesiredSize.Height;
                    controlPosition.Offset(0, control.DesiredSize.Height);
                }
                else
                {
                    // A child taller than ColumnHeight still starts a new column here, even when
                    // the current column is empty, and is placed at its full height.
                    currentColumnCount++;
                    if (currentColumnCount > ColumnCount)
                        break;
                    // The Y position equals currentColumnHeight at this point, so this moves back
                    // to the top of the next column.
                    controlPosition.Offset(ColumnWidth, -currentColumnHeight);
                    control.Arrange(new Rect(controlPosition, control.DesiredSize));
                    loadCount++;
                    currentColumnHeight = control.DesiredSize.Height;
                    controlPosition.Offset(0, control.DesiredSize.Height);
                }
            }

            ContentCount = loadCount;
            return finalSize;
        }
    }
}
