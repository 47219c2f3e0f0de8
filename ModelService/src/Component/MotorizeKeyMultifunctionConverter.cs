/*
 * Key for a multifunction converter. It serializes the model name and the selection condition.
 * After deserialization, it looks for the converter that has both the same name and the same
 * condition, and falls back to the Unknown sentinel.
 */
using System.Linq;
using System.Runtime.Serialization;
using ModelService.Component.MModel;

namespace ModelService.Component
{
    [DataContract(Namespace = "")]
    public class MotorizeKeyMultifunctionConverter : MotorizeGroupKeyAbs
    {
        public MotorizeKeyMultifunctionConverter(MultifunctionConverterInfo info, string name) : base(name)
        {
            MultifunctionConverter = info;
            // The condition is copied into a serialized property because the converter info itself
            // is not a DataMember. The lookup on deserialization needs the condition to pick the
            // right entry.
            SelectionCondition = MultifunctionConverter.SelectionCondition;
        }


        public MultifunctionConverterInfo MultifunctionConverter { get; private set; }

        [DataMember(Order = 1)]
        public SelectionCondition SelectionCondition { get; private set; }

        public override bool HasUnknownModel => (object) MultifunctionConverter == MultifunctionConverterInfo.Unknown;

        /// <summary>
        /// Also requires the same resolved info instance. Two keys that both fell back to Unknown
        /// therefore match when their names match.
        /// </summary>
        public override bool EqualSerializeData(object value)
        {
            var v = value as MotorizeKeyMultifunctionConverter;
            return (object) v != null && base.EqualSerializeData(value) &&
                   (object) MultifunctionConverter == v.MultifunctionConverter;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Name matching goes through IsSameName rather than plain string equality. The first
            // entry that meets both conditions wins.
            var q =
                from cs in ApplicationInfo.MultifunctionConverterCollection
                from c in cs
                where c.IsSameName(ModelName) && c.SelectionCondition == SelectionCondition
                select c;
            var data = q.FirstOrDefault();
            if (data != null)
                MultifunctionConverter = data;
            else
                MultifunctionConverter = MultifunctionConverterInfo.Unknown;
        }
    }
}
