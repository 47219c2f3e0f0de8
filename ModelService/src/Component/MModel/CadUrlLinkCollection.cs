/*
 * Chooses one URL from a list of culture-tagged links. The CadUrlLink getter first matches the
 * culture from CultureData.DefaultCulture, then falls back to the culture name held in the static
 * field. Only CadUrlLinks is serialized, and the choice is recomputed on every read.
 */
namespace ModelService.Component.MModel
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.Serialization;
    using SyneRia.Globalization;

    /// <summary>
    /// CadUrlLinkを一次元配列化したカルチャ名 ／ URL のデータ構造 ／ List
    /// </summary>
    [DataContract( Namespace = "" )]
    public class CadUrlLinkCollection
    {
        #region Private Fields

        /// <summary>
        /// Evaluated once when the type is initialized, unlike the culture the getter reads on each
        /// access.
        /// </summary>
        private static readonly string DefaultCulture = CultureData.DefaultCultureData.CultureInfo.Name;

        #endregion Private Fields

        #region Public Constructors

        public CadUrlLinkCollection( IEnumerable<CadUrlLink> cadUrlLinks )
        {
            CadUrlLinks = cadUrlLinks;
        }

        #endregion Public Constructors

        #region Public Properties

        public string CadUrlLink
        {
            get
            {
                var sysLocale = CultureData.DefaultCulture.Name;
                // Entries with a null or empty Url are dropped before matching, so they are never
                // chosen; two usable entries for the same culture make SingleOrDefault throw
                // InvalidOperationException.
                var link = CadUrlLinks.Where( l => !string.IsNullOrEmpty( l.Url ) )
                                      .SingleOrDefault( l => l.Culture == sysLocale )
                        ?? CadUrlLinks.Where( l => !string.IsNullOrEmpty( l.Url ) )
                                      .SingleOrDefault( l => l.Culture == DefaultCulture );
                // Null when neither culture has a usable entry, which includes an empty list.
                return link?.Url;
            }
        }

        /// <summary>
        /// CadUrlLinkを一次元配列化したLIst
        /// </summary>
        [DataMember( Order = 1 )]
        public IEnumerable<CadUrlLink> CadUrlLinks { get; private set; }

        #endregion Public Properties
    }
}
