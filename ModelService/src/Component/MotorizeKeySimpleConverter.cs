/*
 * Key for a simple converter. Only the model name is serialized. After deserialization, the
 * converter info is found again by exact name in ApplicationInfo.SimpleConverterCollection, or set
 * to the Unknown sentinel when no name matches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ModelService.Calculation;
using ModelService.Component.MModel;

namespace ModelService.Component
{
    [DataContract(Namespace = "")]
    public class MotorizeKeySimpleConverter : MotorizeGroupKeyAbs
    {
        public MotorizeKeySimpleConverter(SimpleConverterInfo info) : base(info.Name)
        {
            SimpleConverter = info;
        }


        public SimpleConverterInfo SimpleConverter { get; private set; }

        /// <summary>
        /// Not a DataMember, so it is neither saved nor restored. It stays null after
        /// deserialization until it is assigned.
        /// </summary>
        public IEnumerable<SimpleConverterComponent> Components { get; set; }

        public override bool HasUnknownModel => (object) SimpleConverter == SimpleConverterInfo.Unknown;

        /// <summary>
        /// Only ModelName takes part, so keys with different Components still match.
        /// </summary>
        public override bool EqualSerializeData(object value)
        {
            return base.EqualSerializeData(value);
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // The first entry with a matching name across all nested collections is used.
            var q = from cs in ApplicationInfo.SimpleConverterCollection from c in cs where c.Name == ModelName select c;
            var data = q.FirstOrDefault();
            if (data != null)
                SimpleConverter = data;
            else
                SimpleConverter = SimpleConverterInfo.Unknown;
        }
    }
}
