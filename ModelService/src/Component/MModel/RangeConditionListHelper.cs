/*
 * Expands RangeConditionList objects into sorted lists of integers in the scaled units produced by
 * a conversion function. Create flattens the lists and sorts the result, and CreateRange chooses a
 * builder for each list by how many conditions it holds. Both builders step through inclusive
 * ranges in increments of coef using RangeEx.
 */
using System;

using System.Collections.Generic;
using System.Linq;
namespace ModelService.Component.MModel
{
    // 範囲条件のリストの拡張クラス
    public static class RangeConditionListHelper
    {
        /// <summary>
        /// Distinct keeps the first occurrence of each value in order, so the sequences match only
        /// when nothing repeats: [1,2,2] gives false and an empty sequence gives true.
        /// </summary>
        public static bool IsNotDuplicate(this IEnumerable<int> source)
        {
            return source.SequenceEqual(source.Distinct());
        }

        public static IEnumerable<int> Create(IEnumerable<RangeConditionList> source, Func<decimal, int> convertAct, int maxCap, int coef = 1)
        {
            // Duplicates produced by overlapping lists are kept; only the order is normalized.
            return source.SelectMany((rl) => CreateRange(rl, convertAct, maxCap, coef)).OrderBy(v => v);
        }
        public static IEnumerable<int> CreateRange(RangeConditionList rangeConditions, Func<decimal, int> convertAct, int maxCap, int coef)
        {
            // An empty list yields no values here.
            if (!rangeConditions.Any()) return new List<int>();
            if (rangeConditions.Count() == 1) return CreateSingleRange(rangeConditions.First(), convertAct, maxCap, coef);
            return CreateMultiRange(rangeConditions, convertAct, maxCap, coef);
        }
        private static IEnumerable<int> CreateMultiRange(RangeConditionList rangeConditions, Func<decimal, int> convertAct, int maxCap, int coef)
        {
            // Excluded values are matched only against numbers on the coef grid starting at 0; a
            // converted value off that grid removes nothing.
            if (rangeConditions.All(r => r.Condition == RangeCond.not))
            {
                return RangeEx(0, maxCap, coef).Where(x => !rangeConditions.Any(v => convertAct(v.Value) == x));
            }
            // Equal values are returned in list order without stepping, so coef and maxCap do not
            // apply.
            if (rangeConditions.All(r => r.Condition == RangeCond.Equal))
            {
                var collection = new List<int>();
                foreach (var rangeCondition in rangeConditions)
                {
                    collection.Add(convertAct(rangeCondition.Value));
                }
                return collection;
            }
            const int MinCondition = 0;
            const int MaxCondition = 1;
            const int UnderConditionCoef = 1;
            const int OverConditionCoef = -1;
            // For mixed lists the first condition is taken as the lower bound and the second as
            // the upper bound; any further conditions are ignored.
            var minCond = rangeConditions.ElementAt(MinCondition);
            var maxCond = rangeConditions.ElementAt(MaxCondition);
            // A strict lower bound moves up by one unit: Over 0.75 with kW scaling gives 750 + 1 =
            // 751.
            var underCond = (minCond.Condition == RangeCond.orOver) ? convertAct(minCond.Value) : convertAct(minCond.Value) + UnderConditionCoef;
            // A strict upper bound moves down by one unit: orUnder 2.2 keeps 2200, while Under 2.2
            // gives 2199.
            var overCond = (maxCond.Condition == RangeCond.orUnder) ? convertAct(maxCond.Value) : convertAct(maxCond.Value) + OverConditionCoef;
            return RangeEx(underCond, overCond, coef);
        }

        private static IEnumerable<int> CreateSingleRange(RangeCondition rangeCondition, Func<decimal, int> convertAct, int maxCap, int coef)
        {
            if (rangeCondition.Condition == RangeCond.Equal)
            {
                var equalValue = convertAct(rangeCondition.Value);
                return RangeEx(equalValue, equalValue, coef);
            }
            else if (rangeCondition.Condition == RangeCond.Over)
            {
                // The start is one unit past the value; if that is already above maxCap the result
                // is empty.
                return RangeEx(convertAct(rangeCondition.Value) + 1, maxCap, coef);
            }
            else if (rangeCondition.Condition == RangeCond.orOver)
            {
                return RangeEx(convertAct(rangeCondition.Value), maxCap, coef);
            }
            else if (rangeCondition.Condition == RangeCond.Under)
            {
                // Under stops one unit short of the value; Under 0 gives the range 0 to -1, which
                // is empty.
                return RangeEx(0, convertAct(rangeCondition.Value) - 1, coef);
            }
            else if (rangeCondition.Condition == RangeCond.orUnder)
            {
                return RangeEx(0, convertAct(rangeCondition.Value), coef);
            }
            else if (rangeCondition.Condition == RangeCond.not)
            {
                // Only the exact converted value is removed, and only when it lies on the coef
                // grid counted from 0.
                return RangeEx(0, maxCap, coef).Where(v => v != convertAct(rangeCondition.Value));
            }
            return Enumerable.Empty<int>();
        }
        /// <summary>
        /// Produces values lazily, with both ends inclusive: RangeEx(0, 20, 10) yields 0, 10, 20. A
        /// start above end yields nothing, and coef is expected to be positive.
        /// </summary>
        private static IEnumerable<int> RangeEx(int start, int end, int coef)
        {
            for (var i = start; i <= end; i += coef)
            {
                yield return i;
            }
        }
    }
}
