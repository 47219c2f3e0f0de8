/*
 * Describes a coupling as a transmission stage that only contributes inertia. Ratio and efficiency
 * are fixed at 1 and loss torque at 0. Inertia passes CouplingInertia to ValueOrDefault with 0 as
 * the default. CompatibleVersion is read from the attribute on the TransmissionType value.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SyneRia.Extensions;

namespace ModelService.Component.Transmission
{
    /// <summary>
    /// カップリング. Adds only its inertia; ratio and efficiency are 1.
    /// </summary>
    [DataContract(Namespace = "")]
    public class CouplingData : TransmissionDataAbs
    {
        /// <summary>
        /// With no public constructor, the properties are filled by the data contract.
        /// </summary>
        private CouplingData() { }

        /// <summary>
        /// カップリングの慣性モーメント
        /// </summary>
        [DataMember(Order = 1)]
        public Element CouplingInertia { get; private set; }

        public override AppVersion CompatibleVersion => TransmissionType.GetAttribute<CompatibiltyAttribute>().Version;

        public override ElementLight Inertia => ValueOrDefault(CouplingInertia, 0m);

        public override ElementLight Ratio => new ElementLight(new StandardValue(1m));

        public override ElementLight Efficiency => new ElementLight(new StandardValue(1m));

        public override ElementLight LossTorque => new ElementLight(new StandardValue(0m));

        /// <summary>
        /// Lists the single input, which is the one element the base class sees.
        /// </summary>
        protected override IEnumerable<Element> Elements => new[] { CouplingInertia };
    }
}
