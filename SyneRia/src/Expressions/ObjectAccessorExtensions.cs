/*
 * Reads instance members along dotted paths through Accessor and falls back to a public static
 * property when lookup fails. Writes go straight to Accessor.
 */
using System;
using System.Linq;
using System.Reflection;
using SyneRia.Extensions;

namespace SyneRia.Expressions
{
    public static class ObjectAccessorExtensions
    {
        private static object GetPropertyValueIn(this object target, string memberName)
        {
            var ps = memberName.Split('.');
            var v = Accessor.GetProperty(target, ps[0]);
            if (ps.Length == 1)
                return v;
            // Resolves one segment per call: "A.B.C" reads A, then reads "B.C" on its value. A
            // null intermediate value throws.
            return v.GetPropertyValueIn(ps.Skip(1).Join("."));
        }

        public static object GetPropertyValue(this object target, string memberName)
        {
            try
            {
                return target.GetPropertyValueIn(memberName);
            }
            catch (ArgumentException)
            {
                // The fallback uses the whole name, dots included, matched case-insensitively and
                // including inherited statics.
                var p = target.GetType().GetProperty(memberName, BindingFlags.IgnoreCase | BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
                return p.GetValue(null);
            }
        }

        public static void SetPropertyValue(this object target, string memberName, object value)
        {
            Accessor.SetProperty(target, memberName, value);
        }
    }
}
