namespace SyneRia.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Either a failure (Left) or a result (Right). A chain stops at the first Left.
    /// </summary>
    public sealed class Either<L, R>
    {
        private readonly L left;

        private readonly R right;

        internal Either(L left, R right, bool isRight)
        {
            this.left = left;
            this.right = right;
            this.IsRight = isRight;
        }

        public bool IsRight { get; }

        public bool IsLeft => !this.IsRight;

        /// <summary>
        /// Gives the result of onLeft or onRight, whichever side this holds.
        /// </summary>
        public T Fold<T>(Func<L, T> onLeft, Func<R, T> onRight)
        {
            return this.IsRight ? onRight(this.right) : onLeft(this.left);
        }

        /// <summary>
        /// Calls onLeft or onRight, whichever side this holds.
        /// </summary>
        public void Fold(Action<L> onLeft, Action<R> onRight)
        {
            if (this.IsRight)
            {
                onRight(this.right);
            }
            else
            {
                onLeft(this.left);
            }
        }

        public Either<L, T> Select<T>(Func<R, T> selector)
        {
            return this.IsRight ? Either.Right<L, T>(selector(this.right)) : Either.Left<L, T>(this.left);
        }

        /// <summary>
        /// Same as Select: maps the right value.
        /// </summary>
        public Either<L, T> Bind<T>(Func<R, T> func)
        {
            return this.Select(func);
        }

        public Either<L, T> SelectMany<T>(Func<R, Either<L, T>> selector)
        {
            return this.IsRight ? selector(this.right) : Either.Left<L, T>(this.left);
        }

        public Either<L, TR> SelectMany<T, TR>(Func<R, Either<L, T>> selector, Func<R, T, TR> resultSelector)
        {
            return this.SelectMany(r => selector(r).Select(t => resultSelector(r, t)));
        }

        /// <summary>
        /// Maps the left value, keeping a right value as it is.
        /// </summary>
        public Either<L2, R> BindTrans<L2>(Func<L, L2> func)
        {
            return this.IsRight ? Either.Right<L2, R>(this.right) : Either.Left<L2, R>(func(this.left));
        }

        /// <summary>
        /// Runs next only when this holds a right value; a left value is passed on.
        /// </summary>
        public Either<L, T> Or<T>(Func<Either<L, T>> next)
        {
            return this.IsRight ? next() : Either.Left<L, T>(this.left);
        }

        public override string ToString()
        {
            return this.IsRight ? "Right(" + this.right + ")" : "Left(" + this.left + ")";
        }
    }

    /// <summary>
    /// Builds an Either whose other side is X.
    /// </summary>
    public static class Either<X>
    {
        public static Either<L, X> Left<L>(L value) => Either.Left<L, X>(value);

        public static Either<L, X> Left<L>(Func<L> creator) => Either.Left<L, X>(creator());

        public static Either<X, R> Right<R>(R value) => Either.Right<X, R>(value);

        public static Either<X, R> Right<R>(Func<R> creator) => Either.Right<X, R>(creator());
    }

    /// <summary>
    /// Builders and combinators of Either.
    /// </summary>
    public static class Either
    {
        public static Either<L, R> Left<L, R>(L value) => new Either<L, R>(value, default(R), false);

        public static Either<L, R> Right<L, R>(R value) => new Either<L, R>(default(L), value, true);

        /// <summary>
        /// Left from left() when isLeft holds, else Right from right(); only the chosen one is called.
        /// </summary>
        public static Either<L, R> AsEither<L, R>(this bool isLeft, Func<L> left, Func<R> right)
        {
            return isLeft ? Left<L, R>(left()) : Right<L, R>(right());
        }

        /// <summary>
        /// Runs next only when first holds a right value; a left value is passed on.
        /// </summary>
        public static Either<L, T> Or<L, R, T>(Either<L, R> first, Func<Either<L, T>> next)
        {
            return first.Or(next);
        }

        /// <summary>
        /// Exceptions of the caught types become Left; others propagate.
        /// </summary>
        public static Either<Exception, T> Try<T>(Func<T> func, params Type[] caught)
        {
            try
            {
                return Right<Exception, T>(func());
            }
            catch (Exception e) when (caught.Any(t => t.IsInstanceOfType(e)))
            {
                return Left<Exception, T>(e);
            }
        }

        /// <summary>
        /// Applies func to the values of source unless it is Left; exceptions of the caught types become Left.
        /// </summary>
        public static Either<Exception, T> Try<X, T>(Either<Exception, IEnumerable<X>> source, Func<IEnumerable<X>, T> func, params Type[] caught)
        {
            return source.SelectMany(xs => Try(() => func(xs), caught));
        }

        /// <summary>
        /// Every exception becomes Left.
        /// </summary>
        public static Either<Exception, T> TryAllCatch<T>(Func<T> func)
        {
            return Try(func, typeof(Exception));
        }

        /// <summary>
        /// The first Right of the sequence; when every item is Left, the first Left with the
        /// smallest key. An empty sequence throws, as Enumerable.First does.
        /// </summary>
        public static Either<L, R> First<L, R>(this IEnumerable<Either<L, R>> source, Func<L, int> key)
        {
            var items = source.ToList();
            var right = items.FirstOrDefault(item => item.IsRight);
            return right ?? items.OrderBy(item => item.Fold(key, _ => 0)).First();
        }

        /// <summary>
        /// The first Left of the sequence, else Right with all the right values in order.
        /// </summary>
        public static Either<L, IEnumerable<X>> Reduce<L, X>(IEnumerable<Either<L, X>> source)
        {
            var values = new List<X>();
            foreach (var item in source)
            {
                if (item.IsLeft)
                {
                    return item.Select(_ => (IEnumerable<X>)null);
                }
                item.Fold(_ => { }, values.Add);
            }
            return Right<L, IEnumerable<X>>(values);
        }
    }
}
