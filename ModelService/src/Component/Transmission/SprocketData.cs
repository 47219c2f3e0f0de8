/*
 * Models one chain-and-sprocket stage from five inputs: the tooth counts, the inertia of each
 * sprocket and the efficiency. Ratio divides the motor-side teeth by the load-side teeth. Inertia
 * adds the load-side sprocket scaled by that ratio squared to the motor-side sprocket. An input
 * error is answered with neutral fallbacks: ratio 1, efficiency 1, inertia 0. Loss torque is
 * always zero.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SyneRia.Extensions;

namespace ModelService.Component.Transmission
{
    /// <summary>
    /// スプロケット（チェーン伝達）. The ratio is the motor-side number of teeth over the load-side
    /// number of teeth. The stage inertia seen from the motor side is the motor-side sprocket plus
    /// the load-side sprocket times the ratio squared.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SprocketData : TransmissionDataAbs
    {
        /// <summary>
        /// There is no public constructor; instances come from reading a profile, as
        /// TransmissionManager.Add does.
        /// </summary>
        private SprocketData() { }

        [DataMember(Order = 1)]
        public Element MotorSideTeeth { get; private set; }

        [DataMember(Order = 2)]
        public Element LoadSideTeeth { get; private set; }

        [DataMember(Order = 3)]
        public Element MotorSideInertia { get; private set; }

        [DataMember(Order = 4)]
        public Element LoadSideInertia { get; private set; }

        [DataMember(Order = 5)]
        public Element SprocketEfficiency { get; private set; }

        /// <summary>
        /// Read from the CompatibiltyAttribute on this stage's TransmissionType value.
        /// </summary>
        public override AppVersion CompatibleVersion => TransmissionType.GetAttribute<CompatibiltyAttribute>().Version;

        public override ElementLight Inertia
        {
            get
            {
                // An error in any of the five inputs gives 0, not a partial sum.
                if (HasError)
                {
                    return new ElementLight(new StandardValue(0m));
                }
                // Example: 15 and 45 teeth give a ratio of 1/3, so inertias 0.002 and 0.009 give
                // 0.002 + 0.009 × 1/9 = 0.003.
                return new ElementLight(MotorSideInertia.StandardValue + LoadSideInertia.StandardValue * StandardValue.Pow(Ratio.StandardValue, 2));
            }
        }

        public override ElementLight Ratio
        {
            get
            {
                // A zero load-side tooth count would divide by zero, so it falls back to 1 like an
                // input error.
                if (MotorSideTeeth.HasError || LoadSideTeeth.HasError || LoadSideTeeth.StandardValue == 0m)
                {
                    return new ElementLight(new StandardValue(1m));
                }
                return new ElementLight(MotorSideTeeth.StandardValue / LoadSideTeeth.StandardValue);
            }
        }

        public override ElementLight Efficiency => ValueOrDefault(SprocketEfficiency, 1m);

        public override ElementLight LossTorque => new ElementLight(new StandardValue(0m));

        /// <summary>
        /// UpdateValue and EqualSerializeData pair these inputs by position, so their order
        /// matters.
        /// </summary>
        protected override IEnumerable<Element> Elements => new[] { MotorSideTeeth, LoadSideTeeth, MotorSideInertia, LoadSideInertia, SprocketEfficiency };
    }
}
