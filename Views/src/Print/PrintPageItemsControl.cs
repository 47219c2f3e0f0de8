using System;
using System.Windows;
using System.Windows.Controls;

namespace Views.Print
{
    /// <summary>
    /// 印刷ページに項目を並べる ItemsControl です。
    /// ItemCount reports how many items the page holds, so the view model's front page counts can
    /// be bound to it (OneWayToSource) and the following pages start after them.
    /// </summary>
    public class PrintPageItemsControl : ItemsControl
    {
        /// <summary>
        /// The height of a page's output range in layout units: the A4 page of 842 pt less the
        /// margins (60 pt) and the footer (30 pt) that C1DocumentForProject leaves, at 96 units
        /// per 72 pt.
        /// </summary>
        private const double PageHeight = (842 - 60 - 30) * 96.0 / 72.0;

        public static readonly DependencyProperty ItemCountProperty =
            DependencyProperty.Register(nameof(ItemCount), typeof(int), typeof(PrintPageItemsControl), new PropertyMetadata(0));

        public PrintPageItemsControl()
        {
            LayoutUpdated += OnLayoutUpdated;
        }

        /// <summary>
        /// 表示している項目の数
        /// </summary>
        public int ItemCount
        {
            get { return (int)GetValue(ItemCountProperty); }
            set { SetValue(ItemCountProperty, value); }
        }

        /// <summary>
        /// The page is the panel the control stands in, drawn from its top. The items whose bottom
        /// lies within the page height are shown and counted; the rest are hidden and go to the
        /// next page. The first item always counts, so an item taller than a page is not lost.
        /// </summary>
        private void OnLayoutUpdated(object sender, EventArgs e)
        {
            var page = (UIElement)Parent;
            var shown = 0;
            for (var i = 0; i < Items.Count; i++)
            {
                var container = ItemContainerGenerator.ContainerFromIndex(i) as FrameworkElement;
                if (container == null)
                {
                    return;
                }

                var bottom = container.TransformToAncestor(page).TransformBounds(new Rect(container.RenderSize)).Bottom;
                var fits = i == shown && (i == 0 || bottom <= PageHeight);
                container.Visibility = fits ? Visibility.Visible : Visibility.Hidden;
                shown += fits ? 1 : 0;
            }

            ItemCount = shown;
        }
    }
}
