/*
 * Chooses the detail page template by item type: an MAxisGroup item gets
 * "DetailPageTemplateForGroup", and any other item gets "DetailPageTemplateForAxis".
 */
using System.Windows;
using System.Windows.Controls;

namespace Views.Print
{
    /// <summary>
    /// モーションパターン・選定結果詳細が軸用・グループ用化判定をする処理
    /// いずれにせよ出力処理はDataTemplateを適用に使う</summary>
    public class DetailPageDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// テンプレートのパターンを選択する
        /// </summary>
        /// <param name="item">テンプレート</param>
        /// <param name="container">アイテムコントロール</param>
        /// <returns>選択を終えたテンプレート</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;

            var key = string.Empty;
            if (item is Project.MAxisGroup)
            {
                key = "DetailPageTemplateForGroup";
            }
            else
            {
                key = "DetailPageTemplateForAxis";
            }

            // TryFindResource searches upward from the container, and the result is null when the
            // key is not found or the resource is not a DataTemplate.
            return element.TryFindResource(key) as DataTemplate;
        }
    }
}
