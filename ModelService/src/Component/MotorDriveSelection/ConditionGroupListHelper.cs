/*
 * Extension methods that check whether every condition group list carries matching waterproof or
 * dustproof conditions. Each entry after the first is compared with the first through
 * EqualSerializeData, giving Ok when all match and Warning otherwise.
 */
using ModelService.Component.Result;
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Component.MotorDriveSelection
{
    /// <summary>
    /// 工况组列表工具类
    /// </summary>
    public static class ConditionGroupListHelper
    {
        /// <summary>
        /// 获取防水条件列表结果：相同
        /// </summary>
        /// <param name="conditionGroups">条件组列表</param>
        /// <returns>结果</returns>
        public static Result.Result GetResultSameWaterproof(this IEnumerable<ConditionGroupList> conditionGroups)
        {
            // 如果防水项符合预期
            var waterproofConditionGroup = conditionGroups.Select(conditionGroupList => conditionGroupList.WaterproofCondition);
            // Empty or single-item input leaves nothing after Skip(1), so All returns true and
            // First is never called. Select is lazy, so First re-enumerates the source for each
            // compared item.
            bool areWaterproofEqual = waterproofConditionGroup.Skip(1).All(condition => condition.EqualSerializeData(waterproofConditionGroup.First()));
            if (areWaterproofEqual)
            {
                return Result.Result.Ok;
            }
            else
            {
                // A single mismatch gives Warning, not an error; for example, three groups where
                // only the third differs.
                return Result.Result.Warning;
            }
        }

        /// <summary>
        /// 获取防尘条件列表结果：相同
        /// </summary>
        /// <param name="conditionGroups">条件组列表</param>
        /// <returns>结果</returns>
        public static Result.Result GetResultSameDustproof(this IEnumerable<ConditionGroupList> conditionGroups)
        {
            // 如果防尘项符合预期
            var dustproofConditionGroup = conditionGroups.Select(conditionGroupList => conditionGroupList.DustproofCondition);
            // Works like the waterproof check: each item is compared with the first item only, not
            // with its neighbour.
            bool areDustproofEqual = dustproofConditionGroup.Skip(1).All(condition => condition.EqualSerializeData(dustproofConditionGroup.First()));
            if (areDustproofEqual)
            {
                return Result.Result.Ok;
            }
            else
            {
                return Result.Result.Warning;
            }
        }
    }
}
