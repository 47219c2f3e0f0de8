/*
 * Rounding and formatting helpers for decimal. Round offers half away from zero, half to even, and
 * rounding up or down at a number of decimal places. ToSignificantDigits shifts the value so that
 * the wanted digits sit left of the point, rounds, and shifts back. Normalize removes trailing
 * zeros, and the ToInvariantString overloads format with the invariant culture.
 */
namespace SyneRia.Extensions
{
    using System;
    using SyneRia.Math;

    public static class DecimalExtensions
    {
        /// <summary>
        /// Mantissa 1 at scale 28, that is 0.0000000000000000000000000001, the smallest positive
        /// decimal.
        /// </summary>
        public static decimal Epsilon => new decimal(1, 0, 0, false, 28);

        public static decimal Round(this decimal value, RoundType type = RoundType.Round, int scale = 0)
        {
            var offset = new decimal(0, 0, 0, false, 28);
            var v = value;
            var mode = MidpointRounding.AwayFromZero;
            switch (type)
            {
                case RoundType.Round:
                    mode = MidpointRounding.AwayFromZero;
                    break;
                case RoundType.RoundUp:
                    // Only the fraction is scaled and rounded, so the whole part cannot overflow.
                    // For example, 1.231 at scale 2 gives fraction 23.1, Ceiling gives 24, and the
                    // result is 1.24.
                    decimal scalePow = MathEx.Pow(10, scale);
                    decimal truncated = decimal.Truncate(v);
                    decimal fraction = v - truncated;
                    fraction = fraction * scalePow;
                    // 正の場合は切り上げ
                    // 負の場合は数値が小さくなる方向が切り上げ
                    fraction = ((value < decimal.Zero) ? decimal.Floor(fraction) : decimal.Ceiling(fraction));
                    fraction = fraction / scalePow;
                    v = truncated + fraction;
                    break;
                case RoundType.RoundDown:
                    decimal scalePow2 = MathEx.Pow(10, scale);
                    decimal truncated2 = decimal.Truncate(v);
                    decimal fraction2 = v - truncated2;
                    fraction2 = fraction2 * scalePow2;
                    // Truncate always moves toward zero: 1.239 at scale 2 becomes 1.23, and -1.239
                    // becomes -1.23.
                    fraction2 = decimal.Truncate(fraction2);
                    fraction2 = fraction2 / scalePow2;
                    v = truncated2 + fraction2;
                    break;
                case RoundType.RoundEven:
                    mode = MidpointRounding.ToEven;
                    break;
                default:
                    throw new NotImplementedException(type.ToString());
            }
            v += offset;

            // For RoundUp and RoundDown, v already has at most scale places here, so this final
            // Round leaves its value unchanged.
            v = decimal.Round(v, scale, mode);
            return v;
        }

        public enum RoundType
        {
            Round = 0,
            RoundUp = 1,
            RoundDown = 2,
            RoundEven = 3,
        }

        public static string ToInvariantString(this decimal self) => self.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public static string ToInvariantString(this decimal self, string format) => self.ToString(format, System.Globalization.CultureInfo.InvariantCulture);

        public static decimal ToSignificantDigits(this decimal value, int digit)
        {
            // Zero is returned as is, since Log10 of zero is negative infinity.
            if (value == decimal.Zero) return value;

            // For example, 0.012345 with 2 digits: Log10 is about -1.9, its ceiling is -1, so
            // scale is 3. The value 12.345 rounds to 12, and dividing gives 0.012.
            int scale = digit - (int)Math.Ceiling(Math.Log10(Math.Abs((double)value)));
            return Round(value * MathEx.Pow(10, scale), RoundType.Round, 0) / MathEx.Pow(10, scale);
        }

        public static decimal Normalize(this decimal value)
        {
            if (value == decimal.Zero) return decimal.Zero;
            // The "G29" format prints no trailing zeros, so 1.500 becomes "1.5" and is parsed back
            // as 1.5. ToString and Parse both use the current culture.
            return decimal.Parse(value.ToString("G29"));
        }
    }
}
