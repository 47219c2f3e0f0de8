/*
 * Serializable pairing of one model symbol with a list of names; values come from the constructor
 * or, when read back by the data contract serializer, through the private setters.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    [DataContract(Namespace = "")]
    public class CommunicationType
    {
        [DataMember(Order = 1)]
        public string ModelSymbol { get; private set; }
        [DataMember(Order = 2)]
        public IEnumerable<string> Names { get; private set; }

        public CommunicationType(string modelSymbol, IEnumerable<string> names)
        {
            ModelSymbol = modelSymbol;
            Names = names;
        }
    }
}
