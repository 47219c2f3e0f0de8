/*
 * Stores the per-motor figures for one gear box and motor pairing. PartnerGearBox keeps a list of
 * these and looks them up by MotorName to answer efficiency, allowable torque and inertia-ratio
 * queries. All values are fixed at construction, and the serializer restores them through the
 * private setters.
 */
namespace ModelService.Component.MModel
{
    using System.Runtime.Serialization;

    /// <summary>
    /// モータと減速機の組み合わせ情報を格納したデータ構造
    /// </summary>
    [DataContract( Namespace = "" )]
    public class CombinedMotorInformation
    {
        /// <summary>
        /// Values are stored unchecked; both inertia ratios are kept because PartnerGearBox takes
        /// the smaller applicable one together with the motor's recommended ratio.
        /// </summary>
        public CombinedMotorInformation( string motorName, decimal efficiency, decimal inertiaRatio, decimal inertiaRatioWithBrake, decimal allowableTorque )
        {
            MotorName = motorName;
            Efficiency = efficiency;
            InertiaRatio = inertiaRatio;
            InertiaRatioWithBrake = inertiaRatioWithBrake;
            AllowableTorque = allowableTorque;
        }

        /// <summary>
        /// モータ名
        /// </summary>
        [DataMember( Order = 1 )]
        public string MotorName
        {
            get;
            private set;
        }

        /// <summary>
        /// 効率 
        /// </summary>
        [DataMember( Order = 2 )]
        public decimal Efficiency
        {
            get;
            private set;
        }

        /// <summary>
        /// イナーシャ比（ブレーキ無し）
        /// </summary>
        [DataMember( Order = 3 )]
        public decimal InertiaRatio
        {
            get;
            private set;
        }

        /// <summary>
        /// イナーシャ比（ブレーキ有り）
        /// </summary>
        [DataMember( Order = 4 )]
        public decimal InertiaRatioWithBrake
        {
            get;
            private set;
        }

        /// <summary>
        /// 許容トルク 
        /// </summary>
        [DataMember( Order = 5 )]
        public decimal AllowableTorque
        {
            get;
            private set;
        }
    }
}
