/*
 * Holds one template section per SectionType, filled by deserialization. The indexer and
 * GetInitSection both look up by section type and throw KeyNotFoundException when no template
 * exists, so callers can check ContainsKey first.
 */
using System.Collections.Generic;
using ModelService.Component.Mechanism;
using System.Runtime.Serialization;

namespace ModelService.Component.Motion
{
    [DataContract(Namespace = "")]
    public class InitialSections
    {
        public SectionAbs this[SectionType type]
        {
            get => _initialSections[type];
        }

        public bool ContainsKey(SectionType type)
        {
            return _initialSections.ContainsKey(type);
        }

        public SectionAbs GetInitSection(LoadMechanismType mechanismType, SectionType sectionType)
        {
            return _initialSections[sectionType];
        }

        [DataMember(Order = 1)]
        private Dictionary<SectionType, SectionAbs> _initialSections = new Dictionary<SectionType, SectionAbs>();
    }
}
