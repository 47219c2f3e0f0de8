/*
 * Trigger action for a ComboBox that selects the first item when nothing is selected and the list
 * has items.
 */
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Views.Common
{
    /// <summary>
    /// ItemsSource に指定された項目が変更されたとき、必要に応じて再選択を行うトリガーアクションです。
    /// </summary>
    public class SelectFirstItemAction : TriggerAction<ComboBox>
    {
        protected override void Invoke(object parameter)
        {
            var operationList = AssociatedObject;

            // 選択されていない時は1行目を選択するで更新する
            if (operationList.SelectedIndex < 0
                && operationList.Items.Count > 0)
            {
                // An existing selection is left alone, and an empty list keeps SelectedIndex at
                // -1.
                operationList.SelectedIndex = 0;
            }
        }
    }
}
