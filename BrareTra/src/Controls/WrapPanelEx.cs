/*
 * Lays children out in lines of at most RepeatCount items. When Orientation is Vertical, items
 * stack down a column and a new column starts to the right; when Horizontal, items run along a row
 * and a new row starts below. Measuring gives each child unlimited space and sizes the panel from
 * the line totals. Arranging walks the children in the same order and places each at its desired
 * size, so the available and final sizes play no part in where lines break.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BrareTra.Controls
{
	public class WrapPanelEx : Panel
	{
		/// <summary>
		/// The default int.MaxValue keeps all children in one line; a change triggers a new measure
		/// pass.
		/// </summary>
		public static readonly DependencyProperty RepeatCountProperty =
			DependencyProperty.Register(
				"RepeatCount",
				typeof(int),
				typeof(WrapPanelEx),
				new FrameworkPropertyMetadata(int.MaxValue, FrameworkPropertyMetadataOptions.AffectsMeasure));

		public int RepeatCount
		{
			get => (int)GetValue(RepeatCountProperty);
			set => SetValue(RepeatCountProperty, value);
		}

		/// <summary>
		/// The Vertical default fills columns from top to bottom.
		/// </summary>
		public static readonly DependencyProperty OrientationProperty =
			DependencyProperty.Register(
				"Orientation",
				typeof(Orientation),
				typeof(WrapPanelEx),
				new FrameworkPropertyMetadata(Orientation.Vertical));

		public Orientation Orientation
		{
			get => (Orientation)GetValue(OrientationProperty);
			set => SetValue(OrientationProperty, value);
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			var repeat = 1;
			var index = 0;
			// 列毎の幅
			var lineWidths = new List<double> { 0 };
			// 列毎の高さ
			var lineHeights = new List<double> { 0 };

			foreach (UIElement item in InternalChildren)
			{
				// Infinite space lets each child report its natural size, which ArrangeOverride
				// then uses unchanged.
				item.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

				if (Orientation == Orientation.Vertical)
				{
					lineWidths[index] = System.Math.Max(lineWidths[index], item.DesiredSize.Width);
					lineHeights[index] += item.DesiredSize.Height;
				}
				else
				{
					lineWidths[index] += item.DesiredSize.Width;
					lineHeights[index] = System.Math.Max(lineHeights[index], item.DesiredSize.Height);
				}

				// Example: with RepeatCount 3, a new line starts after the 3rd and 6th children,
				// so children 4-6 form line two. When the child count is an exact multiple, a
				// trailing empty line is added, which contributes zero to the sums.
				if (repeat % RepeatCount == 0)
				{
					lineWidths.Add(0);
					lineHeights.Add(0);
					index++;
				}

				repeat++;
			}

			if (Orientation == Orientation.Vertical)
			{
				// Vertical lines sit side by side, so their widths add while the tallest line sets
				// the height.
				return new Size(lineWidths.Sum(), lineHeights.Max());
			}
			else
			{
				return new Size(lineWidths.Max(), lineHeights.Sum());
			}
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			var location = new Point(0, 0);
			var repeat = 1;
			var width = 0d;
			var height = 0d;

			foreach (UIElement element in InternalChildren)
			{
				element.Arrange(new Rect(location, element.DesiredSize));

				if (Orientation == Orientation.Vertical)
				{
					width = System.Math.Max(width, element.DesiredSize.Width);
					height += element.DesiredSize.Height;
					location.Offset(0, element.DesiredSize.Height);

					if (repeat % RepeatCount == 0)
					{
						// Moves right by the widest item of the finished column and back up by
						// that column's total height, returning to the top.
						location.Offset(width, -height);
						width = 0;
						height = 0;
					}
				}
				else
				{
					width += element.DesiredSize.Width;
					height = System.Math.Max(height, element.DesiredSize.Height);
					location.Offset(element.DesiredSize.Width, 0);

					if (repeat % RepeatCount == 0)
					{
						// Moves back to the left edge by the finished row's total width and down
						// by its tallest item.
						location.Offset(-width, height);
						width = 0;
						height = 0;
					}
				}

				repeat++;
			}

			// Returns the offered size, not the extent of the arranged children.
			return finalSize;
		}
	}
}
