/*
 * Pairs one speed with one load inertia or mass ratio as an immutable serializable value, set only
 * by the constructor or by the serializer.
 */
namespace ModelService.Component.MModel
{
    using System.Runtime.Serialization;

    /// <summary>
    /// イナーシャマッチング条件で入力される速度とイナーシャ比
    /// </summary>
    [DataContract( Namespace = "" )]
    public class OtherInertiaRatioOrMassRatio
    {
        /// <summary>
        /// 速度
        /// </summary>
        [DataMember( Order = 1 )]
        public decimal Speed { get; private set; }

        /// <summary>
        /// 負荷イナーシャまたは質量比
        /// </summary>
        [DataMember( Order = 2 )]
        public decimal Ratio { get; private set; }

        /// <summary>
        /// Both values are stored without range checks.
        /// </summary>
        public OtherInertiaRatioOrMassRatio( decimal speed, decimal ratio )
        {
            Speed = speed;
            Ratio = ratio;
        }
    }
}
