/*
 * Walks an exception and its chain of InnerException values, outermost first. It either runs an
 * action on each one or lazily yields each one.
 */
using System;
using System.Collections.Generic;

namespace SyneRia.Extensions.ExceptionExt
{
    /// <summary>
    /// Exception型の拡張クラス
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// InnerExceptionプロパティを潜っていき,
        /// InnerExceptionが存在しなくなるまで処理を繰り返す
        /// </summary>
        /// <param name="ex">Exception型のインスタンス</param>
        public static void DoRecursion(this Exception ex, Action<Exception> act)
        {
            // The action runs before recursing, so callers see the chain from outermost to
            // innermost, and the recursion depth equals the chain length.
            act(ex);

            if (ex.InnerException != null)
            {
                DoRecursion(ex.InnerException, act);
            }
        }

        /// <summary>
        /// InnerExceptionプロパティを潜っていき
        /// 潜った分のInnerExceptionをインスタンスにしてビューを返す
        /// </summary>
        public static IEnumerable<Exception> GetRecursion(this Exception ex)
        {
            // Each nested level adds another iterator, so reaching the nth inner exception passes
            // through n enumerators.
            yield return ex;

            if (ex.InnerException != null)
            {
                foreach (var ie in GetRecursion(ex.InnerException))
                {
                    yield return ie;
                }
            }
        }
    }
}
