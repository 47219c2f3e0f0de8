/*
 * Formats an int with the invariant culture, independent of the user's settings.
 */
namespace SyneRia.Extensions
{
    public static class IntExtensions
    {
        public static string ToInvariantString(this int self)
        {
            return self.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
