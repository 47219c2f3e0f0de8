/*
 * Keeps the print-target checkboxes of the axis tree consistent and refreshes the preview after a
 * click. CheckBox_Click first runs UpdateCheckBoxStatus, which pushes the clicked value down to
 * the descendants of the clicked node. It then recomputes the ancestors, each taking the shared
 * value of its children, or null when they differ. After that the MainFrameViewModel rebuilds the
 * print source and the enclosing PrintReportView reloads its document.
 */
using C1.WPF;
using SyneRia.Extensions;
using BrareTra.C1Controls;
using BrareTra.Extensions;
using Views.MainFrame.ViewModel;
using Views.Project;
using Views.Result.View;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Views.Print.View
{
    public partial class PrintReportResource
    {
        /// <summary>
        /// ツリー内の選択項目を変更した時にDocumentを再描画し直す
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // The tree flags are updated first so that UpdatePrintSource and LoadDocument read the
            // new selection.
            var checkBox = sender as CheckBox;
            PrintReportResource.UpdateCheckBoxStatus(checkBox);

            var rootView = checkBox.GetParentFirst<PrintReportView>();
            var mainFrameViewModel = rootView.DataContext as MainFrameViewModel;
            mainFrameViewModel.UpdatePrintSource();
            rootView.LoadDocument();
        }
        
        
        /// <summary>
        /// 選択項目に関係するCheckBox状態を一括更新する
        /// </summary>
        public static void UpdateCheckBoxStatus(CheckBox checkBox)
        {
            // The tree's ItemsSource is taken to be the root MAxisGroup, and the branches below
            // compare parents against it by reference.
            var tree = checkBox.GetParentFirst<C1TreeView>();
            var rootGroup = (MAxisGroup)tree.ItemsSource;
            // Branches on the exact runtime type of the clicked item, so a subclass of any of the
            // three types matches none of the branches.
            if (checkBox.DataContext.GetType() == typeof(MainFrameViewModel))
            {
                // 最上位階層のCheckBoxを押した場合
                rootGroup.GroupList.ForEach(group =>
                {
                    group.IsPrintTarget = checkBox.IsChecked;
                    group.DescendantsList.ForEach(axis => axis.IsPrintTarget = checkBox.IsChecked);
                });
            }
            else if (checkBox.DataContext.GetType() == typeof(MAxisGroup))
            {
                var clickedGroup = (MAxisGroup)checkBox.DataContext;
                clickedGroup.DescendantsList.ForEach(axis => axis.IsPrintTarget = checkBox.IsChecked);

                if (clickedGroup.Parent != rootGroup)
                {
                    // 選択中の部品が最上位ではない
                    var parentGroup = clickedGroup.Parent;
                    // The parent takes the clicked value only if all its children now share it.
                    // For example, checking one of three children while another stays unchecked
                    // leaves the parent null.
                    if (parentGroup.All(axis => axis.IsPrintTarget == checkBox.IsChecked))
                    {
                        parentGroup.IsPrintTarget = checkBox.IsChecked;
                    }
                    else
                    {
                        parentGroup.IsPrintTarget = null;
                    }
                }
            }
            else if (checkBox.DataContext.GetType() == typeof(MAxis))
            {
                // 軸形状
                var clickedAxis = (MAxis)checkBox.DataContext;
                // Only the parent and, when it is not directly under the root, the grandparent are
                // recomputed here; the root is handled after the branches.
                var parentGroup = clickedAxis.Parent;
                if (parentGroup.All(axis => axis.IsPrintTarget == checkBox.IsChecked))
                {
                    parentGroup.IsPrintTarget = checkBox.IsChecked;
                }
                else
                {
                    parentGroup.IsPrintTarget = null;
                }

                if (parentGroup.Parent != rootGroup)
                {
                    // 上位グループが最上位ではない
                    var parentParentGroup = parentGroup.Parent;
                    if (parentParentGroup.All(axis => axis.IsPrintTarget == checkBox.IsChecked))
                    {
                        parentParentGroup.IsPrintTarget = checkBox.IsChecked;
                    }
                    else
                    {
                        parentParentGroup.IsPrintTarget = null;
                    }
                }
            }

            // 最上位の状態を更新する
            if (rootGroup.All(group => group.IsPrintTarget == checkBox.IsChecked))
            {
                // The root follows the same rule over its direct groups: groups true and null
                // after a check give a null root.
                rootGroup.IsPrintTarget = checkBox.IsChecked;
            }
            else
            {
                rootGroup.IsPrintTarget = null;
            }
        }
    }
}
