/*
 * Serializable set of motor catalog texts for one culture; MotorFeature selects the entry whose
 * Culture equals the current UI culture name and otherwise uses the "en-US" entry.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    [DataContract(Namespace = "")]
    public class MotorCatalogInfo
    {
        [DataMember(Order = 1)]
        public string Culture { get; private set; }
        [DataMember(Order = 2)]
        public string Summary { get; private set; }
        [DataMember(Order = 3)]
        public string Features { get; private set; }
        [DataMember(Order = 4)]
        public string UseCase { get; private set; }

        public MotorCatalogInfo(string culture, string summary, string features, string useCase)
        {
            Culture = culture;
            Summary = summary;
            Features = features;
            UseCase = useCase;
        }
    }
}
