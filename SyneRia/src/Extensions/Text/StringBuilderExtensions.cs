/*
 * Repeats a string count times into a single StringBuilder; for example, "ab".Repeat(3) gives
 * "ababab", and a count of 0 gives an empty string.
 */
using System.Linq;
using System.Text;

namespace SyneRia.Extensions.Text
{
    public static class StringBuilderExtensions
    {
        public static string Repeat(this string self, int count)
        => Enumerable.Repeat(self, count).Aggregate(new StringBuilder(), (s, x) => s.Append(x), s => s.ToString());
    }
}
