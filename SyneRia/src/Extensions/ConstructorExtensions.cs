/*
 * Builds a T from strings. A single string is first tried through the TypeDescriptor converter of
 * self. Otherwise the constructor of T marked with ParseTargetAttribute whose parameter count
 * equals the string count is chosen. Each string is converted to its parameter type with
 * Transformer.ConvertFrom, the constructor is invoked, and failures come back as a message string
 * in the Either.
 */
namespace SyneRia.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using SyneRia.ComponentModel;
    using SyneRia.Core;

    [AttributeUsage(AttributeTargets.Constructor)]
    public sealed class ParseTargetAttribute : Attribute
    {
        public ParseTargetAttribute() { }
    }

    public static class ConstructorExtensions
    {
        public static Either<string, T> ConstructWithArgs<T>(this Type self, IEnumerable<string> args)
        {
            if (args.Count() == 1)
            {
                var a = self.ConvertFromString(args.ElementAt(0));
                // A null from the converter means it cannot read strings, so construction falls
                // through to the marked constructors.
                if (a != null)
                {
                    return Either<string>.Right((T)a);
                }
            }

            var avail = typeof(T).GetConstructors()
                .Where(c => c.CustomAttributes.Any(a => a.AttributeType == typeof(ParseTargetAttribute)))
                .Where(c => c.GetParameters().Count() == args.Count())
                ;

            // No matching constructor and several matching constructors both lead to the "No
            // constructer" message. For example, two marked two-parameter constructors with two
            // arguments fail.
            var info = Either.AsEither(avail.Count() != 1, () => "No constructer [" + typeof(T).Name + "]", () => avail.First());

            return info.SelectMany(c =>
            {
                var r = c.InvokeWithArgs<T>(args);
                return r.BindTrans(e => e.Message);
            }, (c, r) => r);
        }

        static Either<Exception, T> InvokeWithArgs<T>(this ConstructorInfo self, IEnumerable<string> args)
        {
            // Strings are paired with parameters by position. Each conversion is an Either, and
            // Either.Reduce combines them before Invoke.
            var list = self.GetParameters().Select(p => p.ParameterType).Zip(args, (t, s) => t.ConvertFrom(s));

            return Either.Try(Either.Reduce(list),
                xs => (T)self.Invoke(xs.ToArray()),
                typeof(TargetParameterCountException));
        }
    }
}
