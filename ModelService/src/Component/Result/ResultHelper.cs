/*
 * Grades decimal values as Ok, Warning or Ng against limits, and combines several grades into one.
 */
using SyneRia.Math;
using System.Linq;

namespace ModelService.Component.Result
{
    internal static class ResultHelper
    {
        internal static Result JudgeResult(decimal value, decimal valueOk)
        {
            // A value passes if it is at or below valueOk, or if
            // CalcTolerance.ToleranceValueOrNotForCalc accepts it against valueOk; anything else
            // is Ng.
            if (value <= valueOk || CalcTolerance.ToleranceValueOrNotForCalc(value, valueOk))
                return Result.Ok;
            else
                return Result.Ng;
        }

        internal static Result JudgeResult(decimal value, decimal valueOk, decimal valueNg)
        {
            // With ok 80 and ng 100: 70 is Ok, 90 is Warning and 120 is Ng.
            if (valueOk <= valueNg)
            {
                if (value <= valueOk || CalcTolerance.ToleranceValueOrNotForCalc(value, valueOk))
                    return Result.Ok;
                else
                    if (valueNg >= value || CalcTolerance.ToleranceValueOrNotForCalc(value, valueNg))
                    return Result.Warning;
                else
                    return Result.Ng;
            }
            else
            {
                // Here ng is below ok, so any value not judged Ng is at most ng and hence at most
                // ok, which gives Ok.
                if (value > valueNg || CalcTolerance.ToleranceValueOrNotForCalc(value, valueNg))
                    return Result.Ng;
                else if (value <= valueOk || CalcTolerance.ToleranceValueOrNotForCalc(value, valueOk))
                    return Result.Ok;
                else
                    return Result.Warning;
            }
        }

        internal static Result JudgeResult(params Result?[] results)
        {
            // The worst grade wins; null entries are ignored, and an empty list gives Ok.
            if (results.Any(r => r == Result.Ng))
                return Result.Ng;
            else if (results.Any(r => r == Result.Warning))
                return Result.Warning;
            else
                return Result.Ok;
        }
    }
}
