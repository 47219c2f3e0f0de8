/*
 * Abstract base for gear reducers that holds the gear ratios, gear case inertia, maximum input
 * speed and shaft-through direction shared by Reducer and PartnerGearBox. Both ratios are kept as
 * strings, so numeric use requires parsing, and ContainsNominalGearRatio compares the nominal
 * ratio as text.
 */
namespace ModelService.Component.MModel
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The KnownType attributes let the serializer round-trip Reducer and PartnerGearBox objects
    /// held in ReducerAbs-typed members, such as a series' Reducers.
    /// </summary>
    [DataContract( Namespace = "" )]
    [KnownType( typeof( ModelService.Component.MModel.Reducer ) )]
    [KnownType( typeof( ModelService.Component.MModel.PartnerGearBox ) )]
    public abstract class ReducerAbs
    {
        #region Protected Constructors

        /// <summary>
        /// Protected, so only derived types construct it; the values are stored unchecked.
        /// </summary>
        protected ReducerAbs( string nominalGearRatio, string actualGearRatio, decimal inertia, decimal maxSpeed, string mountDirection )
        {
            NominalGearRatio = nominalGearRatio;
            ActualGearRatio = actualGearRatio;
            Inertia = inertia;
            MaxSpeed = maxSpeed;
            MountDirection = mountDirection;
        }

        #endregion Protected Constructors

        #region Public Properties

        /// <summary>
        /// 減速比(表示用_有効数字３桁)
        /// </summary>
        [DataMember( Order = 1 )]
        public string NominalGearRatio { get; private set; }

        /// <summary>
        /// 減速比(演算用_有効数字５桁)
        /// </summary>
        [DataMember( Order = 2 )]
        public string ActualGearRatio { get; private set; }

        /// <summary>
        /// ギヤケース慣性モーメント（JL') 
        /// </summary>
        [DataMember( Order = 3 )]
        public decimal Inertia { get; private set; }

        /// <summary>
        /// 最大入力回転数
        /// </summary>
        [DataMember( Order = 4 )]
        public decimal MaxSpeed { get; private set; }

        /// <summary>
        /// 軸貫通方向
        /// </summary>
        [DataMember( Order = 5 )]
        public string MountDirection { get; private set; }

        #endregion Public Properties
    }
}
