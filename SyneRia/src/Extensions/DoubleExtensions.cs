/*
 * Formats a double with the invariant culture, so the decimal separator is a period.
 */
namespace SyneRia.Extensions
{
    public static class DoubleExtensions
    {
        public static string ToInvariantString(this double self) => self.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
