/*
 * Provides an extension method that collects the spec names of true-valued conditions from the
 * enabled groups of one category.
 */
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Component.MotorDriveSelection {
   public static class ConditionGroupHelper {
      public static IEnumerable<string> GetValidSpecName(this IEnumerable<ConditionGroup> conditionGroupList, string category) {
         // When no group has the category, the Any check yields an empty sequence; otherwise
         // disabled groups and false conditions are skipped, and duplicate spec names are kept as
         // they occur.
         return conditionGroupList.Any(cg => cg.Category == category)
                ? conditionGroupList.Where(cg => cg.Category == category)
                                    .Where(cg => cg.IsEnabled)
                                    .SelectMany(cg => cg.Conditions)
                                    .Where(c => c.Value)
                                    .Select(c => c.Spec.SpecName)
                : Enumerable.Empty<string>();
      }
   }
}
