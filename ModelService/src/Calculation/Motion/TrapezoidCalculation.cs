/*
 * Solves a trapezoidal move: ramp from v0 to v over tsa, hold v, then decelerate to zero over tsd,
 * covering feed l in time t. Calculation passes the givens, the input checks, the result checks
 * and the accepted input sets to functions.Calculation. Each formula derives one unknown from
 * other symbols. v has two formulas, one from the ramp times and one from the accelerations, and
 * v1 is fixed at zero because the move ends stopped.
 */
using ModelService.Component;
using ModelService.Component.Motion;
using SyneRia.Core;
using SyneRia.Math;
namespace ModelService.Calculation.Motion
{
    public static class TrapezoidCalculation
    {
        /// <summary>
        /// Each entry names the target symbol, its method and the symbols that method reads.
        /// </summary>
        static FormulaDefinitions functions = new FormulaDefinitions{
            {CalcSymbol.t,TimeFromAccelDecelTime,CalcSymbol.v,CalcSymbol.l,CalcSymbol.tsa,CalcSymbol.tsd,CalcSymbol.v0},
            {CalcSymbol.l , FeedFromAccelDecelTime, CalcSymbol.v,CalcSymbol.t,CalcSymbol.tsa,CalcSymbol.tsd,CalcSymbol.v0},
            {CalcSymbol.v , SpeedFromAccelDecelTime,  CalcSymbol.l,CalcSymbol.t , CalcSymbol.tsa , CalcSymbol.tsd , CalcSymbol.v0},
            {CalcSymbol.v , SpeedFromAccel,  CalcSymbol.l, CalcSymbol.t, CalcSymbol.asa , CalcSymbol.asd ,CalcSymbol.v0},
            {CalcSymbol.asa,Asa,CalcSymbol.v , CalcSymbol.tsa , CalcSymbol.v0 },
            {CalcSymbol.asd , Asd, CalcSymbol.v , CalcSymbol.tsd },
            {CalcSymbol.tsa , Tsa , CalcSymbol.v, CalcSymbol.asa , CalcSymbol.v0 },
            {CalcSymbol.tsd , Tsd , CalcSymbol.v , CalcSymbol.asd },
            {CalcSymbol.v1 , EndVelocity ,CalcSymbol.v }
        };
        /// <summary>
        /// Every accepted set needs v0 and tw, two of v, t and l, and either both accelerations or
        /// both ramp times.
        /// </summary>
        static ArgsCombinations argsCombinations = new ArgsCombinations
        {
            new CalcSymbol[]{CalcSymbol.v, CalcSymbol.t, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.asa, CalcSymbol.asd},
            new CalcSymbol[]{CalcSymbol.l, CalcSymbol.t, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.asa, CalcSymbol.asd},
            new CalcSymbol[]{CalcSymbol.l , CalcSymbol.v, CalcSymbol.v0, CalcSymbol.tw,CalcSymbol.asa , CalcSymbol.asd},
            new CalcSymbol[]{CalcSymbol.v, CalcSymbol.t, CalcSymbol.v0, CalcSymbol.tw,CalcSymbol.tsa, CalcSymbol.tsd },
            new CalcSymbol[]{CalcSymbol.l , CalcSymbol.t, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.tsa, CalcSymbol.tsd},
            new CalcSymbol[]{CalcSymbol.l , CalcSymbol.v, CalcSymbol.v0, CalcSymbol.tw , CalcSymbol.tsa , CalcSymbol.tsd}
        };
        static MotionCalcValidations argsValidations = new MotionCalcValidations {
            { MotionCalcValidationDefine.ValidArgsTsaTsd, CalcSymbol.t, CalcSymbol.tsa, CalcSymbol.tsd }
        };
        static MotionCalcValidations resultValidations = new MotionCalcValidations {
            {MotionCalcValidationDefine.ValidTime,CalcSymbol.t},
            {MotionCalcValidationDefine.ValidTsaTsd,CalcSymbol.t,CalcSymbol.tsa,CalcSymbol.tsd},
            {MotionCalcValidationDefine.ValidOverRun,CalcSymbol.v,CalcSymbol.v0}
        };
        public static Either<MotionCalcError, CalcValues> Calculation(CalcValues args)
        {
            return functions.Calculation(args, argsValidations, resultValidations, argsCombinations);
        }
        #region 計算
        static StandardValue TimeFromAccelDecelTime(CalcValues values)
        {
            var v = values[CalcSymbol.v];
            var l = values[CalcSymbol.l];
            var tsa = values[CalcSymbol.tsa];
            var tsd = values[CalcSymbol.tsd];
            var v0 = values[CalcSymbol.v0];
            // Feed is (v0+v)·tsa/2 + v·(t−tsa−tsd) + v·tsd/2, solved for t; e.g. v=100, v0=0,
            // tsa=tsd=0.1, l=50 gives 0.5+0.1=0.6.
            return l / v - v0 * tsa / (2 * v) + (tsa + tsd) / 2;

        }
        static StandardValue FeedFromAccelDecelTime(CalcValues values)
        {
            var v = values[CalcSymbol.v];
            var time = values[CalcSymbol.t];
            var tsa = values[CalcSymbol.tsa];
            var tsd = values[CalcSymbol.tsd];
            var v0 = values[CalcSymbol.v0];
            return v * (time - (tsa + tsd) / 2) + tsa * v0 / 2;
        }
        static StandardValue SpeedFromAccelDecelTime(CalcValues values)
        {
            var l = values[CalcSymbol.l];
            var time = values[CalcSymbol.t];
            var tsa = values[CalcSymbol.tsa];
            var tsd = values[CalcSymbol.tsd];
            var v0 = values[CalcSymbol.v0];
            // The same feed equation solved for v: 2l−v0·tsa = v·(2t−tsa−tsd).
            return (2 * l - v0 * tsa) / (2 * time - tsa - tsd);
        }
        static StandardValue SpeedFromAccel(CalcValues values)
        {
            var l = values[CalcSymbol.l];
            var time = values[CalcSymbol.t];
            var tsa = values[CalcSymbol.asa];
            var tsd = values[CalcSymbol.asd];
            var v0 = values[CalcSymbol.v0];
            //a*x*x + b*x + c = 0の平方根を解く
            //ax^2 + bx + c = 0
            var a = 1 / tsa + 1 / tsd;
            // With tsa=(v−v0)/asa and tsd=v/asd, the feed becomes
            // (1/asa+1/asd)v²−2(t+v0/asa)v+(v0²/asa+2l)=0, so b is half the linear coefficient.
            var b = -1 * time - v0 / tsa;
            var c = 2 * l + v0 * v0 / tsa;
            var d = b * b - a * c;

            //1次方程式
            if (a == 0) return (-1) * c / (2 * b);
            else
            {
                if (d < 0) throw new MotionCalcException(MotionCalcErrorType.ErrorCalcImaginaryPart);
                var s1 = ((-1) * b + MathEx.Sqrt(d.Value)) / a;
                var s2 = ((-1) * b - MathEx.Sqrt(d.Value)) / a;
                // Example: asa=asd=1000, v0=0, t=0.6, l=50 gives a=0.002, b=−0.6, c=100, d=0.16,
                // s1=500, s2=100; s1 needs ramps of 1.0 > t, so 100 is returned. If neither root
                // passes, s1 is returned.
                if (Validation(s1,values)) return s1;
                else if (Validation(s2,values)) return s2;
                else return s1;
            }
        }
        static bool Validation(StandardValue v,CalcValues values)
        {
            var v0 = values[CalcSymbol.v0];
            var asa = values[CalcSymbol.asa];
            var asd = values[CalcSymbol.asd];
            var time = values[CalcSymbol.t];
            var tsa = (v - v0) / asa;
            var tsd = v / asd;
            // Both ramps must be positive and must together leave time for the hold within t.
            if (tsa + tsd < time
                && tsa > 0.0M
                && tsd > 0.0M) return true;
            else return false;
        }
        static StandardValue Asa(CalcValues values)
        {
            var v = values[CalcSymbol.v];
            var v0 = values[CalcSymbol.v0];
            var tsa = values[CalcSymbol.tsa];
            return (v - v0) / tsa;
        }
        /// <summary>
        /// Deceleration runs from v down to zero, so v0 plays no part here or in Tsd.
        /// </summary>
        static StandardValue Asd(CalcValues values)
        {
            var v = values[CalcSymbol.v];
            var tsd = values[CalcSymbol.tsd];
            return v / tsd;
        }
        static StandardValue Tsa(CalcValues values)
        {
            var v = values[CalcSymbol.v];
            var v0 = values[CalcSymbol.v0];
            var asa = values[CalcSymbol.asa];
            return (v - v0) / asa;
        }
        static StandardValue Tsd(CalcValues values)
        {
            var v = values[CalcSymbol.v];
            var asd = values[CalcSymbol.asd];
            return v / asd;
        }
        static StandardValue EndPosition(CalcValues values)
        {
            var l = values[CalcSymbol.l];
            var p0 = values[CalcSymbol.p0];
            return p0 + l;
        }
        /// <summary>
        /// Zero, matching the deceleration to standstill assumed by Tsd and Asd.
        /// </summary>
        static StandardValue EndVelocity(CalcValues values)
        {
            return new StandardValue(0);
        }
        static StandardValue EndElapsedTime(CalcValues values)
        {
            var t = values[CalcSymbol.t];
            var t0 = values[CalcSymbol.t0];
            var tw = values[CalcSymbol.tw];
            return t0 + t + tw;
        }
        #endregion
    }
}
