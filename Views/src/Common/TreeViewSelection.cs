using System.Windows;
using System.Windows.Controls;

namespace Views.Common
{
    /// <summary>
    /// TreeView の選択項目をビューモデルへ渡す添付プロパティです。
    /// TreeView.SelectedItem cannot be bound, so this property follows the tree's selection and
    /// writes it to its binding source.
    /// </summary>
    public static class TreeViewSelection
    {
        /// <summary>
        /// A value no binding can have, so the first value from the binding (even null) runs the
        /// change callback, which hooks the tree.
        /// </summary>
        private static readonly object NotSet = new object();

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.RegisterAttached("SelectedItem", typeof(object), typeof(TreeViewSelection),
                new FrameworkPropertyMetadata(NotSet, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public static object GetSelectedItem(DependencyObject obj)
        {
            return obj.GetValue(SelectedItemProperty);
        }

        public static void SetSelectedItem(DependencyObject obj, object value)
        {
            obj.SetValue(SelectedItemProperty, value);
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tree = (TreeView)d;
            tree.SelectedItemChanged -= OnTreeSelectedItemChanged;
            tree.SelectedItemChanged += OnTreeSelectedItemChanged;
        }

        private static void OnTreeSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SetSelectedItem((TreeView)sender, e.NewValue);
        }
    }
}
