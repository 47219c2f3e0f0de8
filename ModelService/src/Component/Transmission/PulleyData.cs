/*
 * Computes a belt stage's ratio and motor-side inertia from six deserialized Elements, falling
 * back to neutral values when the inputs cannot be used. Ratio returns 1 when either diameter has
 * an error or the load-side diameter is zero. Inertia reuses Ratio and squares it to refer the
 * load-side pulley to the motor side. Inertia returns 0 when HasError is set or the load-side
 * diameter is zero.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SyneRia.Extensions;

namespace ModelService.Component.Transmission
{
    /// <summary>
    /// プーリー（ベルト伝達）. The ratio is the motor-side diameter over the load-side diameter.
    /// The stage inertia seen from the motor side is the motor-side pulley, plus the load-side
    /// pulley times the ratio squared, plus the belt mass at the motor-side pulley radius.
    /// </summary>
    [DataContract(Namespace = "")]
    public class PulleyData : TransmissionDataAbs
    {
        private PulleyData() { }

        [DataMember(Order = 1)]
        public Element MotorSideDiameter { get; private set; }

        [DataMember(Order = 2)]
        public Element LoadSideDiameter { get; private set; }

        [DataMember(Order = 3)]
        public Element MotorSideInertia { get; private set; }

        [DataMember(Order = 4)]
        public Element LoadSideInertia { get; private set; }

        [DataMember(Order = 5)]
        public Element BeltMass { get; private set; }

        [DataMember(Order = 6)]
        public Element PulleyEfficiency { get; private set; }

        public override AppVersion CompatibleVersion => TransmissionType.GetAttribute<CompatibiltyAttribute>().Version;

        public override ElementLight Inertia
        {
            get
            {
                // With a zero load-side diameter, Ratio would fall back to 1; here the whole
                // inertia becomes 0 instead.
                if (HasError || LoadSideDiameter.StandardValue == 0m)
                {
                    return new ElementLight(new StandardValue(0m));
                }
                // For example, a motor-side diameter of 0.1 gives a radius of 0.05, so a belt mass
                // of 2 adds 2 × 0.0025 = 0.005.
                var radius = MotorSideDiameter.StandardValue / 2m;
                // For example, with pulley inertias 0.001 and 0.004 and diameters 0.1 and 0.2, the
                // ratio is 0.5. The sum is then 0.001 + 0.004 × 0.25 + 0.005 = 0.007.
                return new ElementLight(MotorSideInertia.StandardValue
                    + LoadSideInertia.StandardValue * StandardValue.Pow(Ratio.StandardValue, 2)
                    + BeltMass.StandardValue * StandardValue.Pow(radius, 2));
            }
        }

        public override ElementLight Ratio
        {
            get
            {
                if (MotorSideDiameter.HasError || LoadSideDiameter.HasError || LoadSideDiameter.StandardValue == 0m)
                {
                    return new ElementLight(new StandardValue(1m));
                }
                // Motor side over load side, so diameters 0.1 and 0.2 give 0.5.
                return new ElementLight(MotorSideDiameter.StandardValue / LoadSideDiameter.StandardValue);
            }
        }

        public override ElementLight Efficiency => ValueOrDefault(PulleyEfficiency, 1m);

        public override ElementLight LossTorque => new ElementLight(new StandardValue(0m));

        protected override IEnumerable<Element> Elements => new[] { MotorSideDiameter, LoadSideDiameter, MotorSideInertia, LoadSideInertia, BeltMass, PulleyEfficiency };
    }
}
