namespace BrareTra.Resource
{
    using BrareTra.Exceptions;
    using SyneRia.Core;
    using SyneRia.Globalization;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Holds the language tables of the application, one CSV file of key,value rows per culture.
    /// A file is named "&lt;language name&gt;_&lt;culture name&gt;.csv", e.g. "English_en-US.csv" or
    /// "Japanese_ja-JP.csv". Lookups answer from the table of CultureInfo.CurrentUICulture, with
    /// the en-US table behind it.
    /// </summary>
    public static class MultiLanguageManager
    {
        private static CultureResources Resources { get; set; }

        /// <summary>
        /// The cultures of the loaded tables, the default culture (en-US) first.
        /// </summary>
        public static IEnumerable<CultureData> CultureList
            => Resources
                .Select(r => r.CultureData)
                .OrderBy(c => c.CultureInfo.Name != CultureData.DefaultCultureData.CultureInfo.Name)
                .ToArray();

        /// <summary>
        /// Reads the language tables. A file whose name gives no language and culture is reported
        /// through onErr and left out; so are faults found while reading a table. Two tables of
        /// one culture, or no en-US table, stop the application's start.
        /// </summary>
        public static void Init(IEnumerable<string> files, Action<string, Exception> onErr)
        {
            var resources = new List<CultureResource>();
            foreach (var file in files)
            {
                var fileInfo = new FileInfo(file);
                try
                {
                    var baseName = Path.GetFileNameWithoutExtension(fileInfo.Name);
                    var separator = baseName.LastIndexOf('_');
                    var name = baseName.Substring(0, separator);
                    var culture = baseName.Substring(separator + 1);
                    resources.Add(CultureResource.CreateCultureResource(name, culture, fileInfo, onErr));
                }
                catch (Exception ex) when (ResourceExceptionHelper.MustCatchException(ex))
                {
                    onErr(
                        $"{ResourceExceptionHelper.GetErrorReason(ex)}{Environment.NewLine}Filename:{fileInfo.Name}",
                        ex);
                }
            }

            if (!CultureResources.IsCollectionCultureUnique(resources))
            {
                ResourceExceptionHelper.CulutureNameOverlapMessage.ShowMessageBox();
                throw new MultiResourcesException(ResourceExceptionHelper.CulutureNameOverlapMessage);
            }

            if (resources.All(r => r.CultureData.CultureInfo.Name != CultureData.DefaultCultureData.CultureInfo.Name))
            {
                ResourceExceptionHelper.SystemLanguageFileNotFoundMessage.ShowMessageBox();
                throw new MultiResourcesException(ResourceExceptionHelper.SystemLanguageFileNotFoundMessage);
            }

            Resources = new CultureResources(resources);
        }

        /// <summary>
        /// Adds entries (culture name, (key, value)) to the tables; keys already in a table keep
        /// their value, and a culture without entries of its own gets the en-US ones.
        /// </summary>
        public static void AddResource(IEnumerable<KeyValuePair<string, KeyValuePair<string, string>>> additionalResources)
            => Resources.AddResource(additionalResources);

        /// <summary>
        /// The text of key in the current UI culture, else in en-US, else the key itself.
        /// </summary>
        public static string GetString(string key)
            => Resources.GetString(key);

        /// <summary>
        /// The tables hold one caption per key, so the short caption is that caption too.
        /// </summary>
        public static string GetString(string key, bool useShortCaption)
            => GetString(key);

        /// <summary>
        /// The key whose text in the table of culture is text, if there is one.
        /// </summary>
        public static Option<string> GetKey(CultureInfo culture, string text)
        {
            var entry = Resources.GetResourceSet(culture).FirstOrDefault(pair => pair.Value == text);
            return entry.Key != null ? new Option<string>(entry.Key) : Option<string>.None;
        }

        /// <summary>
        /// The loaded culture of that name (such as "ja-JP"), else the default culture.
        /// </summary>
        public static CultureData GetCultureData(string cultureName)
            => CultureData.GetCultureData(CultureList, cultureName);
    }
}
