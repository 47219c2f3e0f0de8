using System.Collections.Specialized;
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
        public static readonly DependencyProperty ItemCountProperty =
            DependencyProperty.Register(nameof(ItemCount), typeof(int), typeof(PrintPageItemsControl), new PropertyMetadata(0));

        /// <summary>
        /// 表示している項目の数
        /// </summary>
        public int ItemCount
        {
            get { return (int)GetValue(ItemCountProperty); }
            set { SetValue(ItemCountProperty, value); }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            ItemCount = Items.Count;
        }
    }
}
