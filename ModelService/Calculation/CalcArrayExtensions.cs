using System.Collections.Generic;
using System.Linq;

namespace Calculation
{
    /// <summary>
    /// Turns sequences into named arrays; element i (from 1) is named with the property's symbol
    /// and the subscript i.
    /// </summary>
    public static class CalcArrayExtensions
    {
        /// <summary>The computed values, named.</summary>
        public static CalcArray<V, VA, A, AA> ToCalcArray<V, VA, A, AA>(this IEnumerable<CalcValue<V, VA>> values, CalcItemProperty property)
            where VA : IValueAdapter<V>, new()
            where A : IList<CalcValue<V, VA>>
            where AA : IArrayAdapter<V, VA, A>, new()
            => new CalcArray<V, VA, A, AA>(values.Select((v, i) => v.Rename(property.Indexed(i + 1))), property);

        /// <summary>Named input values.</summary>
        public static CalcArray<V, VA, A, AA> ToCalcArray<V, VA, A, AA>(this IEnumerable<decimal> values, CalcItemProperty property)
            where VA : IValueAdapter<V>, new()
            where A : IList<CalcValue<V, VA>>
            where AA : IArrayAdapter<V, VA, A>, new()
            => new CalcArray<V, VA, A, AA>(values.Select((v, i) => CalcValue<V, VA>.Named(v, property.Indexed(i + 1))), property);

        /// <summary>
        /// Named input values in decimal mode; the array converts implicitly to an array of any
        /// mode, naming its elements there.
        /// </summary>
        public static CalcArray<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter> ToCalcArray(this IEnumerable<decimal> values, CalcItemProperty property)
            => values.ToCalcArray<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>(property);
    }
}
