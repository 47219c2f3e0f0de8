/*
 * Data-contract types that pair a culture name with a URL and choose the URL for the current
 * culture. GetUrlLink skips links with an empty URL. It prefers the link whose culture matches the
 * culture captured by CultureData.Init, falls back to the en-US link, and returns null if neither
 * exists.
 */
namespace SyneRia.Globalization
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "")]
    public class UrlLink
    {
        [DataMember(Order = 1)]
        public string Culture { get; private set; }

        [DataMember(Order = 2)]
        public string Url { get; private set; }

        public UrlLink(string culture, string url)
        {
            this.Culture = culture;
            this.Url = url;
        }
    }

    [DataContract(Namespace = "")]
    public class UrlLinkCollection
    {
        [DataMember(Order = 1)]
        public IEnumerable<UrlLink> UrlLinks { get; private set; }

        /// <summary>
        /// Read once, when the class is first used, from the English default entry.
        /// </summary>
        static readonly string DefaultCulture = CultureData.DefaultCultureData.CultureInfo.Name;

        public UrlLinkCollection(IEnumerable<UrlLink> urlLinks) => this.UrlLinks = urlLinks;

        public string GetUrlLink()
        {
            var sysLocale = CultureData.DefaultCulture.Name;
            // Two non-empty links with the same matching culture make SingleOrDefault throw. For
            // example, with links for ja-JP and en-US and a system culture of fr-FR, the en-US URL
            // is returned.
            return this.UrlLinks.Where(link => !string.IsNullOrEmpty(link.Url)).SingleOrDefault(link => link.Culture == sysLocale)?.Url ??
                this.UrlLinks.Where(link => !string.IsNullOrEmpty(link.Url)).SingleOrDefault(link => link.Culture == DefaultCulture)?.Url;
        }
    }
}
