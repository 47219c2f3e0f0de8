namespace Calculation
{
    /// <summary>
    /// Turns numbers and computed values into named values.
    /// </summary>
    public static class CalcValueExtensions
    {
        /// <summary>A named input value.</summary>
        public static CalcValue<V, VA> ToCalcValue<V, VA>(this decimal value, CalcItemProperty property)
            where VA : IValueAdapter<V>, new()
            => CalcValue<V, VA>.Named(value, property);

        /// <summary>A named input value.</summary>
        public static CalcValue<V, VA> ToCalcValue<V, VA>(this int value, CalcItemProperty property)
            where VA : IValueAdapter<V>, new()
            => CalcValue<V, VA>.Named(value, property);

        /// <summary>The computed value, named.</summary>
        public static CalcValue<V, VA> ToCalcValue<V, VA>(this CalcValue<V, VA> value, CalcItemProperty property)
            where VA : IValueAdapter<V>, new()
            => value.Rename(property);
    }
}
