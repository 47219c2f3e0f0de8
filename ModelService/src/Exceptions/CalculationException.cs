/*
 * Wraps a failure that happened during a calculation, keeping the original exception as the inner
 * exception.
 */
using System;

namespace ModelService.Exceptions
{
    /// <summary>
    /// 計算中に発生した例外
    /// </summary>
    public class CalculationException : Exception
    {
        public CalculationException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
