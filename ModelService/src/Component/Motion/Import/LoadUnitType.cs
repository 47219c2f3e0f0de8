using System.Runtime.Serialization;
using ModelService.Component.Mechanism;
using ModelService.Component.Unit;

namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// 取り込む項目の名前、種類と単位
    /// Saved with the import user settings, so the selected unit of each item is restored the
    /// next time a file is imported.
    /// </summary>
    [DataContract(Namespace = "")]
    public class LoadUnitType
    {
        /// <summary>
        /// The mechanism type is taken for the item, but the name, type and unit do not depend on
        /// it, so it is not kept.
        /// </summary>
        public LoadUnitType(string name, SpecificationType type, UnitTypeProvider provider, bool isSelectorUnit, MechanismType mechanismType)
        {
            Name = name;
            Type = type;
            Provider = provider;
            IsSelectorUnit = isSelectorUnit;
        }

        [DataMember(Order = 1)]
        public string Name { get; private set; }

        [DataMember(Order = 2)]
        public SpecificationType Type { get; private set; }

        [DataMember(Order = 3)]
        public UnitTypeProvider Provider { get; private set; }

        /// <summary>
        /// 単位を選択できる項目か
        /// </summary>
        [DataMember(Order = 4)]
        public bool IsSelectorUnit { get; private set; }
    }
}
