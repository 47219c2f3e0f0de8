/*
 * Serializable list of secret function entries. After deserialization, it drops every entry whose
 * function code carries ObsoleteAttribute, so saved data does not bring back retired functions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia.Extensions;
using ModelService.Component.SecretFunction;

namespace ModelService.Component
{
    [DataContract(Namespace = "")]
    public class ValidFuncList
    {
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Where is deferred, so the filter runs again each time the sequence is enumerated.
            ValidFuncName =
                ValidFuncName.Where(a => a.SecretFunctionCode.GetAttribute<System.ObsoleteAttribute>() == null);
        }


        [DataMember]
        public IEnumerable<SecretFunctionInfo> ValidFuncName { get; set; } = Enumerable.Empty<SecretFunctionInfo>();
    }
}
