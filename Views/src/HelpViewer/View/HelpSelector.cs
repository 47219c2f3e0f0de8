/*
 * Chooses a DataTemplate for a help item by looking up named resources from the container. Items
 * that are not IElementHelp get "AnyHelp". IElementHelp items whose HelpCaption is one of six
 * motor-side or load-side speed, diameter or teeth captions get "RatioElementHelp". Every other
 * IElementHelp item gets "ElementHelp".
 */
using System.Windows;
using System.Windows.Controls;
using ModelService.Component;

namespace Views.HelpViewer.View
{
    /// <summary>
    /// IHelpの種類に合わせて描画するDateTemplateを選択するクラス
    /// </summary>
    /// <remarks>
    /// IElementHelpにはHelpContentプロパティにTextBlockを持たせ、TextBlockのVisibilityにTemplateBindingで
    /// 紐づけているため、分けるたびにTextBlockで書かなくても良い
    /// </remarks>
    public class HelpSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The cast requires the container to be a FrameworkElement, since FindResource on it
            // searches the resource tree upward from there.
            var element = (FrameworkElement)container;

            var elementHelp = item as IElementHelp;
            if (elementHelp != null)
            {
                //HelpCaptionで分ける（とりあえずはすべて同じになるので）
                //２つのテンプレートをつかう
                if (elementHelp.HelpCaption == "MotorSideRotationSpeed"
                    || elementHelp.HelpCaption == "LoadSideRotationSpeed"
                    || elementHelp.HelpCaption == "MotorSideDiameter"
                    || elementHelp.HelpCaption == "LoadSideDiameter"
                    || elementHelp.HelpCaption == "MotorSideTeeth"
                    || elementHelp.HelpCaption == "LoadSideTeeth")
                {
                    return (DataTemplate)element.FindResource("RatioElementHelp");
                }
                else
                {
                    return (DataTemplate)element.FindResource("ElementHelp");
                }
            }
            else
            {
                return (DataTemplate)element.FindResource("AnyHelp");
            }
        }
    }
}
