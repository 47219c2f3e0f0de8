namespace Calculation
{
    /// <summary>
    /// Quantities the ModelService results need beyond the other parts of this class.
    /// </summary>
    public static partial class CalcItemProperties
    {
        /// <summary>Share of the cycle in which the regenerative resistor consumes energy (%ED).</summary>
        internal static CalcItemProperty RegenerativeLoadTimeRate { get; } = Create("%", "ED", nameof(RegenerativeLoadTimeRate), "%", 1);

        /// <summary>Short-time maximum torque the motor has at the start speed of each segment.</summary>
        internal static CalcItemProperty ShortTimeBeginningTorque { get; } = Create("T", "SB", nameof(ShortTimeBeginningTorque), "N・m", 3);

        /// <summary>Short-time maximum torque the motor has at the end speed of each segment.</summary>
        internal static CalcItemProperty ShortTimeEndTorque { get; } = Create("T", "SE", nameof(ShortTimeEndTorque), "N・m", 3);
    }
}
