/*
 * Extension methods over sequences that add what LINQ lacks here: empty-safe forms of Min, Max,
 * Average and Aggregate, prepend and append, matching by a caller-supplied predicate, running sums
 * and differences, X-offset accumulation of PointM sequences, null-tolerant sequence comparison
 * and zips of three to seven sequences. Many are lazy iterators or return LINQ queries, so their
 * work and any delegate side effects happen only when the result is enumerated, and again on each
 * enumeration. Several enumerate their source more than once (Any then Min, Count then ElementAt),
 * so sources should give the same items every time. The public Reduce, SeqSum, SeqDiff and
 * SequenceEqual*AllowNull overloads hand the arithmetic or comparison to private generic helpers
 * that do the traversal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyneRia.Collections;
using SyneRia.Core;
using SyneRia.Drawing;
using SyneRia.EnumerableExt;
using SyneRia.Extensions.Object;
using SyneRia.Math;

namespace SyneRia.Extensions
{
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Runs action on every item at once, in order; unlike the iterator methods below it
        /// returns nothing and is not deferred.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> self, Action<T> action)
        {
            foreach (var item in self)
            {
                action(item);
            }
        }
        /// <summary>
        /// Lets callers enumerate a possibly null sequence: a null self gives an empty sequence
        /// instead of throwing. Because this is an iterator, the null check runs at the first
        /// MoveNext, not at the call.
        /// </summary>
        public static IEnumerable<T> GetEnumeratorOrEmpty<T>(this IEnumerable<T> self)
        {
            if (self == null) yield break;
            foreach (var item in self)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Prepends head: yields head, then every item of rest, so 1.Cons(new[] { 2, 3 }) gives 1,
        /// 2, 3.
        /// </summary>
        public static IEnumerable<T> Cons<T>(this T head, IEnumerable<T> rest)
        {
            yield return head;
            foreach (T item in rest)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Appends foot after every item of rest, so new[] { 1, 2 }.Cons(3) gives 1, 2, 3.
        /// </summary>
        public static IEnumerable<T> Cons<T>(this IEnumerable<T> rest, T foot)
        {
            foreach(var item in rest)
            {
                yield return item;
            }
            yield return foot;
        }


        /// <summary>
        /// Returns the first item satisfying predicate; when none does, r still holds the last item
        /// visited, and it stays default(T) for an empty source.
        /// </summary>
        public static T FirstOrLast<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            T r = default(T);
            foreach (var item in source)
            {
                r = item;
                if (predicate(r)) return r;
            }
            return r;
        }

        // Linq update
        public static bool IsEmptyOrAny<T>(this IEnumerable<T> self, Func<T, bool> pred)
        {
            // True for an empty sequence or when any item matches; self is enumerated up to twice.
            return self.Any() == false || self.Any(pred);
        }
        // Linq update
        public static IEnumerable<TResult> SelectManyEx<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, IEnumerable<TResult>> selector, Func<TSource, TResult> resulter)
        {
            // Yields resulter(item1) once per element that selector returns for item1; those inner
            // elements are only counted, never passed on. If selector gives three elements for an
            // item, that item's result appears three times, and an empty inner sequence drops the
            // item.
            foreach (var item1 in source)
            {
                foreach (var item2 in selector(item1))
                {
                    yield return resulter(item1);
                }
            }
        }
        // Linq update
        public static T MinOrDefault<T>(this IEnumerable<T> source)
        {
            // Min throws on an empty sequence of non-nullable values, so the Any guard returns
            // default(T) instead; a non-empty source is enumerated twice.
            if (source.Any()) return source.Min(); else return default(T);
        }

        /// <summary>
        /// 再帰型を再帰せずに展開に失敗するとゴミを返す。<para/>
        /// 非推奨メソッド。
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        [Obsolete]
        public static IEnumerable<T> Recursion<T>(this IEnumerable<T> self)
        {
            // Items that can be cast to IEnumerable<T> are expanded by calling Recursion on them,
            // so nested sequences are flattened to any depth; other items are yielded as they are.
            foreach (T s in self)
            {
                var e = s as IEnumerable<T>;
                if (e == null) yield return s;
                else foreach (var a in e.Recursion()) yield return a;
            }

        }

        // 積演算
        public static IEnumerable<T1> IntersectEx<T1, T2>(this IEnumerable<T1> self, IEnumerable<T2> other, Func<T1, T2, bool> equales)
        {
            // Parses as (other.Any() == false) == true, so an empty other yields nothing; without
            // it All would be vacuously true and every item of self would pass.
            if (other.Any() == false == true) yield break;
            using (var aEnemrator = self.GetEnumerator())
            {
                while (aEnemrator.MoveNext())
                {
                    var current = aEnemrator.Current;
                    // An item of self is kept only when equales holds against every element of
                    // other, not just one. With other = {2, 2} and plain equality, self {1, 2, 3}
                    // yields only 2.
                    if (other.All(e => equales(current, e))) yield return current;
                }
            }
        }

        // 和演算
        public static IEnumerable<T1> UnionEx<T1, T2>(this IEnumerable<T1> self, IEnumerable<T2> other, Func<T1, T2, bool> equales)
        {
            // An empty other yields nothing, the same result the Any test below would give.
            if (other.Any() == false == true) yield break;
            using (var aEnemrator = self.GetEnumerator())
            {
                while (aEnemrator.MoveNext())
                {
                    var current = aEnemrator.Current;
                    // Keeps the items of self that match at least one element of other; items
                    // found only in other are never yielded, since the result holds T1 only.
                    if (other.Any(e => equales(current, e))) yield return current;
                }
            }
        }

        /// <summary>
        /// Copies into src: src is cleared first and then refilled with every item of dst, so dst
        /// must not be src itself or a lazy view over it.
        /// </summary>
        public static void Replace<T>(this IEnumerable<T> dst, IList<T> src)
        {
            src.Clear();
            foreach (var v in dst) src.Add(v);
        }

        #region 数値系extension

        //++
        public static IEnumerable<T> SumBetween<T>(this IEnumerable<T> src, IEnumerable<T> dst, Func<T, T, T> func)
        {
            // Combines items pairwise by position; the result is as long as the shorter sequence.
            return src.Zip(dst, (s, d) => func(s, d));
        }

        //++
        public static IEnumerable<T> SumSequence<T>(this IEnumerable<IEnumerable<T>> source, Func<T, T, T> func)
        {
            // An empty outer sequence returns an empty result before First is called.
            if (!source.Any()) return Enumerable.Empty<T>();

            // Starting row of default(T) values (zero for numbers) with as many entries as the
            // first inner sequence; since each fold is a Zip, longer later rows are cut to this
            // length.
            var seq = Enumerable.Range(1, source.First().Count()).Select(item => default(T));
            foreach (var i in source)
            {
                // Builds a chain of Zip queries that runs only when the result is enumerated.
                // Example with addition: rows {1, 2} and {3, 4} fold 0, 0 to 1, 2 and then to 4,
                // 6.
                seq = SumBetween<T>(seq, i, (s, d) => func(s, d));
            }
            return seq;
        }

        //--
        public static decimal AverageOrDefault(this IEnumerable<decimal> source, Func<decimal, bool> filter)
        {
            // The filter is lazy, so Any and Average each enumerate source again.
            var source2 = (from s in source where filter(s) select s);
            // Average throws on an empty sequence, so zero is returned when no item passes filter.
            if (source2.Any()) return source2.Average();
            else return decimal.Zero;
        }


        /// <summary>
        /// 実効値
        /// </summary>
        /// <returns></returns>
        public static decimal Rms<T>(this IEnumerable<T> source, Func<T, decimal> selector,decimal n)
        {
            // Sums the selector values as returned (nothing is squared here) and divides by n, not
            // by the item count; n = 0 throws DivideByZeroException. Example: values 4 and 12 with
            // n = 2 give 8, which is passed to MathEx.Sqrt.
            var mean = source.Sum(value => selector(value)) /n;
            return MathEx.Sqrt(mean);
        }

        /// <summary>
        /// 線形作成
        /// シーケンスを参照して、二つずつにして列挙する.主に線形描画に使用される
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<Tuple<T,T>> CreateLinearLine<T>(this IEnumerable<T> source)
        {
            // Pairs each item with its successor by position: {a, b, c} gives (a, b), (b, c). One
            // item gives no pairs; an empty source makes Range(0, -1) throw
            // ArgumentOutOfRangeException. ElementAt walks from the start on non-indexed sources.
            return Enumerable.Range(0, source.Count() - 1)
                             .Select(i => Tuple.Create(source.ElementAt(i), source.ElementAt(i + 1)));
        }

        /// <summary>
        /// 直線式を引数に指定された値で分割して列挙する。
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<decimal> SplitToAnyInterval(this IEnumerable<Tuple<PointM, PointM>> source,decimal division)
        {
            // For each segment, k = (int)((x2 - x1) / division) X positions x1 + division * i for
            // i = 1..k go to FormulaOfStraightLine.CalculateY, and only the Y values are yielded.
            // Example: x1 = 0, x2 = 10, division = 3 gives k = 3 and X = 3, 6, 9; the start X is
            // never included and the end X only when the width is an exact multiple. A decreasing
            // segment makes the count negative and Range throws; division = 0 throws
            // DivideByZeroException.
            return source
                    .SelectMany(tuple => Enumerable.Range(1, (int)((tuple.Item2.X - tuple.Item1.X) / division)),
                                        (tuple, i) => FormulaOfStraightLine.CalculateY(tuple.Item1, tuple.Item2, division * i + tuple.Item1.X));
        }
        public static T MaxOrDefault<T>(this IEnumerable<T> soruce)
        {
            // Max throws on an empty sequence of non-nullable values, so default(T) is returned
            // instead.
            if (soruce.Any())
            {
                return soruce.Max();
            }
            else return default(T);
        }
        public static TR MaxOrDefault<T, TR>(this IEnumerable<T> soruce, Func<T, TR> selector)
        {
            // Same guard for a projected maximum: an empty source gives default(TR).
            return soruce.Any() ? soruce.Max(s => selector(s)) : default(TR);
        }
        /// <summary>
        /// ポイントとシーケンスを参照して前点を足し合わせる
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static IEnumerable<PointM> Reduce(this IEnumerable<IEnumerable<PointM>> source)
        {
            // The empty case returns early because SelectManyEx reads the first inner sequence
            // with ElementAt(0).
            if (source.Any())
            {
                // The first inner sequence comes out unchanged; each later point keeps its Y and
                // has its X shifted by the accumulated end X. Example: {(0,1),(5,2)} then
                // {(1,3),(2,4)} yields (0,1), (5,2), (6,3), (7,4), and a third sequence would be
                // shifted by 5 + 2 = 7.
                return source.SelectManyEx((point, lastPoint) => new PointM(lastPoint.X + point.X, point.Y));
            }
            else return Enumerable.Empty<PointM>();
        }
        /// <summary>
        /// 再帰せずにシーケンスを先頭まで追わせる
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sources"></param>
        /// <param name="revise"></param>
        /// <returns></returns>
        private static IEnumerable<T> SelectManyEx<T>(this IEnumerable<IEnumerable<T>> sources, Func<T, T, T> revise)
        {
            // The first inner sequence passes through without revise; sources is enumerated again
            // for ElementAt and Skip.
            foreach (T source in sources.ElementAt(0))
            {
                yield return source;
            }
            // Carry value starts as the last item of the first sequence. Each inner sequence is
            // enumerated twice (items, then Last), and Last throws on an empty one, so every inner
            // sequence must be non-empty.
            var lastItem = sources.ElementAt(0).Last();
            foreach (var sequence in sources.Skip(1))
            {
                foreach (var item in sequence)
                {
                    // Argument order is (item, carry); Reduce's lambda takes the X offset from the
                    // carry and the Y from the item.
                    yield return revise(item, lastItem);
                }
                // The carry advances with the arguments reversed, (carry, last of this sequence),
                // so in Reduce its X grows by this sequence's final X while its Y stays that of
                // the first sequence's last point.
                lastItem = revise(lastItem, sequence.Last());
            }
        }
        /// <summary>
        /// ポイントのシーケンスを参照して前点を足し合わせる
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static IEnumerable<PointM> Reduce(this IEnumerable<PointM> source)
        {
            // Guard needed because SelectEx starts with ElementAt(0), which throws on an empty
            // source.
            if (source.Any())
            {
                // Turns X values into running totals while keeping each point's own Y: X values 1,
                // 2, 3 become 1, 3, 6.
                return source.SelectEx((point, lastPoint) => new PointM(lastPoint.X + point.X, point.Y));
            }
            else return Enumerable.Empty<PointM>();
        }

        private static IEnumerable<T> SelectEx<T>(this IEnumerable<T> source, Func<T, T, T> revise)
        {
            // The first item is yielded unchanged and seeds the carry.
            yield return source.ElementAt(0);
            var last = source.ElementAt(0);
            foreach (var x in source.Skip(1))
            {
                // Output uses (item, carry) and the carry update uses (carry, item); for Reduce
                // both give the same X sum, while the carry keeps the first item's Y, which is
                // never output.
                yield return revise(x, last);
                last = revise(last, x);
            }
        }

        /// <summary>
        /// 連番を参照して空き番号を探し出す
        /// </summary>
        public static int FindFreeNumber(this IEnumerable<int> source)
        {
            // OrderBy is lazy, so each Count and ElementAt below sorts the source again.
            var aa = source.OrderBy(number => number);
            List<int> list = new List<int>();
            for (int i = 0; i < aa.Count(); i++)
            {
                // In a gap-free sorted run starting at 1, position i holds i + 1; the first
                // position breaking that gives the smallest free number. Example: {4, 1, 2} sorts
                // to 1, 2, 4, and position 2 holds 4 instead of 3, so 3 is returned.
                if (aa.ElementAt(i) != i + 1)
                {
                    list.Add(i + 1);
                }
            }

            // Only the first mismatch is used; with none, the numbers are exactly 1..count, so
            // count + 1 is next, and an empty source gives 1.
            if (list.Any()) return list.First();
            else return aa.Count() + 1;
        }


        public static Either<string, IEnumerable<T>> IsPermissible<T>(this IEnumerable<T> source, Func<T,bool> filter,string message)
        {
            var result = source.Where(item => filter(item));
            // result is a lazy query, so the Right value runs filter over source again each time
            // it is enumerated; when nothing matches, Left carries message instead.
            if (result.Any())
            {
                return Either<string>.Right(result);
            }
            else
            {
                return Either<IEnumerable<T>>.Left(message);
            }

        }
        #endregion

        /// <summary>
        /// SelectとForEachを融合。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static IEnumerable<T> Modify<T>(this IEnumerable<T> self, Action<T> action)
        {
            // Deferred: action runs on each item only as the result is enumerated, once per
            // enumeration, before that item is handed on.
            foreach (var item in self)
            {
                action(item);
                yield return item;
            }
        }

        #region seq sum/diff

        public static IEnumerable<int> SeqSum(this IEnumerable<int> self)
        {
            // Running total: {1, 2, 3} gives 1, 3, 6.
            return self.SeqSum((v1, v2) => v1 + v2);
        }
        public static IEnumerable<decimal> SeqSum(this IEnumerable<decimal> self)
        {
            return self.SeqSum((v1, v2) => v1 + v2);
        }
        private static IEnumerable<T> SeqSum<T>(this IEnumerable<T> self, Func<T, T, T> addition)
        {
            // The total starts at default(T), which is zero for int and decimal, so the first
            // output equals the first input.
            T p = default(T);
            foreach (var v in self)
            {
                // addition receives (current item, previous total).
                var a = addition(v, p);
                yield return a;
                p = a;
            }
        }

        /// <summary>
        /// Undoes SeqSum: {1, 3, 6} gives 1, 2, 3.
        /// </summary>
        public static IEnumerable<decimal> SeqDiff(this IEnumerable<decimal> self)
        {
            return self.SeqDiff((v1, v2) => v1 - v2);
        }
        private static IEnumerable<T> SeqDiff<T>(this IEnumerable<T> self, Func<T, T, T> subtraction)
        {
            // The first item is yielded as it is; an empty source makes ElementAt throw at the
            // first MoveNext, not at the call.
            T p = self.ElementAt(0);
            yield return p;

            foreach (var v in self.Skip(1))
            {
                // subtraction receives (current, previous), so each output is the current original
                // item minus the previous original item.
                yield return subtraction(v, p);
                p = v;
            }
        }
        #endregion

        /// <summary>
        /// 配列の要素数からn個取り出す
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="self"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        public static IEnumerable<T> TakeCount<T>(this IEnumerable<T> self, int n) => self.Take(self.Count() - n);

        /// <summary>
        /// Each element goes through Copy from SyneRia.Extensions.Object as it is enumerated, so
        /// enumerating twice calls Copy twice per item.
        /// </summary>
        public static IEnumerable<T> CopyItems<T>(this IEnumerable<T> source)
        {
            foreach (var item in source)
            {
                yield return item.Copy();
            }
        }

        public static bool SequenceEqualSerializeData(this IEnumerable<ISerializeDataEquatable> first, IEnumerable<ISerializeDataEquatable> second)
        {
            // Compares element by element in order through SerializeDataEqualityComparer.Defualt;
            // differing lengths give false.
            return first.SequenceEqual(second, SerializeDataEqualityComparer.Defualt);
        }

        /// <summary>
        /// nullを許容するSquenceEqual。
        /// どちらもnullの場合、true。
        /// 片方のみnullの場合、false。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static bool SequenceEqualAllowNull<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            // Enumerable.SequenceEqual is passed as the comparison, so two non-null sequences
            // compare by the default equality of T.
            return first.SequenceEqualAllowNull(second, Enumerable.SequenceEqual);
        }

        public static bool SequenceEqualSerializeDataAllowNull(this IEnumerable<ISerializeDataEquatable> first, IEnumerable<ISerializeDataEquatable> second)
        {
            // Same null rules, with elements compared through their serialized data.
            return first.SequenceEqualAllowNull(second, (a, b) => a.SequenceEqualSerializeData(b));
        }

        private static bool SequenceEqualAllowNull<T>(this IEnumerable<T> first, IEnumerable<T> second, Func<IEnumerable<T>, IEnumerable<T>, bool> sequenceEqual)
        {
            // Shared null handling for both public wrappers: two nulls are equal, exactly one null
            // is unequal, and only two non-null sequences reach the supplied comparison.
            if (first == null && second == null)
            {
                return true;
            }
            else if (first == null || second == null)
            {
                return false;
            }
            else return sequenceEqual(first, second);
        }


        #region zipExt
        //--
        // C#v6(?)
        public static IEnumerable<TResult> ZipEx<T1, T2, T3, TResult>(this IEnumerable<T1> first, IEnumerable<T2> second, IEnumerable<T3> third, Func<T1, T2, T3, TResult> selector
            )
        {
            // Stops at the shortest of the three: lengths 3, 5 and 2 give 2 results. The && chain
            // short-circuits, so once an earlier enumerator ends the later ones are not advanced;
            // all three are disposed when enumeration ends or is abandoned.
            using (var e1 = first.GetEnumerator())
            using (var e2 = second.GetEnumerator())
            using (var e3 = third.GetEnumerator())
            {
                while (e1.MoveNext()
                && e2.MoveNext()
                && e3.MoveNext())
                {
                    yield return selector(
                        e1.Current,
                        e2.Current,
                        e3.Current);
                }
            }
        }
        // C#v6
        public static IEnumerable<TResult> ZipEx<T1, T2, T3, T4, TResult>(this IEnumerable<T1> first, IEnumerable<T2> second, IEnumerable<T3> third, IEnumerable<T4> fourth, Func<T1, T2, T3, T4, TResult> selector
            )
        {
            // Four-way form; the output length is the smallest of the four lengths.
            using (var e1 = first.GetEnumerator())
            using (var e2 = second.GetEnumerator())
            using (var e3 = third.GetEnumerator())
            using (var e4 = fourth.GetEnumerator())
            {
                while (e1.MoveNext()
                && e2.MoveNext()
                && e3.MoveNext()
                && e4.MoveNext())
                {
                    yield return selector(
                        e1.Current,
                        e2.Current,
                        e3.Current,
                        e4.Current);
                }
            }
        }
        // C#v6
        public static IEnumerable<TResult> ZipEx<T1, T2, T3, T4, T5, TResult>(
            this IEnumerable<T1> first,
            IEnumerable<T2> second,
            IEnumerable<T3> third,
            IEnumerable<T4> fourth,
            IEnumerable<T5> fifth,
            Func<T1, T2, T3, T4, T5, TResult> selector)
        {
            // Five-way form of the same pattern.
            using (var e1 = first.GetEnumerator())
            using (var e2 = second.GetEnumerator())
            using (var e3 = third.GetEnumerator())
            using (var e4 = fourth.GetEnumerator())
            using (var e5 = fifth.GetEnumerator())
            {
                while (e1.MoveNext() &&
                        e2.MoveNext() &&
                        e3.MoveNext() &&
                        e4.MoveNext() &&
                        e5.MoveNext())
                    yield return selector(e1.Current, e2.Current, e3.Current, e4.Current, e5.Current);
            }
        }

        // C#v6
        public static IEnumerable<TResult> ZipEx<T1, T2, T3, T4, T5, T6, TResult>(
            this IEnumerable<T1> first,
            IEnumerable<T2> second,
            IEnumerable<T3> third,
            IEnumerable<T4> fourth,
            IEnumerable<T5> fifth,
            IEnumerable<T6> sixth,
            Func<T1, T2, T3, T4, T5, T6, TResult> selector)
        {
            using (var e1 = first.GetEnumerator())
            using (var e2 = second.GetEnumerator())
            using (var e3 = third.GetEnumerator())
            using (var e4 = fourth.GetEnumerator())
            using (var e5 = fifth.GetEnumerator())
            using (var e6 = sixth.GetEnumerator())
            {
                while (e1.MoveNext() &&
                        e2.MoveNext() &&
                        e3.MoveNext() &&
                        e4.MoveNext() &&
                        e5.MoveNext() &&
                        e6.MoveNext())
                    yield return selector(e1.Current, e2.Current, e3.Current, e4.Current, e5.Current, e6.Current);
            }
        }

        // C#v6
        public static IEnumerable<TResult> ZipEx<T1, T2, T3, T4, T5, T6, T7, TResult>(
            this IEnumerable<T1> first,
            IEnumerable<T2> second,
            IEnumerable<T3> third,
            IEnumerable<T4> fourth,
            IEnumerable<T5> fifth,
            IEnumerable<T6> sixth,
            IEnumerable<T7> seventh,
            Func<T1, T2, T3, T4, T5, T6, T7, TResult> selector)
        {
            // Seven-way form; all seven enumerators are disposed together when enumeration ends.
            using (var e1 = first.GetEnumerator())
            using (var e2 = second.GetEnumerator())
            using (var e3 = third.GetEnumerator())
            using (var e4 = fourth.GetEnumerator())
            using (var e5 = fifth.GetEnumerator())
            using (var e6 = sixth.GetEnumerator())
            using (var e7 = seventh.GetEnumerator())
            {
                while (e1.MoveNext() &&
                        e2.MoveNext() &&
                        e3.MoveNext() &&
                        e4.MoveNext() &&
                        e5.MoveNext() &&
                        e6.MoveNext() &&
                        e7.MoveNext())
                    yield return selector(e1.Current, e2.Current, e3.Current, e4.Current, e5.Current, e6.Current, e7.Current);
            }
        }

        #endregion

        /// <summary>
        /// ソースから現在の要素の次の要素があればそれを返す
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="current"></param>
        /// <returns></returns>
        public static T Next<T>(this IEnumerable<T> source, T current) => source.SkipWhile(pageList => !(pageList.Equals(current))).Skip(1).First();

        /// <summary>
        /// ソースから現在の要素の前の要素があればそれを返す
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="current"></param>
        /// <returns></returns>
        public static T Back<T>(this IEnumerable<T> source, T current) => source.TakeWhile(pageList => !(pageList.Equals(current))).Last();

        /// <summary>
        /// 要素からオフセットを見てインデックスを基に要素を返す
        /// オフセットが超えた場合は先頭を返す
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static T ElementAtOrFirst<T>(this IEnumerable<T> source, int index)
        {
            // Any index at or past the count falls back to element 0; a negative index or an empty
            // source makes ElementAt throw ArgumentOutOfRangeException.
            return (index < source.Count()) ? source.ElementAt(index) : source.ElementAt(0);
        }
        /// <summary>
        /// Linqの拡張でAggregate評価の際、ソースが空の場合はデフォルト値を返す
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="source"></param>
        /// <param name="func"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T AggregateOr<T>(this IEnumerable<T> source, Func<T, T, T> func, T defaultValue)
        {
            // Aggregate without a seed throws on an empty sequence, so defaultValue is returned
            // instead; a single item is returned without calling func.
            if (!source.Any()) return defaultValue;
            return source.Aggregate(func);
        }
        /// <summary>
        /// 拡張メソッドを使って関数をシーケンスに変える
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static IEnumerable<string> Yield(this Func<string> f)
        {
            // f is called lazily, once each time the result is enumerated, not when Yield is
            // called.
            yield return f();
        }
        /// <summary>
        /// IEnumerableを取って一つしか要素が含まれていない場合にTrueを返し、二つ以上であれば、falseを返す。
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="source"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static bool IsSingle<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            // Counts every match, so the whole source is read; no match also gives false.
            return source.Count(predicate) == 1;
        }
        /// <summary>
        /// IEnumerableを取って一つしか要素が含まれていない場合にTrueを返し、二つ以上であれば、falseを返す。
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="source"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static bool IsSingle<T>(this IEnumerable<T> source)
        {
            // Reads at most two items: true only for exactly one item, false for empty or for two
            // or more.
            return source.Any() && !source.Skip(1).Any();
        }

        public static IList<T> ToProperArray<T>(this IEnumerable<T> source)
        {
            // Sources above 512 items go into a BlockArray and smaller ones into a plain array;
            // source is enumerated once for Count and again to copy.
            if (source.Count() > 512)
                return new BlockArray<T>(source);
            else return source.ToArray();
        }
        public static IList<T> ToProperArray<T>(this IEnumerable<T> source, int size)
        {
            // Same threshold, but the caller's size decides and is not checked against the real
            // item count, which saves one enumeration.
            if (size > 512)
                return new BlockArray<T>(source);
            else return source.ToArray();
        }

        /// <summary>
        /// シーケンスを参照して連続している条件式ごとに分けて、そのインデックスを返す
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static IEnumerable<IEnumerable<int>> FilterAsGroup<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            // Holds the indices of the current run of items that pass predicate.
            var list = new List<int>();

            // Walks the Item and Index pairs produced by Indexed.
            foreach (var pair in source.Indexed())
            {
                if (!(predicate(pair.Item)))
                {
                    // A failing item closes the current run only if it has indices, so consecutive
                    // failing items produce no empty groups.
                    if (list.Any())
                    {
                        yield return list;
                        // A fresh list is started because the one just yielded now belongs to the
                        // caller and must not change.
                        list = new List<int>();
                    }
                }
                else list.Add(pair.Index);
            }
            // Emits the last run when the source ends inside it. Example: predicate results true,
            // true, false, true give {0, 1} and {3}.
            if (list.Any()) yield return list;
        }
        /// <summary>
        /// シーケンスの集合演算、XOR演算
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        public static IEnumerable<T> Xor<T>(this IEnumerable<T> self, IEnumerable<T> other)
        {
            // Items in exactly one of the two sequences, without duplicates: {1, 2, 2, 3} and {3,
            // 4} give 1, 2, 4, in order of first appearance in self, then other.
            return self.Union(other).Except(self.Intersect(other));
        }

        public static int IndexOf<T>(this IEnumerable<T> self, T target)
        {
            int i = 0;
            foreach (var v in self)
            {
                // Calls Equals on the item, so a null item before the match throws
                // NullReferenceException; -1 means no item matched.
                if (v.Equals(target)) return i;
                i++;
            }
            return -1;
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> self)
        {
            // The null test comes first, so a null self returns true without calling Any.
            return self == null || self.Any() == false;
        }

        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> property)
        {
            // Keeps the first item for each key; GroupBy keeps keys in order of first appearance,
            // so the result follows source order.
            return source.GroupBy(property).Select(x => x.First());
        }

        public static IEnumerable<T> EqualSerializeDistinct<T>(this IEnumerable<T> source)
               where T : ISerializeDataEquatable
        {
            // An empty source is returned as it is; otherwise a List is built eagerly.
            if (!source.Any())
                return source;

            var result = new List<T>();
            var first = source.First();

            result.Add(first);

            foreach (var item in source.Skip(1))
            {
                // Each item is checked against every kept item, so cost grows with the square of
                // the count; the first item of each group with equal serialized data is the one
                // kept.
                if (result.Any(r => r.EqualSerializeData(item)) == false)
                {
                    result.Add(item);
                }
            }
            return result;
        }

        public static bool Contains<T>(this IEnumerable<T> source, IEnumerable<T> values)
        {
            // True when at least one of values occurs in source, not all of them; an empty values
            // gives false.
            return values.Any(value => source.Contains(value));
        }
    }
}
