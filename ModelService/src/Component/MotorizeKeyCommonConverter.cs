/*
 * Key for a common converter. Only the model name is serialized. After deserialization, the
 * converter info is found again by name in ApplicationInfo.CommonConverterCollection. If no entry
 * matches, the Unknown sentinel is used, and HasUnknownModel then reports true.
 */
using System.Linq;
using System.Runtime.Serialization;
using ModelService.Component.MModel;

namespace ModelService.Component
{
    [DataContract(Namespace = "")]
    public class MotorizeKeyCommonConverter : MotorizeGroupKeyAbs
    {
        public MotorizeKeyCommonConverter(MModel.CommonConverterInfo info) : base(info.Name)
        {
            CommonConverterInfo = info;
        }


        public CommonConverterInfo CommonConverterInfo { get; private set; }

        public override decimal RatedOutput => CommonConverterInfo.RatedOutput;

        /// <summary>
        /// Compares the reference to the Unknown sentinel, which the deserialization lookup assigns
        /// when no name matches.
        /// </summary>
        public override bool HasUnknownModel => (object) CommonConverterInfo == MModel.CommonConverterInfo.Unknown;

        public override bool EqualSerializeData(object value)
        {
            return base.EqualSerializeData(value);
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Flattens the nested collections and matches on the exact name. If names repeat, the
            // first match wins.
            var q = from cs in ApplicationInfo.CommonConverterCollection from c in cs where c.Name == ModelName select c;
            var data = q.FirstOrDefault();
            if (data != null)
                CommonConverterInfo = data;
            else
                CommonConverterInfo = MModel.CommonConverterInfo.Unknown;
        }
    }
}
