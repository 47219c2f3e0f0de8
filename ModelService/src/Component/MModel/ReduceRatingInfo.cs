/*
 * Holds the derating data for a motor: the conditions under which ratings are reduced, an optional
 * oil seal value and optional temperature and altitude curves. The abstract base carries the
 * serialized members, and KnownType lets a base-typed member deserialize as the concrete
 * ReduceRatingRatioInfo. ReduceRatingInfo is one curve, stored as a sequence of points.
 */
using SyneRia.Core;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    [DataContract(Namespace = "")]
    [KnownType(typeof(ReduceRatingRatioInfo))]
    public abstract class ReduceRatingRatioInfoAbs
    {
        protected ReduceRatingRatioInfoAbs() {
        }

        /// <summary>
        /// Each subclass decides which members make the derating data count as present.
        /// </summary>
        public abstract bool HasValue { get; }

        [DataMember(Order = 1)]
        public IEnumerable<ReduceRatingCondition> ReduceRatingConditions { get; protected set; }

        [DataMember(Order = 2)]
        public Option<decimal> OilSeal { get; protected set; }

        [DataMember(Order = 3)]
        public Option<ReduceRatingInfo> Temperature { get; protected set; }

        [DataMember(Order = 4)]
        public Option<ReduceRatingInfo> Altitude { get; protected set; }
    }

    [DataContract(Namespace = "")]
    public class ReduceRatingRatioInfo : ReduceRatingRatioInfoAbs
    {
        public ReduceRatingRatioInfo(IEnumerable<ReduceRatingCondition> reduceRatingConditions, Option<decimal> oilSeal, Option<ReduceRatingInfo> temperature, Option<ReduceRatingInfo> altitude) {
            this.ReduceRatingConditions = reduceRatingConditions;
            this.OilSeal = oilSeal;
            this.Temperature = temperature;
            this.Altitude = altitude;
        }

        /// <summary>
        /// Altitude-only form. The conditions list holds just ReduceRatingCondition.None, while
        /// OilSeal and Temperature are None.
        /// </summary>
        public ReduceRatingRatioInfo(Option<ReduceRatingInfo> altitude) {
            this.ReduceRatingConditions = new List<ReduceRatingCondition>() { ReduceRatingCondition.None };
            this.OilSeal = Option<decimal>.None;
            this.Temperature = Option<ReduceRatingInfo>.None;
            this.Altitude = altitude;
        }

        public override bool HasValue {
            get {
                // Only the temperature and altitude curves count. Data with only an oil seal
                // value, or only conditions, reports false.
                return this.Temperature.HasValue || this.Altitude.HasValue;
            }
        }
    }

    [DataContract(Namespace = "")]
    public class ReduceRatingInfo
    {
        /// <summary>
        /// The points are stored as given, without copying or sorting.
        /// </summary>
        public ReduceRatingInfo(IEnumerable<StandardValuePoint> reduceRatingPoint) {
            this.ReduceRatingPoint = reduceRatingPoint;
        }

        [DataMember(Order = 1)]
        public IEnumerable<StandardValuePoint> ReduceRatingPoint { get; private set; }
    }
}
