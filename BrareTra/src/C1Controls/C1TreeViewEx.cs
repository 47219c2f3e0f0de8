/*
 * Extends the C1 tree view with a BindableSelectedItem property that carries the selected node's
 * data item both ways. Selecting a node writes that node's DataContext into the property. Setting
 * the property from outside selects the matching node and expands its parent item. A right-click
 * selects the clicked node, and while a context menu is in use the binding source is pushed when
 * the menu opens rather than on each selection change.
 */
using C1.WPF;
using SyneRia.Extensions;
using BrareTra.Extensions;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BrareTra.C1Controls
{
    public class C1TreeViewEx : C1TreeView
    {
        #region 선언
        /// <summary>
        /// When the property is set, OnSelectedItemChangeed reselects the node whose DataContext
        /// equals the new value.
        /// </summary>
        public static readonly DependencyProperty BindableSelectedItemProperty = DependencyProperty.Register("BindableSelectedItem",
            typeof(object), typeof(C1TreeViewEx), new UIPropertyMetadata(null, OnSelectedItemChangeed));
        #endregion

        #region 생성자
        public C1TreeViewEx()
        {
            SelectionChanged += OnSelectionChanged;

            IsContextMenuOpen = false;
        }
        #endregion

        #region 속성
        public object BindableSelectedItem
        {
            get
            {
                return GetValue(BindableSelectedItemProperty);
            }
            set
            {
                SetValue(BindableSelectedItemProperty, value);
            }
        }

        /// <summary>
        /// Set to true by a right-click on a tree that has a ContextMenu and reset when that menu
        /// closes; while it is true, selection changes do not push BindableSelectedItem to its
        /// source.
        /// </summary>
        private bool IsContextMenuOpen { get; set; }
        #endregion

        #region 메소드
        static void OnSelectedItemChangeed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = (C1TreeViewEx)d;
            // Candidate nodes are the C1TreeViewItem elements among those GetChildren returns.
            var tvis = self.GetChildren().Where(c => c is C1TreeViewItem).Cast<C1TreeViewItem>();
            tvis = tvis.Modify(tvi => tvi.IsSelected = false);

            // DataContext is compared by reference, and SingleOrDefault throws if two nodes hold
            // the same data item.
            var tar = tvis.SingleOrDefault(tvi => tvi.DataContext == e.NewValue);

            if (tar != null)
            {
                tar.IsSelected = true;

                var p = GetSelectedTreeViewItemParent(tar);

                if (p != null)
                {
                    p.IsExpanded = true;
                }
            }
            else
            {
                // When no node holds the new value, including a null value, the first node is
                // selected instead.
                var first = tvis.FirstOrDefault();

                if (first != null)
                {
                    first.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Walks up the visual tree to the nearest C1TreeViewItem or C1TreeView; returns null when
        /// the nearest one is the tree itself, so a top-level node has no parent item.
        /// </summary>
        public static C1TreeViewItem GetSelectedTreeViewItemParent(C1TreeViewItem item)
        {
            var parent = VisualTreeHelper.GetParent(item);
            while (!(parent is C1TreeViewItem || parent is C1TreeView))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as C1TreeViewItem;
        }

        void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            C1TreeView tree = sender as C1TreeView;

            if (tree.SelectedItem != null)
            {
                // Writing the property also runs OnSelectedItemChangeed, which selects the node
                // that is already selected.
                BindableSelectedItem = ((FrameworkElement)tree.SelectedItem).DataContext;

                if (IsContextMenuOpen == false)
                {
                    var exp = GetBindingExpression(BindableSelectedItemProperty);
                    exp.UpdateSource();
                }
            }
        }

        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonDown(e);

            if (ContextMenu != null)
            {
                IsContextMenuOpen = true;
            }

            // The node found from the clicked element is selected, so the menu acts on the node
            // under the pointer.
            var item = C1TreeViewHelper.VisualUpwardSearch(e.OriginalSource as DependencyObject);

            if (item != null)
            {
                item.IsSelected = true;
            }
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            base.OnContextMenuOpening(e);

            // The source push that was held back during the right-click happens here, once the
            // menu opens.
            var exp = GetBindingExpression(BindableSelectedItemProperty);
            exp.UpdateSource();
        }

        protected override void OnContextMenuClosing(ContextMenuEventArgs e)
        {
            base.OnContextMenuClosing(e);

            IsContextMenuOpen = false;
        }
        #endregion
    }
}
