/*
 * Describes one partner-supplied gear box. Ratios, inertia, speed and mount direction go to
 * ReducerAbs, while this class adds protection ratings, installations, temperature, altitude,
 * loads and a private list of per-motor figures. Callers query that list by motor name, and each
 * query scans it again.
 */
namespace ModelService.Component.MModel
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract( Namespace = "" )]
    public class PartnerGearBox : ReducerAbs
    {
        #region Public Constructors

        /// <summary>
        /// The combined-motor sequence is stored as given, so a lazily evaluated query passed in is
        /// enumerated again by every lookup.
        /// </summary>
        public PartnerGearBox( string name, int waterproof, int dustproof, IEnumerable<string> installations
                             , Temperature temperature, int altitude, decimal allowableRadialLoad, decimal allowableThrustlLoad
                             , IEnumerable<CombinedMotorInformation> combinedMotorInformation
                             , string nominalGearRatio, string actualGearRatio, decimal inertia, decimal maxSpeed, string mountDirection )
            : base( nominalGearRatio, actualGearRatio, inertia, maxSpeed, mountDirection )
        {
            Name = name;
            Waterproof = waterproof;
            Dustproof = dustproof;
            Installations = installations;
            Temperature = temperature;
            Altitude = altitude;
            AllowableRadialLoad = allowableRadialLoad;
            AllowableThrustlLoad = allowableThrustlLoad;
            // Although this property is private, its DataMember attribute makes
            // DataContractSerializer include it, so the per-motor data survives serialization.
            CombinedMotorInformation = combinedMotorInformation;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Deferred projection over the private list and not serialized; it reflects the list's
        /// contents at the time it is enumerated.
        /// </summary>
        public IEnumerable<string> AvailableMotorNames => CombinedMotorInformation.Select( cmi => cmi.MotorName );

        /// <summary>
        /// 減速機名
        /// </summary>
        [DataMember( Order = 1 )]
        public string Name { get; private set; }

        /// <summary>
        /// IP 保護等級（防水）
        /// </summary>
        [DataMember( Order = 2 )]
        public int Waterproof { get; private set; }

        /// <summary>
        /// IP 保護等級（防塵）
        /// </summary>
        [DataMember( Order = 3 )]
        public int Dustproof { get; private set; }

        /// <summary>
        /// 設置向きリスト
        /// </summary>
        [DataMember( Order = 4 )]
        public IEnumerable<string> Installations { get; private set; }

        /// <summary>
        /// 許容温度
        /// </summary>
        [DataMember( Order = 5 )]
        public Temperature Temperature { get; private set; }

        /// <summary>
        /// 使用条件：標準 標高
        /// </summary>
        [DataMember( Order = 6 )]
        public int Altitude { get; private set; }

        /// <summary>
        /// 許容ラジアル荷重 
        /// </summary>
        [DataMember( Order = 7 )]
        public decimal AllowableRadialLoad { get; private set; }

        /// <summary>
        /// 許容スラスト荷重 
        /// </summary>
        [DataMember( Order = 8 )]
        public decimal AllowableThrustlLoad { get; private set; }

        #endregion Public Properties

        #region Private Properties

        /// <summary>
        /// モータと減速機の組み合わせ情報
        /// </summary>
        [DataMember( Order = 9 )]
        private IEnumerable<CombinedMotorInformation> CombinedMotorInformation { get; set; }

        #endregion Private Properties

        #region Public Methods

        public decimal GetAllowableTorque( string motorName )
        {
            // Zero signals a motor that is not in the list. A motor name listed twice makes
            // SingleOrDefault throw InvalidOperationException, and the same holds for
            // GetEfficiency and GetInertiaRatio.
            var cmi = CombinedMotorInformation.SingleOrDefault( c => c.MotorName == motorName );

            return cmi == null ? 0 : cmi.AllowableTorque;
        }

        public decimal GetEfficiency( string motorName )
        {
            var cmi = CombinedMotorInformation.SingleOrDefault( c => c.MotorName == motorName );

            return cmi == null ? 0 : cmi.Efficiency;
        }

        public decimal GetInertiaRatio( string motorName, bool hasBrakeOption, decimal motorRecommendedInertiaRatio )
        {
            var cmi = CombinedMotorInformation.SingleOrDefault( c => c.MotorName == motorName );
            // Returns the smallest applicable ratio: with InertiaRatio 10, InertiaRatioWithBrake 8
            // and a recommended ratio of 15, the brake case gives 8 and the no-brake case gives
            // 10. An unknown motor gives 0 regardless of the brake flag.
            return cmi == null ? 0 : hasBrakeOption ? new[] { cmi.InertiaRatio, cmi.InertiaRatioWithBrake, motorRecommendedInertiaRatio }.Min()
                                                    : new[] { cmi.InertiaRatio, motorRecommendedInertiaRatio }.Min();
        }

        /// <summary>
        /// Uses Any, so unlike the getters it does not throw when a motor name appears more than
        /// once.
        /// </summary>
        public bool IsAvailableMotor( string motorName ) => CombinedMotorInformation.Any( cmi => cmi.MotorName == motorName );

        #endregion Public Methods
    }
}
