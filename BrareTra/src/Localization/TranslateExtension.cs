/*
 * Yields a translated-string binding, either for a fixed key or for a value read through Path. The
 * source of each binding is a TranslationData, which raises a change of Value on every language
 * switch and so makes WPF re-evaluate the binding. With a fixed key the text is
 * TranslationData.Value itself; with Path, a MultiBinding hands the bound value to Convert for
 * translation, and the TranslationData only triggers the refresh. The static constructor routes
 * every TranslationData translation through TranslateInner, which reads Translate at call time.
 */
namespace BrareTra.Localization
{
    using SyneRia.Core;
    using BrareTraService.Localization;
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;

    [MarkupExtensionReturnType(typeof(string))]
    public class TranslateExtension : MarkupExtension, IMultiValueConverter
    {
        private string path;
        private BindingBase binding = null;

        /// <summary>
        /// Takes the key and whether a short caption is wanted; TranslateInner passes it to
        /// TranslateKeyFormter.TranslateArgumentFormat.
        /// </summary>
        public static Func<string, bool, string> Translate { get; set; }

        public static Func<string, Option<string>> ConvertToKey { get; set; }

        private static string TranslateInner(string key, bool useShortCaption)
            => TranslateKeyFormter.TranslateArgumentFormat(key, useShortCaption, Translate);

        static TranslateExtension()
        {
            TranslationData.Translate = TranslateInner;
        }

        public string Path
        {
            get => this.path;

            set
            {
                this.path = value;
                // Built when Path is set, so the TranslationData gets UseShortCaption as already
                // set at that moment; Convert reads UseShortCaption again each time it runs.
                this.binding = new MultiBinding
                {
                    Converter = this,
                    Mode = BindingMode.OneWay,
                    Bindings =
                    {
                        new Binding(value),
                        new Binding(TranslationData.PropertyName)
                        {
                            Source = new TranslationData(value, UseShortCaption),
                        },
                    },
                };
            }
        }

        public bool UseShortCaption { get; set; }

        public string TargetNullValue { get; set; }

        public TranslateExtension()
        {
        }

        public TranslateExtension(string key)
        {
            this.UseShortCaption = false;
            this.binding = CreateTranslateKeyBinding(key, this.UseShortCaption);
        }

        /// <summary>
        /// The enum argument only selects this overload; its value is not read, and short captions
        /// are always on.
        /// </summary>
        public TranslateExtension(string key, ShortCaption useShortCaption)
        {
            this.UseShortCaption = true;
            this.binding = CreateTranslateKeyBinding(key, this.UseShortCaption);
        }

        public enum ShortCaption
        {
            UseShortCaption,
        }

        public TranslateExtension(string key, string option, bool useShortCaption)
        {
            this.UseShortCaption = useShortCaption;
            // Key and option are joined behind an "@": key "Save" with option "Ext" becomes
            // "@SaveExt".
            this.binding = CreateTranslateKeyBinding($"@{key}{option}", UseShortCaption);
        }

        public static Binding CreateTranslateKeyBinding(string key, bool usesShortCaption = false)
            => new Binding(TranslationData.PropertyName)
            {
                Mode = BindingMode.OneWay,
                Source = new TranslationData(key, usesShortCaption)
            };

        public override object ProvideValue(IServiceProvider serviceProvider)
            => binding.ProvideValue(serviceProvider);

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            => ConvertInnner(values);

        private object ConvertInnner(object[] values)
        {
            // Index 1 is the TranslationData binding added by the Path setter, whose Key is
            // updated below.
            var b = ((this.binding as MultiBinding).Bindings[1] as Binding);
            var data = b.Source as TranslationData;
            // An enum member is translated by its name, as the combo boxes of enum items show it.
            var value = values[0] is Enum ? values[0].ToString() : values[0] as string;

            // A null value with TargetNullValue set returns TargetNullValue untranslated; without
            // it, a disconnected source and any other null both give an empty string. Values that
            // are neither string nor enum count as null.
            if (value is null && this.TargetNullValue != null)
            {
                data.Key = this.TargetNullValue;
                return this.TargetNullValue;
            }
            else if (value is null)
            {
                if (values[0] == BindingOperations.DisconnectedSource)
                {
                    data.Key = string.Empty;
                    return string.Empty;
                }
                else
                {
                    data.Key = string.Empty;
                    return string.Empty;
                }
            }

            // The key is filled only while empty, so it keeps the first non-null value until a
            // null clears it; the returned text does not depend on it.
            if (string.IsNullOrEmpty(data.Key))
            {
                data.Key = value;
            }

            return TranslateInner(value, this.UseShortCaption);
        }

        public object[] ConvertBack(
            object value, Type[] targetTypes, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
