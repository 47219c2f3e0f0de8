/*
 * Serializable pairing of an available unit list with the selected unit mode, set only through
 * constructors; the parameterless one yields an empty list in SI mode.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ModelService.Component.Unit;

namespace ModelService.Component.UnitSetting
{
    [DataContract]
    public class UnitInfo
    {
        public UnitInfo() : this(Enumerable.Empty<UnitTypeAbs>(), UnitMode.SI)
        {
        }

        public UnitInfo(IEnumerable<UnitTypeAbs> unitList, UnitMode mode)
        {
            UnitList = unitList;
            SelectedUnitMode = mode;
        }

        /// <summary>
        /// Order fixes the serialized sequence, UnitList first, then SelectedUnitMode.
        /// </summary>
        [DataMember(Order = 0)]
        public IEnumerable<UnitTypeAbs> UnitList { get; private set; }
        [DataMember(Order = 1)]
        public UnitMode SelectedUnitMode { get; private set; }
    }
}
