/*
 * Resolves one priority number from a list of per-culture entries. Only the list is serialized,
 * and PriorityNumber is recomputed on each read.
 */
namespace ModelService.Component.MModel
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Priorityを一次元配列化したカルチャ名 ／ 優先度番号 のデータ構造 ／ List
    /// </summary>
    [DataContract( Namespace = "" )]
    public class PriorityCollection
    {
        #region Private Fields

        private static readonly string DefaultCulture = "en-US";

        #endregion Private Fields

        #region Public Constructors

        public PriorityCollection( IEnumerable<Priority> priorities )
        {
            Priorities = priorities;
        }

        #endregion Public Constructors

        #region Public Properties

        [DataMember( Order = 1 )]
        public IEnumerable<Priority> Priorities { get; private set; }

        public int PriorityNumber
        {
            get
            {
                // Read on every access, so the result follows the current UI culture at the time
                // of the call.
                var curCulture = CultureInfo.CurrentUICulture.Name;
                // More than one entry for the same culture makes SingleOrDefault throw
                // InvalidOperationException.
                var priorityFilter = Priorities.SingleOrDefault( priority => priority.Culture == curCulture );
                if ( priorityFilter == null )
                {
                    // Falls back to en-US only when the current culture has no entry.
                    priorityFilter = Priorities.SingleOrDefault( priority => priority.Culture == DefaultCulture );
                }
                return priorityFilter.PriorityNumber;
            }
        }

        #endregion Public Properties
    }
}
