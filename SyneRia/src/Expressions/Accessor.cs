/*
 * Reads and writes a member named by a string on any object through compiled expression-tree
 * delegates. The delegates are cached per runtime type and member name, so each pair is compiled
 * once and later calls reuse it. GetProperty and SetProperty each consult their own cache and
 * build the delegate on a miss.
 */
using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using SyneRia.Collections;

namespace SyneRia.Expressions
{
    public static class Accessor
    {
        private static MultiIndexDictionary<Type, string, Func<object, object>> getterCache = new MultiIndexDictionary<Type, string, Func<object, object>>();
        private static MultiIndexDictionary<Type, string, Action<object, object>> setterCache = new MultiIndexDictionary<Type, string, Action<object, object>>();

        /// <summary>
        /// Builds target =&gt; (object)((T)target).member, boxing value-type results.
        /// PropertyOrField throws ArgumentException when the type has no such property or field.
        /// </summary>
        static Func<object, object> CreateGetDelegate(Type type, string propertyName)
        {
            var target = Expression.Parameter(typeof(object), "target");
            var convertTarget = Expression.Convert(target, type);
            var property = Expression.PropertyOrField(convertTarget, propertyName);
            var convert = Expression.Convert(property, typeof(object));
            var lambda = Expression.Lambda<Func<object, object>>(convert, target);
            return lambda.Compile();
        }

        static Action<object, object> CreateSetDelegate(Type type, string memberName)
        {
            var target = Expression.Parameter(typeof(object), "target");
            var value = Expression.Parameter(typeof(object), "value");
            var member = Expression.PropertyOrField(Expression.Convert(target, type), memberName);
            // Unboxing needs the exact type, so a boxed int for a long member throws
            // InvalidCastException, and so does null for a value-type member.
            var convert = Expression.Convert(value, member.Type);
            var lambda = Expression.Lambda<Action<object, object>>(Expression.Assign(member, convert), target, value);
            return lambda.Compile();
        }

        public static object GetProperty(object target, string memberName)
        {
            // Keys use the runtime type, so a derived object gets its own delegate. A null target
            // throws here.
            var type = target.GetType();
            var getter = getterCache.GetValue(type, memberName, () => CreateGetDelegate(type, memberName));
            return getter(target);
        }

        public static void SetProperty(object target, string memberName, object value)
        {
            var type = target.GetType();
            var setter = setterCache.GetValue(type, memberName, () => CreateSetDelegate(type, memberName));
            setter(target, value);
        }
    }
}
