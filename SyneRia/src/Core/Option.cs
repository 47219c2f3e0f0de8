namespace SyneRia.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using SyneRia.Extensions;

    /// <summary>
    /// Extension helpers that build, chain, filter and unwrap Option values.
    /// </summary>
    public static class Option
    {
        /// <summary>
        /// Calls the creator only when the flag is true, so its work is skipped on false.
        /// </summary>
        public static Option<T> AsOption<T>(this bool isValid, Func<T> creator)
        {
            if (isValid)
            {
                return new Option<T>(creator());
            }
            else
            {
                return Option<T>.None;
            }
        }

        /// <summary>
        /// Yields a value only when the flag holds false; both null and true give None.
        /// </summary>
        public static Option<T> AsOption<T>(this bool? isValid, Func<T> creator)
        {
            if (isValid.HasValue && !isValid.Value)
            {
                return new Option<T>(creator());
            }
            else
            {
                return Option<T>.None;
            }
        }

        /// <summary>
        /// Null becomes None, so a null reference never ends up wrapped as a value.
        /// </summary>
        public static Option<T> AsOption<T>(this T value)
        {
            if (value != null)
            {
                return new Option<T>(value);
            }
            else
            {
                return Option<T>.None;
            }
        }

        // Select
        public static Option<TR> Select<T, TR>(this Option<T> self, Func<T, TR> selector)
        {
            // Routing the result through AsOption means a selector returning null gives None.
            return self.Bind(x => selector(x).AsOption());
        }

        // SelectMany
        public static Option<TR> SelectMany<T, TR>(this Option<T> self, Func<T, Option<TR>> selector)
        {
            return self.Bind(x => selector(x));
        }

        /// <summary>
        /// Query-syntax form; a null from the result selector turns into None.
        /// </summary>
        public static Option<TR> SelectMany<T1, T2, TR>(this Option<T1> self, Func<T1, Option<T2>> selector, Func<T1, T2, TR> resultSelector)
        {
            return self.Bind(x => selector(x).Bind(y => resultSelector(x, y).AsOption()));
        }

        /// <summary>
        /// If this option has a value, the specified function is applied.
        /// </summary>
        public static Option<TR> Bind<T, TR>(this Option<T> self, Func<T, TR> func)
        {
            // Unlike Select, the result is wrapped as it is, so a null from func is stored as a
            // value.
            if (self.HasValue)
            {
                return new Option<TR>(func(self.Value));
            }
            else
            {
                return Option<TR>.None;
            }
        }

        /// <summary>
        /// If the result of the specified function has true, is return this Option, else None.
        /// </summary>
        public static Option<T> If<T>(this Option<T> self, Func<T, bool> predicate)
        {
            if (self.HasValue && predicate(self.Value))
            {
                return self;
            }
            else
            {
                return Option<T>.None;
            }
        }

        /// <summary>
        /// If the result of the specified function has false, is return this Option, else None.
        /// </summary>
        public static Option<T> Unless<T>(this Option<T> self, Func<T, bool> predicate)
        {
            return (self.HasValue && predicate(self.Value)) ? Option<T>.None : self;
        }

        /// <summary>
        /// If the result of the specified function has true, is calls ifFunc, else calls elseFunc and return value.
        /// </summary>
        public static Option<TR> If<T, TR>(this Option<T> self, Func<T, bool> predicate, Func<TR> ifFunc, Func<TR> elseFunc)
        {
            if (!self.HasValue)
            {
                return Option<TR>.None;
            }
            else
            {
                // The value is only tested; the chosen branch ignores it and gives its own result.
                return predicate(self.Value) ? self.Bind(m => ifFunc()) : self.Bind(m => elseFunc());
            }
        }

        /// <summary>
        /// If this option has a value, the specified function is applied.
        /// </summary>
        public static Option<T> Do<T>(this Option<T> self, Action<T> action)
        {
            if (self.HasValue)
            {
                action(self.Value);
                // Returns the same option so more calls can be chained after the side effect.
                return self;
            }
            else
            {
                return Option<T>.None;
            }
        }

        /// <summary>
        /// If this Option has a value, returns the func of the value otherwise returns a defaultValue.
        /// </summary>
        public static TR Return<T, TR>(this Option<T> self, Func<T, TR> func, TR defaultValue)
        {
            if (self.HasValue)
            {
                return func(self.Value);
            }
            else
            {
                return defaultValue;
            }
        }

        public static T GetOr<T>(this Option<T> self, Func<T> func)
        {
            if (self.HasValue)
            {
                return self.Value;
            }
            else
            {
                return func();
            }
        }

        /// <summary>
        /// Reduce None, Return value if it has a value.
        /// </summary>
        public static IEnumerable<T> Reduce<T>(this IEnumerable<Option<T>> self)
        {
            // Collects eagerly into a list, so the source is enumerated exactly once.
            var values = new List<T>();
            foreach (var item in self)
            {
                item.Match(() => { }, v => values.Add(v));
            }
            return values;
        }

        public static Option<decimal> MinOr(Option<decimal> first, Option<decimal> second, Func<decimal> defaultValue)
        {
            // Both defaults are computed even when both options have values.
            var fValue = first.Return(d => d, defaultValue());
            var sValue = second.Return(d => d, defaultValue());

            // Example: Some(3) and None with default 5 gives Min(3, 5) = 3.
            return Math.Min(fValue, sValue).AsOption();
        }

        public static Option<decimal> MultiOr(Option<decimal> first, Option<decimal> second, Func<decimal> defaultValue)
        {
            // Example: Some(2) and None with default 1 gives 2 × 1 = 2.
            var fValue = first.Return(d => d, defaultValue());
            var sValue = second.Return(d => d, defaultValue());

            return (fValue * sValue).AsOption();
        }

        /// <summary>
        /// Multi decimal X Option
        /// </summary>
        public static Option<decimal> MultiOr(Func<decimal> defaultValue, params Option<decimal>[] source)
        {
            // The seed is the default itself, so the default is multiplied in once more; with
            // default 1 this has no effect.
            return source.AggregateOr((v1, v2) =>
            {
                var fValue = v1.Return(d => d, defaultValue());
                var sValue = v2.Return(d => d, defaultValue());

                return (fValue * sValue).AsOption();
            }, defaultValue().AsOption());
        }
    }
}
