/*
 * Extension lookup resolving a UnitUtility.UnitType against a supplied unit list.
 */
using System.Collections.Generic;
using System.Linq;
using ModelService.Component.Unit;

namespace ModelService.Component.UnitSetting
{
    public static class UnitInfoHelper
    {
        public static UnitTypeAbs GetUnitType(this IEnumerable<UnitTypeAbs> self, UnitUtility.UnitType target)
        {
            // Current skips the list and comes straight from UnitUtility.
            if (target == UnitUtility.UnitType.Current)
            {
                return UnitUtility.GetUnitType(target);
            }
            else
            {
                var name = UnitUtility.GetUnitType(target).Name;

                // Other types match on Name, so a list lacking that unit yields null rather than a
                // fallback.
                return self.FirstOrDefault(unitType => unitType.Name == name);
            }
        }
    }
}
