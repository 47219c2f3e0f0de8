using C1.WPF;
using System.Windows;
using System.Windows.Media;

namespace BrareTra.C1Controls
{
    public static class C1TreeViewHelper
    {
        /// <summary>
        /// The nearest C1TreeViewItem at or above source in the visual tree; null when there is
        /// none, e.g. for a click on the tree's empty area.
        /// </summary>
        public static C1TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && !(source is C1TreeViewItem))
            {
                source = VisualTreeHelper.GetParent(source);
            }

            return source as C1TreeViewItem;
        }
    }
}
