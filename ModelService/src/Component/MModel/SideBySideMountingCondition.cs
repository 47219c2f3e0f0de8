/*
 * Represents one side-by-side mounting condition: a motor output paired with an upper value for
 * the effective load rate and a message, set once by the constructor and serialized in the
 * declared order.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.MModel {
  [DataContract(Namespace = "")]
  public class SideBySideMountingCondition {
    [DataMember(Order = 1)] public decimal MotorOutput { get; private set; }
    [DataMember(Order = 2)] public int EffectiveLoadRateUpperValue { get; private set; }
    [DataMember(Order = 3)] public string SideBySideMountingProprietyMessage { get; private set; }

    public SideBySideMountingCondition(decimal motorOutput, int effectiveLoadRateUpperValue, string sideBySideMountingProprietyMessage)
    {
      MotorOutput = motorOutput;
      EffectiveLoadRateUpperValue = effectiveLoadRateUpperValue;
      SideBySideMountingProprietyMessage = sideBySideMountingProprietyMessage;
    }
  }
}
