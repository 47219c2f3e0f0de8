/*
 * Solves one speed-change move: the speed ramps linearly from v0 to v over tsa, then holds v,
 * covering feed l in total time t. Calculation hands the given symbols to functions.Calculation
 * with the input checks, result checks and accepted input sets. Each formula below derives one
 * unknown from other symbols. Two formulas target v: one uses the ramp time and the other the
 * acceleration. v1 simply copies v.
 */
using ModelService.Component;
using ModelService.Component.Motion;
using SyneRia.Core;
using SyneRia.Math;
namespace ModelService.Calculation.Motion
{
    public static class ProcessSpeedChangeCalculation
    {
        /// <summary>
        /// Each entry lists the target symbol, the method and the symbols that method reads.
        /// </summary>
        static FormulaDefinitions functions = new FormulaDefinitions{
            {CalcSymbol.t,TimeFromAccelDecelTime,CalcSymbol.v,CalcSymbol.l,CalcSymbol.tsa,CalcSymbol.v0},
            {CalcSymbol.l , FeedFromAccelDecelTime, CalcSymbol.v,CalcSymbol.t,CalcSymbol.tsa,CalcSymbol.v0},
            {CalcSymbol.v , SpeedFromAccelDecelTime,  CalcSymbol.l,CalcSymbol.t , CalcSymbol.tsa , CalcSymbol.v0},
            {CalcSymbol.v , SpeedFromAccel,  CalcSymbol.l, CalcSymbol.t, CalcSymbol.asa , CalcSymbol.v0},
            {CalcSymbol.asa,Asa,CalcSymbol.v , CalcSymbol.tsa , CalcSymbol.v0 },
            {CalcSymbol.tsa , Tsa , CalcSymbol.v, CalcSymbol.asa , CalcSymbol.v0 },
            {CalcSymbol.v1 , EndVelocity ,CalcSymbol.v}
        };

        /// <summary>
        /// Each row is one accepted set of givens: two of v, t and l, plus v0 and either the
        /// acceleration asa or the ramp time tsa.
        /// </summary>
        static ArgsCombinations argsCombinations = new ArgsCombinations
        {

            new CalcSymbol[]{CalcSymbol.v, CalcSymbol.t, CalcSymbol.v0,CalcSymbol.asa },
            new CalcSymbol[]{CalcSymbol.l, CalcSymbol.t, CalcSymbol.v0,CalcSymbol.asa },
            new CalcSymbol[]{CalcSymbol.l , CalcSymbol.v, CalcSymbol.v0,CalcSymbol.asa },
            new CalcSymbol[]{CalcSymbol.v, CalcSymbol.t, CalcSymbol.v0,CalcSymbol.tsa },
            new CalcSymbol[]{CalcSymbol.l, CalcSymbol.t, CalcSymbol.v0,CalcSymbol.tsa },
            new CalcSymbol[]{CalcSymbol.l , CalcSymbol.v, CalcSymbol.v0,CalcSymbol.tsa }
        };
        static MotionCalcValidations argsValidations = new MotionCalcValidations {
            {MotionCalcValidationDefine.ValidArgsTsa,CalcSymbol.t, CalcSymbol.tsa}
        };
        static MotionCalcValidations resultValidations = new MotionCalcValidations {
            {MotionCalcValidationDefine.ValidTime,CalcSymbol.t},
            {MotionCalcValidationDefine.ValidTsa,CalcSymbol.t,CalcSymbol.tsa},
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
            var v0 = values[CalcSymbol.v0];
            // Feed is (v0+v)·tsa/2 during the ramp plus v·(t−tsa) afterwards, solved for t; e.g.
            // v=100, v0=0, tsa=0.2, l=50 gives 0.5+0.1=0.6.
            return l / v - v0 * tsa / (2 * v) + tsa / 2;
        }
        static StandardValue FeedFromAccelDecelTime(CalcValues values)
        {
            var v = values[CalcSymbol.v];
            var time = values[CalcSymbol.t];
            var tsa = values[CalcSymbol.tsa];
            var v0 = values[CalcSymbol.v0];
            return v * (time - tsa / 2) + tsa * v0 / 2;
        }
        static StandardValue SpeedFromAccelDecelTime(CalcValues values)
        {
            var l = values[CalcSymbol.l];
            var time = values[CalcSymbol.t];
            var tsa = values[CalcSymbol.tsa];
            var v0 = values[CalcSymbol.v0];
            // The same feed equation solved for v: 2l−v0·tsa = v·(2t−tsa).
            return (2 * l - v0 * tsa) / (2 * time - tsa);
        }
        static StandardValue SpeedFromAccel(CalcValues values)
        {
            var l = values[CalcSymbol.l];
            var time = values[CalcSymbol.t];
            var tsa = values[CalcSymbol.asa];
            var v0 = values[CalcSymbol.v0];
            var a = 1 / tsa;
            // Substituting tsa=(v−v0)/asa gives (1/asa)v²−2(t+v0/asa)v+(v0²/asa+2l)=0, so b is
            // half the linear coefficient, and both the discriminant and the roots are scaled to
            // match.
            var b = -1 * time - v0 / tsa;
            var c = 2 * l + v0 * v0 / tsa;
            var d = b * b - a * c;

            
            //1次方程式
            if (a == 0) return (-1) * c / (2 * b);
            else
            {
                if (d < 0) throw new MotionCalcException(MotionCalcErrorType.ErrorCalcImaginaryPart);
                // Example: asa=1000, v0=0, t=0.6, l=50 gives a=0.001, b=−0.6, c=100, d=0.26,
                // s1≈1109.9, s2≈90.1; only s2 passes Validation.
                var s1 = ((-1)*b + MathEx.Sqrt(d.Value)) / a;
                var s2 = ((-1) * b - MathEx.Sqrt(d.Value)) / a;
                // The root whose ramp fits inside t is preferred; if neither fits, s1 is returned
                // unchecked.
                if (Validation(s1,values)) return s1;
                else if (Validation(s2,values)) return s2;
                else return s1;
            }
        }
        static bool Validation(StandardValue v,CalcValues values)
        {
            var v0 = values[CalcSymbol.v0];
            var asa = values[CalcSymbol.asa];
            var time = values[CalcSymbol.t];
            // Accepts a speed only when its ramp time is positive and shorter than t, which
            // rejects any v below v0 when asa is positive.
            var tsa = (v - v0) / asa;
            if (tsa < time && tsa > 0.0M) return true;
            else return false;
        }
        static StandardValue Asa(CalcValues values)
        {
            var v = values[CalcSymbol.v];
            var v0 = values[CalcSymbol.v0];
            var tsa = values[CalcSymbol.tsa];
            return (v - v0) / tsa;
        }
        static StandardValue Tsa(CalcValues values)
        {
            var v = values[CalcSymbol.v];
            var v0 = values[CalcSymbol.v0];
            var asa = values[CalcSymbol.asa];
            return (v - v0) / asa;
        }
        //終速度（今回の速度をそのまま返す）
        static StandardValue EndVelocity(CalcValues values)
        {
            var v = values[CalcSymbol.v];
            return v;
        }
        #endregion
    }
}
