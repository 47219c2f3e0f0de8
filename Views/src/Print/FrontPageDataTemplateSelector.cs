/*
 * Chooses the front page template by item type: an MAxisGroup item gets
 * "FrontPageTemplateForGroup", and every other item gets "FrontPageTemplateForAxis".
 */
using System.Windows;
using System.Windows.Controls;

namespace Views.Print
{
    /// <summary>
    /// テンプレートから軸用かグループ用かの判定をする処理
    /// </summary>
    public class FrontPageDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// TemplateSelectorのテンプレートを選別する
        /// </summary>
        /// <param name="item">選別する対象</param>
        /// <param name="container">テンプレートが適用されるUIコンテナ</param>
        /// <returns>グループ用か軸用の判別後に、表紙のテンプレートをリストに挿入するメソッドをを起動する</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;

            var key = string.Empty;
            if (item is Project.MAxisGroup)
            {
                key = "FrontPageTemplateForGroup";
            }
            else
            {
                key = "FrontPageTemplateForAxis";
            }

            // The resource lookup starts at the container element, and null comes back when the
            // key is not found or the resource is not a DataTemplate.
            return element.TryFindResource(key) as DataTemplate;
        }
    }
}
