/*
 * Serializable set of catalog texts for one culture; DriveFeature picks the entry whose Culture
 * equals the current UI culture name, such as "en-US", and otherwise falls back to the "en-US"
 * entry.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    [DataContract(Namespace = "")]
    public class DriveCatalogInfo
    {
        [DataMember(Order = 1)]
        public string Culture { get; private set; }
        [DataMember(Order = 2)]
        public string Summary { get; private set; }
        [DataMember(Order = 3)]
        public string PowerSupply { get; private set; }
        [DataMember(Order = 4)]
        public string Features { get; private set; }

        public DriveCatalogInfo(string culture, string summary, string powerSupply, string features)
        {
            Culture = culture;
            Summary = summary;
            PowerSupply = powerSupply;
            Features = features;
        }
    }
}
