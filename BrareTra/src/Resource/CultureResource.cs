/*
 * Holds localization string tables, one per culture. CultureResources picks the table of the
 * current UI culture and falls back to the default culture's table, then to the key itself. Each
 * CultureResource loads its table lazily from a UTF-8 CSV file on first access and reports read
 * failures and bad rows through its error callback. ResourceExceptionHelper decides which load
 * exceptions are reported that way and supplies their texts.
 */
namespace BrareTra.Resource
{
    using SyneRia;
    using SyneRia.Globalization;
    using SyneRia.IO;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    
    public class CultureResources : IEnumerable<CultureResource>
    {
        private IEnumerable<CultureResource> CultureResourceCollection { get; }

        private CultureResource DefaultResource { get; }

        public CultureResources(IEnumerable<CultureResource> cultureResourceCollection)
        {
            this.CultureResourceCollection = cultureResourceCollection;
            // Exactly one entry must have the default culture's name, or Single throws; the
            // collection is kept as given and enumerated on every lookup.
            this.DefaultResource = cultureResourceCollection.Single(x => x.CultureData.CultureInfo.Name == CultureData.DefaultCultureData.CultureInfo.Name);
        }

        private CultureResource CurrentResource
            => CultureResourceCollection.SingleOrDefault(x => x.CultureData.CultureInfo.Name == CultureInfo.CurrentUICulture.Name) is var cultureResource && cultureResource != null
                ? cultureResource
                : DefaultResource;

        public IEnumerator<CultureResource> GetEnumerator()
            => CultureResourceCollection.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            => GetEnumerator();

        public IDictionary<string, string> GetResourceSet(CultureInfo culture)
        {
            // Returns the table of the given culture or else the default culture's table; the
            // result can be null when that file failed to load.
            if (CultureResourceCollection.Any(x => x.CultureData.CultureInfo.Name == culture.Name))
            {
                return CultureResourceCollection.Single(x => x.CultureData.CultureInfo.Name == culture.Name).Resource;
            }
            else
            {
                return DefaultResource.Resource;
            }
        }

        /// <summary>
        /// Lookup order, for example with ja-JP current: the ja-JP table, then the default table,
        /// then the key itself, so a key missing everywhere is shown as is. A null or empty key
        /// gives an empty string.
        /// </summary>
        public string GetString(string key)
        {
            var source = CurrentResource;

            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }

            var table = source.Resource;

            if (table != null && table.ContainsKey(key))
            {
                return table[key];
            }
            else
            {
                // When the current resource is the default one, its table was already checked and
                // is reused.
                var defaultTable = ReferenceEquals(source, DefaultResource) ? table : DefaultResource.Resource;

                if (defaultTable != null && defaultTable.ContainsKey(key))
                {
                    return defaultTable[key];
                }

                return key;
            }
        }

        /// <summary>
        /// Pairs are keyed by culture name; each culture takes the values of its own entries, or
        /// the en-US entries when none match. Keys already present keep their values.
        /// </summary>
        public void AddResource(IEnumerable<KeyValuePair<string, KeyValuePair<string, string>>> additionalResources)
        {
            foreach (var resouce in CultureResourceCollection)
            {
                var target = additionalResources.Where(add => add.Key == resouce.CultureData.CultureInfo.Name);

                if (target.Any())
                {
                    resouce.AddResource(target.Select(add => add.Value));
                }
                else
                {
                    resouce.AddResource(additionalResources.Where(add => add.Key == "en-US").Select(add => add.Value));
                }
            }
        }

