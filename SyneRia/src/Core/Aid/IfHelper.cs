/*
 * Tries the functions that the TakeCount extension yields from funcs and returns the first result
 * that passes pred. Otherwise it calls the last function.
 */
namespace SyneRia.Core.Aid
{
    using System;
    using System.Linq;

    using SyneRia.Extensions;

    public static class IfHelper
    {
        /// <summary>
        /// Evaluate any if pred(t) than t
        /// </summary>
        public static T IfAny<T>(Func<T, bool> pred, params Func<T>[] funcs)
        {
            foreach (var f in funcs.TakeCount(1))
            {
                var r = f();
                if (pred(r))
                {
                    return r;
                }
            }
            // The last result is returned without checking pred. An empty funcs makes Last throw
            // InvalidOperationException.
            return funcs.Last()();
        }
    }
}
