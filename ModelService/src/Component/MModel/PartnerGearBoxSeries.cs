/*
 * Groups partner gear boxes under one reducer type and adds the partner product information.
 */
namespace ModelService.Component.MModel
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract( Namespace = "" )]
    public class PartnerGearBoxSeries : ReducerSeriesAbs
    {
        #region Public Constructors

        /// <summary>
        /// The PartnerGearBox sequence reaches the base as IEnumerable&lt;ReducerAbs&gt; through
        /// interface covariance, so the base holds the same sequence object.
        /// </summary>
        public PartnerGearBoxSeries( PartnerProductInfo partnerProductInfo,
                                     ReducerType reducerType, IEnumerable<PartnerGearBox> reducers )
            : base( reducerType, reducers )
        {
            PartnerProductInfo = partnerProductInfo;
        }

        #endregion Public Constructors

        #region Public Properties

        [DataMember( Order = 1 )]
        public PartnerProductInfo PartnerProductInfo { get; private set; }

        #endregion Public Properties
    }
}
