/*
 * Two decimal near-equality checks. ToleranceValueOrNot is absolute and is true when the values
 * differ by less than 0.0001, so 1 and 1.00005 match. ToleranceValueOrNotForCalc is relative and
 * is true when lhs/rhs is within 1e-10 of 1; with a zero rhs it is false unless both values are
 * equal.
 */
using System;

namespace SyneRia.Math
{
    public static class CalcTolerance
    {
        /// <summary>1.0e-4:0.0001（1万分の1）</summary>
        private static readonly decimal EpsP4 = 1.0e-4m;


        /// <summary>1.0e-10:0.0000000001（100億分の1）</summary>
        private static readonly decimal EpsP10 = 1.0e-10m;


        public static bool ToleranceValueOrNot(decimal lhs, decimal rhs) => lhs == rhs ? true : System.Math.Abs(lhs - rhs) < System.Math.Abs(EpsP4);


        public static bool ToleranceValueOrNotForCalc(decimal lhs, decimal rhs) => lhs == rhs ? true : (rhs == decimal.Zero ? false : System.Math.Abs((lhs / rhs) - 1m) <= System.Math.Abs(EpsP10));
    }
}
