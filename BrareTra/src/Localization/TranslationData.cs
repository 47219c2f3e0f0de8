/*
 * Bindable source for one translation key. Value translates Key on every read through the static
 * Translate delegate. Each instance registers with the messenger, so a language switch raises a
 * change of Value.
 */
namespace BrareTra.Localization
{
    using System;
    using System.ComponentModel;

    internal class TranslationData : INotifyPropertyChanged
    {
        public static readonly string PropertyName = nameof(Value);

        private static PropertyChangedEventArgs arg = new PropertyChangedEventArgs(nameof(Value));

        public event PropertyChangedEventHandler PropertyChanged;

        public static Func<string, bool, string> Translate { get; set; }

        public TranslationData(string key) : this(key, false)
        {
        }

        public TranslationData(string key, bool useShortCaption)
        {
            Key = key;
            this.UseShortCaption = useShortCaption;
            TranslationMessenger.Register(this);
        }

        public string Key { get; set; }

        public object Value => Translate(Key, this.UseShortCaption);

        private bool UseShortCaption { get; }

        /// <summary>
        /// The message argument is not used; any broadcast refreshes this instance.
        /// </summary>
        internal void Notify(TranslationData data)
        {
            this.PropertyChanged?.Invoke(this, arg);
        }
    }
}