        /// <summary>
        /// True when dropping duplicates leaves the names unchanged: [en-US, ja-JP, en-US] gives
        /// [en-US, ja-JP], so the result is false.
        /// </summary>
        public static bool IsCollectionCultureUnique(IEnumerable<CultureResource> source)
        {
            var key = source.Select(c => c.CultureData.CultureInfo.Name);
            var distinct = key.Distinct();
            return key.SequenceEqual(distinct);
        }
    }

    public class CultureResource
    {
        // private データ
        private IDictionary<string, string> _resource = null;

        public CultureData CultureData { get; }

        public IDictionary<string, string> Resource
        {
            get
            {
                // Loaded once and cached. If loading fails with one of the listed exceptions, the
                // error is reported and the table stays null, so the next access reads the file
                // again. Other exceptions pass to the caller.
                if (this._resource is null)
                {
                    try
                    {
                        this._resource = CreateResource(CsvHelperEx.ReadLines(ResourceFileInfo.FullName, new UTF8Encoding(false)), OnError);
                    }
                    catch (Exception ex) when (ResourceExceptionHelper.MustCatchException(ex))
                    {
                        OnError(
                            $"{ResourceExceptionHelper.GetErrorReason(ex)}{Environment.NewLine}Filename:{this.ResourceFileInfo.Name}",
                            ex);
                    }
                }

                return this._resource;
            }
        }

        // private
        private FileInfo ResourceFileInfo { get; }

        private Action<string, Exception> OnError { get; }

        private CultureResource(CultureData cultureData, FileInfo fileInfo, Action<string, Exception> onErr)
        {
            CultureData = cultureData;
            ResourceFileInfo = fileInfo;
            OnError = onErr;
        }

        /// <summary>
        /// The only way to create an instance; builds the culture data from name and culture.
        /// </summary>
        public static CultureResource CreateCultureResource(
            string name, string culture, FileInfo fileInfo, Action<string, Exception> onErr)
        {
            var cultureData = CultureData.CreateCultureData(name, culture);
            return new CultureResource(cultureData, fileInfo, onErr);
        }

        public void AddResource(IEnumerable<KeyValuePair<string, string>> resouces)
        {
            foreach (var resource in resouces)
            {
                // Existing keys are kept, so added entries never overwrite loaded ones.
                if (!Resource.ContainsKey(resource.Key))
                {
                    Resource.Add(resource);
                }
            }
        }

        /// <summary>
        /// Each row is a key and a value. Rows with an already seen key, or with an empty key or
        /// value, are reported with their row number (counted from 1) and skipped, so the first
        /// occurrence wins. A literal backslash-n in a value becomes a line break.
        /// </summary>
        private static IDictionary<string, string> CreateResource(
            IEnumerable<string[]> org, Action<string, Exception> onErr)
        {
            var res = new Dictionary<string, string>();
            var rowIndex = 1;

            foreach (var word in org)
            {
                if (!res.ContainsKey(word[0]))
                {
                    if (!string.IsNullOrEmpty(word[0]) && !string.IsNullOrEmpty(word[1]))
                    {
                        res.Add(word[0], word[1].Replace("\\n", Environment.NewLine));
                    }
                    else
                    {
                        onErr(
                            $"Key or value dose not exist.{Environment.NewLine}RowNo:{rowIndex.ToString()}", null);
                    }
                }
                else
                {
                    onErr(
                        $"{word[0]} is registered in duplicate.{Environment.NewLine}RowNo:{rowIndex.ToString()}",
                        null);
                }

                rowIndex++;
            }

            return res;
        }
    }

    internal static class ResourceExceptionHelper
    {
        public static string CulutureNameOverlapMessage
            => $"Culuture name for language file is overlap.{Environment.NewLine}Repair the language file or reinstall the application.";

        public static string SystemLanguageFileNotFoundMessage
            => $"System language file is not found.{Environment.NewLine}Repair the language file or reinstall the application.";

        /// <summary>
        /// Only these three exception types are reported through the error callback during loading;
        /// GetErrorReason has a text for each and an empty string for any other.
        /// </summary>
        public static bool MustCatchException(Exception ex)
            => ex is CsvReadException
            || ex is ArgumentOutOfRangeException
            || ex is CultureNotFoundException;

        public static string GetErrorReason(Exception ex)
            => ex is CsvReadException
                ? "Failed to read the file. Please check whether the character code of the file is UTF-8 or the line feed code is CRLF."
                : ex is ArgumentOutOfRangeException
                    ? "Filename is incorrect."
                    : ex is CultureNotFoundException
                        ? "Not found culuture."
                        : string.Empty;

        /// <summary>
        /// Shows the text in a modal message box titled Fatal error with a stop icon.
        /// </summary>
        public static void ShowMessageBox(this string error)
        {
            System.Windows.MessageBox.Show(error, "Fatal error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
        }
    }
}
