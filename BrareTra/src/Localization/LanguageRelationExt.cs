/*
 * Makes an element's Language follow the current UI culture. Registering creates a relation that
 * sets the language at once and again on each translation switch, and that stops listening when
 * the element unloads.
 */
namespace BrareTra.Localization
{
    using System.Globalization;
    using System.Windows;
    using System.Windows.Markup;

    public static class LanguageRelationExt
    {
        /// <summary>
        /// Holds the relation on the element, so the relation and its switcher stay referenced for
        /// as long as the element is.
        /// </summary>
        private static readonly DependencyProperty LanguageRelationProperty =
            DependencyProperty.RegisterAttached(
                "LanguageRelation",
                typeof(LanguageRelation),
                typeof(LanguageRelationExt),
                new PropertyMetadata(null));

        private class LanguageRelation
        {
            private readonly TranslationSwitcher notify;
            private readonly FrameworkElement frameworkElement;

            public LanguageRelation(FrameworkElement fe)
            {
                frameworkElement = fe;
                frameworkElement.Unloaded += FrameworkElement_Unloaded;
                notify = new TranslationSwitcher(UpdateLanguage);
                // Sets the language immediately instead of waiting for the first switch.
                UpdateLanguage();
            }

            private void FrameworkElement_Unloaded(object sender, RoutedEventArgs e)
            {
                // Detaches both handlers so the unloaded element no longer receives language
                // updates.
                notify.Discard();
                frameworkElement.Unloaded -= FrameworkElement_Unloaded;
            }

            private void UpdateLanguage()
            {
                frameworkElement.Language = XmlLanguage.GetLanguage(CultureInfo.CurrentUICulture.Name);
            }
        }

        public static void RegisterLanguageRelation(this FrameworkElement self)
            => SetLanguageRelation(self, new LanguageRelation(self));

        private static void SetLanguageRelation(DependencyObject obj, LanguageRelation value)
          => obj.SetValue(LanguageRelationProperty, value);
    }
}
