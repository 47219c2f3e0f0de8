/*
 * Records the process culture at startup and holds a fixed list of supported cultures: English
 * (en-US, the fallback), Japanese and Simplified Chinese. Init must run before DefaultCulture,
 * DefaultUICulture or IsNotJapanOSCulture is read, since they are null until then. Lookups by LCID
 * or name return the matching list entry, or DefaultCultureData when none matches.
 */
namespace SyneRia.Globalization
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public class CultureData
    {
        public static CultureInfo OSCulture => CultureInfo.InstalledUICulture;
        public static CultureInfo DefaultCulture { get; private set; }
        public static CultureInfo DefaultUICulture { get; private set; }

        /// <summary>
        /// Compares the culture captured by Init, not OSCulture.
        /// </summary>
        public static bool IsNotJapanOSCulture => DefaultCulture.Name != "ja-JP";

        public static void Init()
        {
            DefaultCulture = CultureInfo.CurrentCulture;
            DefaultUICulture = CultureInfo.CurrentUICulture;
        }

        CultureData(string name, string culture) { this.Name = name; this.CultureInfo = new CultureInfo(culture); }
        public static CultureData CreateCultureData(string name, string culture) => new CultureData(name, culture);

        /// <summary>
        /// SingleOrDefault throws if two entries match; when none matches, the English entry is
        /// returned.
        /// </summary>
        public static CultureData GetCultureData(int lcid) => DefaultCultureList.SingleOrDefault(c => c.CultureInfo.LCID == lcid) ?? DefaultCultureData;
        public static CultureData GetCultureData(string name) => DefaultCultureList.SingleOrDefault(c => c.CultureInfo.Name == name) ?? DefaultCultureData;
        public static CultureData GetCultureData(IEnumerable<CultureData> cultureList, string name) => cultureList.SingleOrDefault(c => c.CultureInfo.Name == name) ?? DefaultCultureData;

        public string Name { get; set; }
        public CultureInfo CultureInfo { get; set; }
        /// <summary>
        /// True when the display name is not one of the built-in entries, for example a CultureData
        /// created with the name "French".
        /// </summary>
        public bool IsOtherLanguage => DefaultCultureList.All(x => x.Name != this.Name);

        /// <summary>
        /// Declared before DefaultCultureList because static initializers run in text order, so the
        /// list receives this instance rather than null.
        /// </summary>
        public static CultureData DefaultCultureData { get; } = new CultureData("English", "en-US");
        public static IEnumerable<CultureData> DefaultCultureList { get; } = new[] {
            DefaultCultureData,
            new CultureData("Japanese", "ja-JP"),
            new CultureData("ChineseSimplified", "zh-CN")
        };
    }
}
