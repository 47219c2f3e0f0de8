/*
 * Abstract base for group-level component keys that are identified by a model name, which is their
 * only serialized member here. The KnownType list names the four concrete subclasses, so the data
 * contract serializer can rebuild them from data typed as this base.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ModelService.Component.MModel;

namespace ModelService.Component
{
    [DataContract(Namespace = "")]
    [KnownType(typeof(MotorizeKeyCommonConverter))]
    [KnownType(typeof(MotorizeKeyMultiAxisAmp))]
    [KnownType(typeof(MotorizeKeySimpleConverter))]
    [KnownType(typeof(MotorizeKeyMultifunctionConverter))]
    public abstract class MotorizeGroupKeyAbs : MotorizeCommonKeyAbs
    {
        protected MotorizeGroupKeyAbs(string modelName)
        {
            ModelName = modelName;
        }

        [DataMember(Order = 0)]
        public string ModelName { get; private set; }

        /// <summary>
        /// Defaults to zero for subclasses that have no rated output.
        /// </summary>
        public virtual decimal RatedOutput => 0;

        public override string UnknownModelName => ModelName;

        public override AppVersion CompatibleVersion => AppVersion.First;

        public override bool IsCancellationTarget(IEnumerable<string> cancellationTarget)
        {
            return false;
        }

        /// <summary>
        /// Compares references only, so two keys with the same ModelName are not Equal here.
        /// </summary>
        public bool Equals(MotorizeGroupKeyAbs key)
        {
            return (object) this == key;
        }

        /// <summary>
        /// The as cast yields null for null or for other key types, which gives false. Otherwise
        /// only ModelName is compared.
        /// </summary>
        public override bool EqualSerializeData(object value)
        {
            var o = value as MotorizeGroupKeyAbs;
            return (object) o != null && ModelName == o.ModelName;
        }
    }
}
