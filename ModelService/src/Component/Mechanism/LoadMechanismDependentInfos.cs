/*
 * Looks up a SpecificationInfo for a specification type in two tables: one specific to a load
 * mechanism type and one shared by all. When neither table has an entry, it returns an info with
 * empty text and no unit.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ModelService.Component.Mechanism
{
    [DataContract]
    public class LoadMechanismDependentInfos
    {
        public LoadMechanismDependentInfos(
            Dictionary<SpecificationType, SpecificationInfo> commonInfos,
            Dictionary<LoadMechanismType, Dictionary<SpecificationType, SpecificationInfo>> mechanismTypeDependentInfos)
        {
            CommonInfos = commonInfos;
            MechanismTypeDependentInfos = mechanismTypeDependentInfos;
        }

        /// <summary>機構特有の仕様情報以外の情報</summary>
        [DataMember]
        public Dictionary<SpecificationType, SpecificationInfo> CommonInfos { get; private set; }

        /// <summary>機構特有の仕様情報</summary>
        [DataMember]
        public Dictionary<LoadMechanismType, Dictionary<SpecificationType, SpecificationInfo>> MechanismTypeDependentInfos { get; private set; }

        public SpecificationInfo Get(LoadMechanismType loadMechanismType, SpecificationType specificationType)
        {
            // Both keys must be present for the mechanism-specific entry to win. A mechanism type
            // without that specification still falls back to CommonInfos.
            if (MechanismTypeDependentInfos.ContainsKey(loadMechanismType) &&
                MechanismTypeDependentInfos[loadMechanismType].ContainsKey(specificationType))
            {
                return MechanismTypeDependentInfos[loadMechanismType][specificationType];
            }
            else if (CommonInfos.ContainsKey(specificationType))
            {
                return CommonInfos[specificationType];
            }

            // Uses the text-unit constructor, so the result has UnitType None. CreateWaveCaption
            // then shows the empty static text instead of calling its unit getter.
            return new SpecificationInfo(string.Empty, string.Empty);
        }

        /// <summary>モーター側の仕様情報</summary>
        /// <param name="specificationType"></param>
        /// <returns></returns>
        public SpecificationInfo Get(SpecificationType specificationType)
        {
            // Motor-side lookups ignore the mechanism-specific table and consult only CommonInfos.
            if (CommonInfos.ContainsKey(specificationType))
            {
                return CommonInfos[specificationType];
            }
            return new SpecificationInfo(string.Empty, string.Empty);
        }
    }
}
