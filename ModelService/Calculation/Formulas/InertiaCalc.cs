namespace Calculation
{
    /// <summary>
    /// Mass and moment of inertia of the shapes of the inertia input support. Lengths are in m,
    /// densities in kg/m³, masses in kg. An inertia is taken about an axis parallel to the
    /// shape's own axis at the distance R (parallel axis theorem), for n equal pieces:
    /// J = n·(JG + W·R²).
    /// </summary>
    public static class InertiaCalc
    {
        /// <summary>Mass of a rectangular solid: W = L1·L2·h·ρ.</summary>
        public static CalcValue<V, VA> RectangularSolidWeight<V, VA>(CalcValue<V, VA> length1, CalcValue<V, VA> length2, CalcValue<V, VA> height, CalcValue<V, VA> density)
            where VA : IValueAdapter<V>, new()
            => (length1 * length2 * height * density).ToCalcValue(CalcItemProperties.ShapeWeight);

        /// <summary>Inertia of rectangular solids turning about the height axis: J = n·W·((L1² + L2²) / 12 + R²).</summary>
        public static CalcValue<V, VA> RectangularSolidInertia<V, VA>(CalcValue<V, VA> length1, CalcValue<V, VA> length2, CalcValue<V, VA> radius, CalcValue<V, VA> weight, CalcValue<V, VA> count)
            where VA : IValueAdapter<V>, new()
            => (count * weight * ((length1 * length1 + length2 * length2) / 12 + radius * radius)).ToCalcValue(CalcItemProperties.ShapeInertia);

        /// <summary>Mass of a disk: W = π/4·D²·h·ρ.</summary>
        public static CalcValue<V, VA> DiskWeight<V, VA>(CalcValue<V, VA> diameter, CalcValue<V, VA> height, CalcValue<V, VA> density)
            where VA : IValueAdapter<V>, new()
            => (FormulaHelper.Pi<V, VA>() / 4 * diameter * diameter * height * density).ToCalcValue(CalcItemProperties.ShapeWeight);

        /// <summary>Inertia of disks turning about their axis: J = n·W·(D² / 8 + R²).</summary>
        public static CalcValue<V, VA> DiskInertia<V, VA>(CalcValue<V, VA> diameter, CalcValue<V, VA> radius, CalcValue<V, VA> weight, CalcValue<V, VA> count)
            where VA : IValueAdapter<V>, new()
            => (count * weight * (diameter * diameter / 8 + radius * radius)).ToCalcValue(CalcItemProperties.ShapeInertia);

        /// <summary>Mass of a hollow cylinder: W = π/4·(D1² − D2²)·L·ρ.</summary>
        public static CalcValue<V, VA> HollowCylinderWeight<V, VA>(CalcValue<V, VA> outerDiameter, CalcValue<V, VA> innerDiameter, CalcValue<V, VA> length, CalcValue<V, VA> density)
            where VA : IValueAdapter<V>, new()
            => (FormulaHelper.Pi<V, VA>() / 4 * (outerDiameter * outerDiameter - innerDiameter * innerDiameter) * length * density).ToCalcValue(CalcItemProperties.ShapeWeight);

        /// <summary>Inertia of hollow cylinders turning about their axis: J = n·W·((D1² + D2²) / 8 + R²).</summary>
        public static CalcValue<V, VA> HollowCylinderInertia<V, VA>(CalcValue<V, VA> outerDiameter, CalcValue<V, VA> innerDiameter, CalcValue<V, VA> radius, CalcValue<V, VA> weight, CalcValue<V, VA> count)
            where VA : IValueAdapter<V>, new()
            => (count * weight * ((outerDiameter * outerDiameter + innerDiameter * innerDiameter) / 8 + radius * radius)).ToCalcValue(CalcItemProperties.ShapeInertia);

        /// <summary>Mass of a sphere: W = π/6·D³·ρ.</summary>
        public static CalcValue<V, VA> SphereWeight<V, VA>(CalcValue<V, VA> diameter, CalcValue<V, VA> density)
            where VA : IValueAdapter<V>, new()
            => (FormulaHelper.Pi<V, VA>() / 6 * diameter * diameter * diameter * density).ToCalcValue(CalcItemProperties.ShapeWeight);

        /// <summary>Inertia of spheres: J = n·W·(D² / 10 + R²).</summary>
        public static CalcValue<V, VA> SphereInertia<V, VA>(CalcValue<V, VA> diameter, CalcValue<V, VA> radius, CalcValue<V, VA> weight, CalcValue<V, VA> count)
            where VA : IValueAdapter<V>, new()
            => (count * weight * (diameter * diameter / 10 + radius * radius)).ToCalcValue(CalcItemProperties.ShapeInertia);

        /// <summary>Inertia of a body of any shape from its own inertia JG about its centre: J = n·(JG + W·R²).</summary>
        public static CalcValue<V, VA> GeneralShapeInertia<V, VA>(CalcValue<V, VA> centreInertia, CalcValue<V, VA> radius, CalcValue<V, VA> weight, CalcValue<V, VA> count)
            where VA : IValueAdapter<V>, new()
            => (count * (centreInertia + weight * radius * radius)).ToCalcValue(CalcItemProperties.ShapeInertia);

        /// <summary>Mass of a solid cylinder: W = π/4·D²·L·ρ.</summary>
        public static CalcValue<V, VA> SolidCylinderWeight<V, VA>(CalcValue<V, VA> diameter, CalcValue<V, VA> length, CalcValue<V, VA> density)
            where VA : IValueAdapter<V>, new()
            => (FormulaHelper.Pi<V, VA>() / 4 * diameter * diameter * length * density).ToCalcValue(CalcItemProperties.ShapeWeight);

        /// <summary>Inertia of solid cylinders turning about their axis: J = n·W·(D² / 8 + R²).</summary>
        public static CalcValue<V, VA> SolidCylinderInertia<V, VA>(CalcValue<V, VA> diameter, CalcValue<V, VA> radius, CalcValue<V, VA> weight, CalcValue<V, VA> count)
            where VA : IValueAdapter<V>, new()
            => (count * weight * (diameter * diameter / 8 + radius * radius)).ToCalcValue(CalcItemProperties.ShapeInertia);
    }
}
