/*
 * Tests whether a Type is exactly T, with no inheritance or assignability check.
 */
using System;

namespace SyneRia.Extensions
{
    public static class TypeExtensions
    {
        public static bool Eq<T>(this Type self)
        {
            return self.Equals(typeof(T));
        }
    }
}
