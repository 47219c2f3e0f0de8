/*
 * Extension helpers for result display: one converts a decimal from standard units into a named
 * unit, the other picks a message by Result severity.
 */
using ModelService.Component.Unit;
using System.Windows.Controls;
using System.Windows;

namespace ModelService.Component.Result {
    public static class ResultItemHelper {


        public static decimal ConvertFromStandardValue(this decimal              self,
                                                             UnitUtility.UnitType unitType,
                                                             string               unit){

            // With no unit type there is nothing to convert, so the value comes back unchanged.
            if (unitType == UnitUtility.UnitType.None)
            {
                return self;
            }

            // Looks up the unit type, then the unit by name, and converts the value wrapped as a
            // StandardValue.
            return UnitUtility.GetUnitType(unitType).GetUnit(unit).ConvertFromStandardValue(new StandardValue(self));
 
        }

        public static string ToMessage(this Result self,string warningMessage,string ngMessage) {
            switch (self){
            case Result.Warning:
                return warningMessage;
            case Result.Ng:
                return ngMessage;
            // Any other Result gives null, so callers must allow for no message.
            default:
                return null;
            }
        }
    }
}
