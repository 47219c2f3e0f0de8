/*
 * Holds data for short-time torque coefficients. One motor condition, described by boost type,
 * motor capacity ranges and pole counts, carries bending-point speed and maximum torque sequences,
 * reduction parameters and two formula lists. Each formula entry pairs a speed range with a
 * formula string through the shared base ConditionShortTimeTrqFomula. The two subclasses add no
 * members, so only their type tells the entries of the two lists apart.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// Element order follows the Order values, not the constructor, so the two formula lists are
    /// written last, after the reduction fields.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MotorConditionShortTimeTrqCoef
    {
        /// <summary>
        /// Stores each argument as given; nothing checks that the two bending-point sequences have
        /// equal length or that the formula lists are non-null.
        /// </summary>
        public MotorConditionShortTimeTrqCoef(VfBoostType boostType,
                                              RangeConditionList motorCapacityRanges,
                                              IEnumerable<int> poles,
                                              IEnumerable<FrqConditionShortTimeTrqFomula> frqConditionShortTimeTrqFomulas,
                                              IEnumerable<SpeedConditionShortTimeTrqFomula> speedConditionShortTimeTrqFomulas,
                                              IEnumerable<decimal> shortBendingPointSpeed,
                                              IEnumerable<decimal> shortBendingPointMaxTorque,
                                              decimal reductionBeginningPoint,
                                              string reductionFormula,
                                              decimal reductionFirstBendingPoint)
        {
            BoostType = boostType;
            MotorCapacityRanges = motorCapacityRanges;
            Poles = poles;
            FrqConditionShortTimeTrqFomulas = frqConditionShortTimeTrqFomulas;
            SpeedConditionShortTimeTrqFomulas = speedConditionShortTimeTrqFomulas;
            ShortBendingPointSpeed = shortBendingPointSpeed;
            ShortBendingPointMaxTorque = shortBendingPointMaxTorque;
            // The three reduction values are kept independent, and ReductionFormula is held as a
            // string without being parsed here.
            ReductionBeginningPoint = reductionBeginningPoint;
            ReductionFormula = reductionFormula;
            ReductionFirstBendingPoint = reductionFirstBendingPoint;
        }

        [DataMember(Order = 1)]
        public VfBoostType BoostType { get; private set;}

        [DataMember(Order = 2)]
        public RangeConditionList MotorCapacityRanges { get; private set; }

        [DataMember(Order = 3)]
        public IEnumerable<int> Poles { get; private set; }

        [DataMember(Order = 4)]
        public IEnumerable<decimal> ShortBendingPointSpeed { get; private set; }

        [DataMember(Order = 5)]
        public IEnumerable<decimal> ShortBendingPointMaxTorque { get; private set; }

        [DataMember(Order = 6)]
        public decimal ReductionBeginningPoint { get; private set; }

        [DataMember(Order = 7)]
        public string ReductionFormula { get; private set; }

        [DataMember(Order = 8)]
        public decimal ReductionFirstBendingPoint { get; private set; }

        [DataMember(Order = 9)]
        public IEnumerable<FrqConditionShortTimeTrqFomula> FrqConditionShortTimeTrqFomulas { get; private set; }

        [DataMember(Order = 10)]
        public IEnumerable<SpeedConditionShortTimeTrqFomula> SpeedConditionShortTimeTrqFomulas { get; private set; }

        /// <summary>
        /// Runs after the serializer has written this object; it reads the torque values and
        /// formula but changes neither them nor the output.
        /// </summary>
        [OnSerialized]
        void OnSerialized(StreamingContext context)
        {
            var annotated = ShortBendingPointMaxTorque.Select((v, i) => new { index = i, value = v });
            foreach (var item in annotated)
            {
                if (item.index < 2)
                {
                    continue;
                }
            }
            if (ReductionFormula != null)
            {
            }
        }
    }

    /// <summary>
    /// Base for both formula kinds; the serialized members are the speed range and the raw formula
    /// text, in that order.
    /// </summary>
    [DataContract(Namespace = "")]
    public class ConditionShortTimeTrqFomula
    {
        public ConditionShortTimeTrqFomula(RangeCondition speedRange, string shortTimeTrqFormula)
        {
            SpeedRange = speedRange;
            ShortTimeTrqFormula = shortTimeTrqFormula;
        }

        [DataMember(Order = 1)]
        public RangeCondition SpeedRange { get; private set; }

        [DataMember(Order = 2)]
        public string ShortTimeTrqFormula { get; private set; }

        /// <summary>
        /// Runs after this object is written, and Split is called on ShortTimeTrqFormula, so that
        /// string must be non-null whenever the object is serialized.
        /// </summary>
        [OnSerialized]
        void OnSerialized(StreamingContext context)
        {
            var formulaValues = ShortTimeTrqFormula.Split(',');
        }
    }

    /// <summary>
    /// Element type of FrqConditionShortTimeTrqFomulas; it only forwards to the base constructor,
    /// so the type alone marks an entry as belonging to that list.
    /// </summary>
    [DataContract(Namespace = "")]
    public class FrqConditionShortTimeTrqFomula : ConditionShortTimeTrqFomula
    {
        public FrqConditionShortTimeTrqFomula(RangeCondition speedRange, string shortTimeTrqFormula)
            : base(speedRange, shortTimeTrqFormula)
        {

        }
    }

    /// <summary>
    /// Element type of SpeedConditionShortTimeTrqFomulas, built exactly like the frequency variant.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SpeedConditionShortTimeTrqFomula : ConditionShortTimeTrqFomula
    {
        public SpeedConditionShortTimeTrqFomula(RangeCondition speedRange, string shortTimeTrqFormula)
            : base(speedRange, shortTimeTrqFormula)
        {

        }
    }
}
