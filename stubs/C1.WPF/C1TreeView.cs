// Stand-in for ComponentOne (C1.WPF): a plain stand-in deriving from the WPF TreeView.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace C1.WPF
{
    /// <summary>
    /// A tree view whose items are C1TreeViewItem containers. SelectedItem is the selected
    /// container, and SelectionChanged is raised when the selection moves.
    /// </summary>
    public class C1TreeView : TreeView
    {
        /// <summary>
        /// Raised after the selected item changed.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// The selected C1TreeViewItem, or null.
        /// </summary>
        public new object SelectedItem => FindSelected(this);

        /// <summary>
        /// Starts editing the selected item's header (see C1TreeViewItem.IsEditing).
        /// </summary>
        public void StartEditing()
        {
            if (FindSelected(this) is C1TreeViewItem item)
            {
                item.IsEditing = true;
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new C1TreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is C1TreeViewItem;
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            var removed = e.OldValue == null ? new object[0] : new[] { e.OldValue };
            var added = e.NewValue == null ? new object[0] : new[] { e.NewValue };
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent, removed, added));
        }

        internal static C1TreeViewItem FindSelected(ItemsControl parent)
        {
            foreach (var item in parent.Items)
            {
                if (parent.ItemContainerGenerator.ContainerFromItem(item) is C1TreeViewItem container)
                {
                    if (container.IsSelected)
                    {
                        return container;
                    }
                    var selected = FindSelected(container);
                    if (selected != null)
                    {
                        return selected;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// An item of a C1TreeView. While IsEditing, the header is shown with HeaderEditTemplate;
    /// Enter, Escape or moving the focus away ends editing.
    /// </summary>
    public class C1TreeViewItem : TreeViewItem
    {
        public static readonly DependencyProperty HeaderEditTemplateProperty =
            DependencyProperty.Register("HeaderEditTemplate", typeof(DataTemplate), typeof(C1TreeViewItem), new PropertyMetadata(null));

        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register("IsEditing", typeof(bool), typeof(C1TreeViewItem), new PropertyMetadata(false, OnIsEditingChanged));

        private DataTemplate _headerTemplate;

        public DataTemplate HeaderEditTemplate
        {
            get { return (DataTemplate)GetValue(HeaderEditTemplateProperty); }
            set { SetValue(HeaderEditTemplateProperty, value); }
        }

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (IsEditing && (e.Key == Key.Enter || e.Key == Key.Escape))
            {
                IsEditing = false;
                Focus();
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if (!(bool)e.NewValue && IsEditing)
            {
                IsEditing = false;
            }
        }

        private static void OnIsEditingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (C1TreeViewItem)d;
            if ((bool)e.NewValue)
            {
                if (item.HeaderEditTemplate == null)
                {
                    item.IsEditing = false;
                    return;
                }
                item._headerTemplate = item.HeaderTemplate;
                item.HeaderTemplate = item.HeaderEditTemplate;
                // The editor exists once the new template is applied.
                item.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => item.MoveFocus(new TraversalRequest(FocusNavigationDirection.First))));
            }
            else
            {
                item.HeaderTemplate = item._headerTemplate;
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new C1TreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is C1TreeViewItem;
        }
    }
}
