/*
 * Holds one culture name paired with one URL as an immutable serializable record;
 * CadUrlLinkCollection filters a set of these by culture and by non-empty Url to choose the link
 * it returns.
 */
namespace ModelService.Component.MModel
{
    using System.Runtime.Serialization;

    /// <summary>
    /// カルチャ名 ／ URL のデータ構造
    /// </summary>
    [DataContract( Namespace = "" )]
    public class CadUrlLink
    {
        #region Public Constructors

        /// <param name="culture"></param>
        /// <param name="url"></param>
        public CadUrlLink( string culture, string url )
        {
            // Both values are stored unchecked, so a null or empty url can be kept here and is
            // then skipped by the collection's lookup.
            Culture = culture;
            Url = url;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// カルチャ
        /// </summary>
        [DataMember( Order = 1 )]
        public string Culture { get; private set; }

        /// <summary>
        /// URL
        /// </summary>
        [DataMember( Order = 2 )]
        public string Url { get; private set; }

        #endregion Public Properties
    }
}
