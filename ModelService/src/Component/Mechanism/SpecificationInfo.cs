/*
 * Holds a specification's display name and either a unit type, resolved to a unit by callers, or
 * fixed unit text with UnitType set to None.
 */
using System.Runtime.Serialization;
using ModelService.Component.Unit;

namespace ModelService.Component.Mechanism
{
    [DataContract]
    public class SpecificationInfo
    {
        public SpecificationInfo(string name, UnitUtility.UnitType unitType)
        {
            Name = name;
            UnitType = unitType;
        }

        //工作機械では単位が変わるべき対象ではないので固定文字を使用する
        public SpecificationInfo(string name, string staticUnitText)
        {
            Name = name;
            UnitType = UnitUtility.UnitType.None;
            StaticUnitText = staticUnitText;
        }

        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        /// StaticUnitText has no DataMember. A deserialized instance therefore keeps its UnitType
        /// but leaves that text null.
        /// </summary>
        [DataMember]
        public UnitUtility.UnitType UnitType { get; private set; }

        /// <summary>UnitTypeがNoneの場合のみ有効です</summary>
        public string StaticUnitText { get; }
    }
}
