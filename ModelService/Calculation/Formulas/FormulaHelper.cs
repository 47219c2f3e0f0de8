using System;
using System.Collections.Generic;
using System.Linq;
using Calculation.History;
using SyneRia.Math;

namespace Calculation
{
    /// <summary>
    /// Building blocks the formula libraries and the mechanism calculators share.
    /// </summary>
    internal static class FormulaHelper
    {
        /// <summary>π as a named constant, so the calculation process shows it by its symbol.</summary>
        internal static CalcValue<V, VA> Pi<V, VA>() where VA : IValueAdapter<V>, new()
            => MathEx.PI.ToCalcValue<V, VA>(CalcItemProperties.Pi);

        /// <summary>Standard gravity as a named constant.</summary>
        internal static CalcValue<V, VA> Gravity<V, VA>() where VA : IValueAdapter<V>, new()
            => MathEx.G.ToCalcValue<V, VA>(CalcItemProperties.Gravity);

        /// <summary>A value kept in history form (user input) taken into the mode of V.</summary>
        internal static CalcValue<V, VA> FromInput<V, VA>(CalcValue<HistoricalValue, HistoricalValueAdapter> value) where VA : IValueAdapter<V>, new()
            => (CalcValue<V, VA>)value;

        /// <summary>max(a, b, ...); an empty sequence gives zero.</summary>
        internal static CalcValue<V, VA> MaxOf<V, VA>(IEnumerable<CalcValue<V, VA>> values) where VA : IValueAdapter<V>, new()
        {
            var list = values.ToArray();
            if (list.Length == 0)
            {
                return CalcValue<V, VA>.Zero;
            }
            return (list.Length == 1) ? list[0] : CalcValue<V, VA>.Function("max", list.Max(v => v.ToDecimal()), list);
        }

        /// <summary>min(a, b, ...); an empty sequence gives zero.</summary>
        internal static CalcValue<V, VA> MinOf<V, VA>(IEnumerable<CalcValue<V, VA>> values) where VA : IValueAdapter<V>, new()
        {
            var list = values.ToArray();
            if (list.Length == 0)
            {
                return CalcValue<V, VA>.Zero;
            }
            return (list.Length == 1) ? list[0] : CalcValue<V, VA>.Function("min", list.Min(v => v.ToDecimal()), list);
        }

        /// <summary>
        /// A torque (force) passed through an efficiency: divided by it while the driving side
        /// delivers power (torque and velocity of one sign, or standstill), multiplied by it while
        /// the load drives back (regeneration).
        /// </summary>
        internal static CalcValue<V, VA> WithEfficiency<V, VA>(CalcValue<V, VA> torque, CalcValue<V, VA> velocity, CalcValue<V, VA> efficiency) where VA : IValueAdapter<V>, new()
            => (torque.ToDecimal() * velocity.ToDecimal() < 0) ? torque * efficiency : torque / efficiency;

        /// <summary>
        /// The sum of the terms, leaving out those that are the plain <see cref="CalcValue{V, VA}.Zero"/>
        /// (a term that does not apply), so the calculation process shows only the terms that count.
        /// </summary>
        internal static CalcValue<V, VA> Terms<V, VA>(params CalcValue<V, VA>[] terms) where VA : IValueAdapter<V>, new()
        {
            var used = terms.Where(t => !ReferenceEquals(t, CalcValue<V, VA>.Zero)).ToArray();
            return (used.Length == 0) ? CalcValue<V, VA>.Zero : used.Skip(1).Aggregate(used[0], (sum, term) => sum + term);
        }

        /// <summary>numerator / denominator, or zero when the denominator is zero.</summary>
        internal static CalcValue<V, VA> DivideOrZero<V, VA>(CalcValue<V, VA> numerator, CalcValue<V, VA> denominator) where VA : IValueAdapter<V>, new()
            => (denominator.ToDecimal() == 0) ? CalcValue<V, VA>.Zero : numerator / denominator;

        /// <summary>a / b * 100, the form a rate takes in the calculation process.</summary>
        internal static CalcValue<V, VA> Rate<V, VA>(CalcValue<V, VA> value, CalcValue<V, VA> reference, CalcItemProperty property) where VA : IValueAdapter<V>, new()
            => (value / reference * 100).ToCalcValue(property);

        /// <summary>One named value per index.</summary>
        internal static CalcArray<V, VA, A, AA> Build<V, VA, A, AA>(int count, Func<int, CalcValue<V, VA>> selector, CalcItemProperty property)
            where VA : IValueAdapter<V>, new()
            where A : IList<CalcValue<V, VA>>
            where AA : IArrayAdapter<V, VA, A>, new()
            => Enumerable.Range(0, count).Select(selector).ToArray().ToCalcArray<V, VA, A, AA>(property);

        /// <summary>
        /// The mean square of a quantity that runs linearly from <paramref name="begin"/> to
        /// <paramref name="end"/>: (b² + b·e + e²) / 3.
        /// </summary>
        internal static CalcValue<V, VA> MeanSquare<V, VA>(CalcValue<V, VA> begin, CalcValue<V, VA> end) where VA : IValueAdapter<V>, new()
            => (begin * begin + begin * end + end * end) / 3;

        /// <summary>
        /// The mean square of a quantity known at the start, middle and end of a segment
        /// (Simpson's rule): (b² + 4·m² + e²) / 6.
        /// </summary>
        internal static CalcValue<V, VA> MeanSquare<V, VA>(CalcValue<V, VA> begin, CalcValue<V, VA> middle, CalcValue<V, VA> end) where VA : IValueAdapter<V>, new()
            => (begin * begin + 4 * middle * middle + end * end) / 6;
    }
}
