/*
 * Holds one culture name and its priority number; PriorityCollection picks among these by the
 * current UI culture, with an en-US fallback.
 */
namespace ModelService.Component.MModel
{
    using System.Runtime.Serialization;

    /// <summary>
    /// カルチャ名 ／ 優先度番号 のデータ構造
    /// </summary>
    [DataContract( Namespace = "" )]
    public class Priority
    {
        #region Public Constructors

        /// <summary>
        /// PriorityCollection compares the culture string by exact ordinal equality, so its casing
        /// must match CultureInfo names.
        /// </summary>
        public Priority( string culture, int priorityNumber )
        {
            Culture = culture;
            PriorityNumber = priorityNumber;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// カルチャ
        /// </summary>
        [DataMember( Order = 1 )]
        public string Culture { get; private set; }

        /// <summary>
        /// 優先度番号
        /// </summary>
        [DataMember( Order = 2 )]
        public int PriorityNumber { get; private set; }

        #endregion Public Properties
    }
}
