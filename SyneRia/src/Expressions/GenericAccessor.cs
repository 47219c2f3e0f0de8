/*
 * Reads or writes a named member through a strongly typed expression-tree delegate that is
 * compiled afresh on each GetValue or SetValue call, with no cache. When the member is missing or
 * its type does not fit TValue, the getter yields default(TValue) and the setter does nothing.
 */
using System;
using System.Linq.Expressions;

namespace SyneRia.Expressions
{
    public static class GenericAccessor
    {
        private static Func<TTarget, TValue> CreateGetDelegate<TTarget, TValue>(string propertyName)
        {
            try
            {
                var target = Expression.Parameter(typeof(TTarget), "target");
                // Members are looked up on the static type TTarget, not on the runtime type of the
                // argument.
                var property = Expression.PropertyOrField(target, propertyName);
                var lambda = Expression.Lambda<Func<TTarget, TValue>>(property, target);
                return lambda.Compile();
            }
            catch (ArgumentException)
            {
                // PropertyOrField and Lambda throw ArgumentException for an unknown name or a type
                // mismatch, for example an int property read as object, so both cases fall back to
                // default.
                return t => default(TValue);
            }
        }

        private static Action<TTarget, TValue> CreateSetDelegate<TTarget, TValue>(string memberName)
        {
            try
            {
                var target = Expression.Parameter(typeof(TTarget), "target");
                var property = Expression.PropertyOrField(target, memberName);
                var value = Expression.Parameter(typeof(TValue), "value");
                var lambda = Expression.Lambda<Action<TTarget, TValue>>(Expression.Assign(property, value), target, value);
                return lambda.Compile();
            }
            catch (ArgumentException)
            {
                return (t, v) => { };
            }
        }

        public static void SetValue<TTarget, TValue>(this TTarget target, string memberName, TValue value)
        {
            var setter = CreateSetDelegate<TTarget, TValue>(memberName);
            setter(target, value);
        }

        public static TValue GetValue<TTarget, TValue>(this TTarget target, string memberName)
        {
            var getter = CreateGetDelegate<TTarget, TValue>(memberName);
            return getter(target);
        }
    }
}
