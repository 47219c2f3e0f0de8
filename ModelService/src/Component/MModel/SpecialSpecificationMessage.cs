/*
 * Pairs a model symbol with a message text; both are set once by the constructor and serialized
 * with the symbol first.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.MModel {
  [DataContract(Namespace = "")]
  public class SpecialSpecificationMessage {
    public SpecialSpecificationMessage(string modelSymbol, string message) {
      ModelSymbol = modelSymbol;
      Message = message;
    }

    [DataMember(Order = 1)] public string ModelSymbol { get; private set; }
    [DataMember(Order = 2)] public string Message { get; private set; }
  }
}
