/*
 * Describes the derating of a motor drive: a set of conditions, an optional oil seal value, and
 * optional temperature and altitude point sets. The abstract base declares these as serializable
 * members with protected setters, so only subclasses fill them. The KnownType attribute lets the
 * data contract serializer handle the concrete subclass wherever the base type is declared.
 * HasValue reports whether temperature or altitude data is present, and an oil seal value on its
 * own does not count.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SyneRia.Core;

namespace ModelService.Component.MModel.Sv.MotorDrv
{
    ///<summary>
    /// 减额变化比率数值 类
    ///</summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(ReduceRatingRatioInfo))]
    public abstract class ReduceRatingRatioInfoAbs {
        /// <summary>
        /// 减额变化条件
        /// </summary>
        [DataMember(Order = 1)]
        public IEnumerable<ReduceRatingCondition> ReduceRatingConditions { get; protected set; }

        /// <summary>
        /// 减额变化 油封(Seal Value)
        /// </summary>
        [DataMember(Order = 2)]
        public Option<decimal> OilSeal { get; protected set; }

        /// <summary>
        /// 减额变化 温度
        /// </summary>
        [DataMember(Order = 3)]
        public Option<ReduceRatingInfo> Temperature { get; protected set; }

        /// <summary>
        /// 减额变化 高度
        /// </summary>
        [DataMember(Order = 4)]
        public Option<ReduceRatingInfo> Altitude { get; protected set; }

        /// <summary>
        /// 减额变化比率数值 类
        /// </summary>
        protected ReduceRatingRatioInfoAbs() {
        }

        /// <summary>
        /// 是否存在 减额变化
        /// 存在返回 true;
        /// 不存在返回 false;
        /// </summary>
        public abstract bool HasValue { get; }
    }

    /// <summary>
    /// 减额变化比率数值 表示
    /// </summary>
    [DataContract(Namespace = "")]
    public class ReduceRatingRatioInfo : ReduceRatingRatioInfoAbs {
        /// <summary>
        /// The full form, used when the conditions, oil seal and temperature data are all known.
        /// Each argument is stored as given.
        /// </summary>
        public ReduceRatingRatioInfo(IEnumerable<ReduceRatingCondition> reduceRatingConditions, Option<decimal> oilSeal, Option<ReduceRatingInfo> temperature, Option<ReduceRatingInfo> altitude) {
            this.ReduceRatingConditions = reduceRatingConditions;
            this.OilSeal                = oilSeal;
            this.Temperature            = temperature;
            this.Altitude               = altitude;
        }

        /// <summary>
        /// The altitude-only form. The conditions become a single None entry, and the oil seal and
        /// temperature are empty, so HasValue here depends only on whether the altitude has a
        /// value.
        /// </summary>
        public ReduceRatingRatioInfo(Option<ReduceRatingInfo> altitude) {
            this.ReduceRatingConditions = new List<ReduceRatingCondition> { ReduceRatingCondition.None };
            this.OilSeal                = Option<decimal>.None;
            this.Temperature            = Option<ReduceRatingInfo>.None;
            this.Altitude               = altitude;
        }

        /// <summary>
        /// 是否存在 减额变化
        /// 存在返回 true;
        /// 不存在返回 false;
        /// </summary>
        public override bool HasValue => this.Temperature.HasValue || this.Altitude.HasValue;
    }
}
