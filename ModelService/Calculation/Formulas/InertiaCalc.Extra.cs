namespace Calculation
{
    /// <summary>
    /// Mass and moment of inertia of the truncated cone of the inertia input support, in the units
    /// and with the parallel axis rule of <see cref="InertiaCalc"/>.
    /// </summary>
    public static class InertiaCalcExtra
    {
        /// <summary>Mass of a truncated cone: W = π/12·L·(D1² + D1·D2 + D2²)·ρ.</summary>
        public static CalcValue<V, VA> TruncatedConeWeight<V, VA>(CalcValue<V, VA> diameter1, CalcValue<V, VA> diameter2, CalcValue<V, VA> length, CalcValue<V, VA> density)
            where VA : IValueAdapter<V>, new()
            => (FormulaHelper.Pi<V, VA>() / 12 * length * (diameter1 * diameter1 + diameter1 * diameter2 + diameter2 * diameter2) * density).ToCalcValue(CalcItemProperties.ShapeWeight);

        /// <summary>
        /// Inertia of truncated cones turning about their axis:
        /// J = n·W·(3/40·(D1⁵ − D2⁵) / (D1³ − D2³) + R²); with equal diameters this is the
        /// cylinder's J = n·W·(D² / 8 + R²).
        /// </summary>
        public static CalcValue<V, VA> TruncatedConeInertia<V, VA>(CalcValue<V, VA> diameter1, CalcValue<V, VA> diameter2, CalcValue<V, VA> radius, CalcValue<V, VA> weight, CalcValue<V, VA> count)
            where VA : IValueAdapter<V>, new()
        {
            var centre = diameter1.ToDecimal() == diameter2.ToDecimal()
                ? diameter1 * diameter1 / 8
                : (CalcValue<V, VA>)(3m / 40) * (Pow5(diameter1) - Pow5(diameter2)) / (Pow3(diameter1) - Pow3(diameter2));
            return (count * weight * (centre + radius * radius)).ToCalcValue(CalcItemProperties.ShapeInertia);
        }

        private static CalcValue<V, VA> Pow3<V, VA>(CalcValue<V, VA> value)
            where VA : IValueAdapter<V>, new()
            => value * value * value;

        private static CalcValue<V, VA> Pow5<V, VA>(CalcValue<V, VA> value)
            where VA : IValueAdapter<V>, new()
            => value * value * value * value * value;
    }
}
