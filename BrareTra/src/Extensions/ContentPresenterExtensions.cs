namespace BrareTra.Extensions
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// <see cref="ContentPresenter"/>を拡張したメソッドを提供するクラスです。
    /// </summary>
    public static class ContentPresenterExtensions
    {
        /// <summary>
        /// 名前をDataTemplate内から検索します。
        /// </summary>
        /// <param name="cp">テンプレートが適用されている <see cref="ContentPresenter"/>。</param>
        /// <param name="name">検索する名前。</param>
        /// <returns>見つかったオブジェクト。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> は null です。</exception>
        public static UIElement FindNameInDataTempate(this ContentPresenter cp, string name) =>
            (cp.ContentTemplate
                ?? cp.ContentTemplateSelector?.SelectTemplate(cp.Content, cp)
                ?? (cp.Content == null ? null : cp.TryFindResource(new DataTemplateKey(cp.Content.GetType())) as DataTemplate))
            ?.FindName(name, cp) as UIElement;
    }
}
