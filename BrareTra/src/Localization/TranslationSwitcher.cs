/*
 * Calls a callback on every language switch by owning a TranslationData and listening to its
 * change notification; Discard stops the callbacks.
 */
using System;
using System.Windows;
using BrareTra.MMvvmLight;

namespace BrareTra.Localization
{
    public class TranslationSwitcher
    {
        private readonly TranslationData translationData;
        private readonly Action onLanguageChanged;

        public TranslationSwitcher(Action onLanguageChanged)
        {
            // Value is never read here; the instance only serves to receive switch broadcasts.
            this.translationData = new TranslationData("TranslationSwitcher");
            this.onLanguageChanged = onLanguageChanged;
            this.translationData.PropertyChanged += NotifyPropertyChanged;
        }

        public void Discard()
            => this.translationData.PropertyChanged -= NotifyPropertyChanged;

        private void NotifyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
             => this.onLanguageChanged();
    }
}
