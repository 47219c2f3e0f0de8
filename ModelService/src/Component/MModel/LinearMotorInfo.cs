/*
 * Describes a linear motor as a serializable record. The constructor forwards the values common to
 * all motors to MotorInfoAbs and keeps the thrust, mass, mass-ratio, cooling and purchase figures
 * itself. It passes literal zeros in three base argument positions. After construction, values
 * change only through deserialization, because every setter is private. ConnectionNumber and
 * MotorSizePriority are computed from the optional PurchaseName on each read and are not
 * serialized.
 */
using SyneRia.Core;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// Members are written in Order 1 to 12, then 14. MotorSizePriority returns the purchase's
    /// ConnectionNumber when PurchaseName has a value and falls back to this.Output when it is
    /// None. ConnectionNumber falls back to 0 instead.
    /// </summary>
    [DataContract(Namespace = "")]
    public class LinearMotorInfo : MotorInfoAbs {
        /// <summary>
        /// 定格推進力
        /// </summary>
        [DataMember(Order = 1)]
        public decimal RatedThrust { get; private set; }

        /// <summary>
        /// 瞬間最大推力
        /// </summary>
        [DataMember(Order = 2)]
        public decimal MaxThrust { get; private set; }

        /// <summary>
        /// 制限後定格推力
        /// </summary>
        [DataMember(Order = 3)]
        public decimal MaximumRatedThrust { get; private set; }

        /// <summary>
        /// 制限後瞬間推力
        /// </summary>
        [DataMember(Order = 4)]
        public decimal MaximumMaxThrust { get; private set; }

        /// <summary>
        /// 推力折れ点速度
        /// </summary>
        [DataMember(Order = 5)]
        public decimal ThrustBendingSpeed { get; private set; }

        /// <summary>
        /// 短絡途中保持電流での最高速度
        /// </summary>
        [DataMember(Order = 6)]
        public IEnumerable<decimal> ShortBendingPointSpeed { get; private set; }

        /// <summary>
        /// 短絡途中保持電流での推力
        /// </summary>
        [DataMember(Order = 7)]
        public IEnumerable<decimal> ShortBendingPointMaxThrust { get; private set; }

        /// <summary>
        /// 磁気吸引力
        /// </summary>
        [DataMember(Order = 8)]
        public decimal MagneticAttractiveForce { get; private set; }

        /// <summary>
        /// 可動子質量
        /// </summary>
        [DataMember(Order = 9)]
        public decimal MoverMass { get; private set; }

        /// <summary>
        /// 推奨最大質量比
        /// </summary>
        [DataMember(Order = 10)]
        public decimal RecommendedMaxMassRatio { get; private set; }

        /// <summary>
        /// 推奨質量比
        /// </summary>
        [DataMember(Order = 11)]
        public Option<IEnumerable<OtherInertiaRatioOrMassRatio>> OtherRecommendedMassRatios { get; private set; }

        /// <summary>
        /// 冷却方式
        /// </summary>
        [DataMember(Order = 12)]
        public string CoolingMethod { get; private set; }

        #region ## 購入機種名 ##

        /// <summary>
        /// 購入機種名
        /// </summary>
        [DataMember(Order = 14)]
        public Option<PurchaseName> PurchaseName { get; private set; }

        /// <summary>
        /// 接続台数
        /// </summary>
        public int ConnectionNumber => this.PurchaseName.Return(module => module.ConnectionNumber, 0);

        /// <summary>
        /// モータ容量優先度
        /// </summary>
        public Decimal MotorSizePriority => this.PurchaseName.Return(module => module.ConnectionNumber, this.Output);

        #endregion

        /// <summary>
        /// Only name, output, both currents, maxSpeed and the later shared flags reach the base.
        /// The fifth, seventh and eighth base arguments are fixed at 0 for every linear motor,
        /// whatever the caller passes.
        /// </summary>
        public LinearMotorInfo(string name, decimal output, decimal ratedCurrent, decimal maxCurrent, decimal maxSpeed, decimal ratedThrust, decimal maxThrust, decimal maximumRatedThrust, decimal maximumMaxThrust, decimal thrustBendingSpeed, IEnumerable<decimal> shortBendingPointSpeed, IEnumerable<decimal> shortBendingPointMaxThrust, decimal magneticAttractiveForce, decimal moverMass, Option<IEnumerable<OtherInertiaRatioOrMassRatio>> otherRecommendedMassRatios, decimal recommendedMaxMassRatio, decimal reverseMotorEfficiency, IEnumerable<string> applicableAmpModels, IEnumerable<string> applicableDriveUnitsModels, int waterproof, int dustproof, bool hasBrake, bool hasSpecRestrictionByCable, bool hasMultiCombiAmp, ReduceRatingRatioInfoAbs reduceRatingRatioInfo, Temperature temperature, int altitude, CurrentCalculationType currentCalculationType, Option<CurrentCalculationInfo> currentCalculationInfo, bool isTorqUp, string coolingMethod, Option<PurchaseName> purchaseName, bool isTorqueMaximization) : base(name, output, ratedCurrent, maxCurrent, 0, maxSpeed, 0, 0, hasBrake, reverseMotorEfficiency, applicableAmpModels, waterproof, dustproof, hasSpecRestrictionByCable, hasMultiCombiAmp, reduceRatingRatioInfo, temperature, altitude, applicableDriveUnitsModels, currentCalculationType, currentCalculationInfo, isTorqUp, isTorqueMaximization) {
            RatedThrust = ratedThrust;
            MaxThrust = maxThrust;
            MaximumRatedThrust = maximumRatedThrust;
            MaximumMaxThrust = maximumMaxThrust;
            ThrustBendingSpeed = thrustBendingSpeed;
            // Both sequences are kept as the references the caller passed, not copied. A deferred
            // LINQ query passed here is therefore evaluated again each time the property is
            // enumerated.
            ShortBendingPointSpeed = shortBendingPointSpeed;
            ShortBendingPointMaxThrust = shortBendingPointMaxThrust;
            MagneticAttractiveForce = magneticAttractiveForce;
            MoverMass = moverMass;
            // This may be None, meaning there are no extra recommended ratios beyond
            // RecommendedMaxMassRatio.
            OtherRecommendedMassRatios = otherRecommendedMassRatios;
            RecommendedMaxMassRatio = recommendedMaxMassRatio;
            CoolingMethod = coolingMethod;
            // Assigned last, but nothing here depends on that order: the two properties derived
            // from it are computed at read time.
            PurchaseName = purchaseName;
        }

        /// <summary>
        /// The serializer calls this after the object has been written. It changes no state.
        /// </summary>
        [OnSerialized]
        private void OnSerialized(StreamingContext context) {
        }
    }
}
