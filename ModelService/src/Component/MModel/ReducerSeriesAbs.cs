/*
 * Abstract base for a reducer series: a reducer type plus its reducers, with a computed category
 * and a text match on nominal gear ratio. ReducerSeries and PartnerGearBoxSeries are registered as
 * known types, so either can be serialized where this base type is declared.
 */
namespace ModelService.Component.MModel
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract( Namespace = "" )]
    [KnownType( typeof( ModelService.Component.MModel.ReducerSeries ) )]
    [KnownType( typeof( ModelService.Component.MModel.PartnerGearBoxSeries ) )]
    public abstract class ReducerSeriesAbs
    {
        #region Protected Constructors

        protected ReducerSeriesAbs( ReducerType reducerType, IEnumerable<ReducerAbs> reducers )
        {
            ReducerType = reducerType;
            Reducers = reducers;
        }

        #endregion Protected Constructors

        #region Public Properties

        /// <summary>
        /// Returns null every time, so comparing against it is a null check.
        /// </summary>
        public static ReducerSeries NotUse => null;

        public ReducerTypeName ReducerTypeName
        {
            get
            {
                // Maps the stored type to its category; any other ReducerType value yields None.
                switch ( ReducerType )
                {
                    case ReducerType.G1:
                        return ReducerTypeName.GenIndMach;

                    case ReducerType.G5:
                        return ReducerTypeName.PrecisionWFlange;

                    case ReducerType.G7:
                        return ReducerTypeName.PrecisionWShaft;

                    case ReducerType.PartnerGearBox:
                        return ReducerTypeName.PartnerGearBox;

                    default:
                        return ReducerTypeName.None;
                }
            }
        }

        /// <summary>
        /// 減速機型名
        /// </summary>
        [DataMember( Order = 1 )]
        public ReducerType ReducerType { get; private set; }

        /// <summary>
        /// 減速比
        /// </summary>
        [DataMember( Order = 2 )]
        public IEnumerable<ReducerAbs> Reducers { get; private set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Exact ordinal string comparison against each reducer's display ratio, so "10" and "10.0"
        /// do not match; an empty series returns false.
        /// </summary>
        public bool ContainsNominalGearRatio( string gearRatio ) => Reducers.Any( reducer => reducer.NominalGearRatio == gearRatio );

        #endregion Public Methods
    }
}
