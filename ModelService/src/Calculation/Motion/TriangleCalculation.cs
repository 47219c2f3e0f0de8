/*
 * Solves the unknowns of a triangular motion profile: speed goes from v0 to v over tsa, then from
 * v to zero over tsd, so the feed is l = ((v + v0)·tsa + v·tsd) / 2 and the total time is t = tsa
 * + tsd. The static constructor builds three shared tables once: formulas keyed by the symbol each
 * produces, the accepted input sets, and the validation rules for arguments and results.
 * Calculation hands the caller's values and all these tables to the FormulaDefinitions engine and
 * returns its result. Each private function is one rearrangement of the two equations above.
 */
using SyneRia.Core;
using ModelService.Component.Motion;
using C = ModelService.Component;

namespace ModelService.Calculation.Motion {
    public static class TriangleCalculation {

        /// <summary>
        /// Formula table: t, v, tsa and tsd each have several entries, so different input sets can
        /// reach them; each function reads exactly the symbols listed after it, so the two must be
        /// changed together.
        /// </summary>
        static FormulaDefinitions functions;
        /// <summary>
        /// Accepted input sets for Calculation.
        /// </summary>
        static ArgsCombinations argsCombinations;
        static MotionCalcValidations argsValidations;
        static MotionCalcValidations resultValidations;
        /// <summary>
        /// Runs once, before the first call to Calculation, so the tables are always filled when
        /// the engine reads them; nothing else in this class assigns these fields.
        /// </summary>
        static TriangleCalculation() {
            // Entry layout: produced symbol, function, then its input symbols. The examples below
            // all use one profile: v0 = 20, v = 100, tsa = 1, tsd = 1, t = 2, r = 0.5, l = 110.
            functions = new FormulaDefinitions() {
                {
                    /* 送り量 */ CalcSymbol.l, FeedFromRate, /*速度, 時間, 他方速度, 加速度レート */
                    CalcSymbol.v, CalcSymbol.t, CalcSymbol.v0, CalcSymbol.r
                }, {
                    /* 時間 */ CalcSymbol.t, TimeFromRate, CalcSymbol.v, /*速度, 送り量, 他方速度, 加速度レート*/
                    CalcSymbol.l, CalcSymbol.v0, CalcSymbol.r
                }, {
                    /* 速度 */ CalcSymbol.v, SpeedFromRate, CalcSymbol.l, /*送り量, 時間, 他方速度, 加速度レート*/
                    CalcSymbol.t, CalcSymbol.v0, CalcSymbol.r
                }, {
                    /* 送り量 */ CalcSymbol.l, FeedFromAccelDecelTime, CalcSymbol.v, /*速度, 加速時間, 減速時間, 他方速度*/
                    CalcSymbol.tsa, CalcSymbol.tsd, CalcSymbol.v0
                }, {
                    /* 加速時間 */ CalcSymbol.tsa, TsaFromTsd, CalcSymbol.t, /* 時間, 減速時間 */
                    CalcSymbol.tsd
                }, {
                    /* 減速時間 */ CalcSymbol.tsd, TsdFromTsa, CalcSymbol.t, /* 時間, 加速時間 */
                    CalcSymbol.tsa
                }, {
                    /* 時間 */ CalcSymbol.t, TimeFromAccelDecelTime,CalcSymbol.tsa, /*加速時間, 減速時間*/
                    CalcSymbol.tsd
                }, {
                    /* 加速時間 */ CalcSymbol.tsa, TsaFromTsdWithoutTime, CalcSymbol.l, /*送り量, 速度, 他方速度, 減速時間*/
                    CalcSymbol.v, CalcSymbol.v0, CalcSymbol.tsd
                }, {
                    /* 減速時間 */ CalcSymbol.tsd, TsdFromTsaWithoutTime, CalcSymbol.l, /*送り量, 速度, 他方速度, 加速時間*/
                    CalcSymbol.v, CalcSymbol.v0, CalcSymbol.tsa
                }, {
                    /* 速度 */ CalcSymbol.v, SpeedFromAccelDecelTime, CalcSymbol.l, /*送り量, 加速時間, 減速時間, 他方速度*/
                    CalcSymbol.tsa, CalcSymbol.tsd, CalcSymbol.v0
                }, {
                    /* 加速時間 */ CalcSymbol.tsa, TsaFromRate,CalcSymbol.t, /* 時間, 加速度レート */
                    CalcSymbol.r
                }, {
                    /* 減速時間 */ CalcSymbol.tsd, TsdFromRate,CalcSymbol.t, /* 時間, 加速度レート */
                    CalcSymbol.r
                }, {
                    /* 加速時間 */ CalcSymbol.tsa, TsaFromAsa,CalcSymbol.v, /* 速度, 他方速度, 加速加加速度 */
                    CalcSymbol.v0, CalcSymbol.asa
                }, {
                    /* 減速時間 */ CalcSymbol.tsd, TsdFromAsd,CalcSymbol.v, /* 速度, 減速加加速度 */
                    CalcSymbol.asd
                }, {
                    /* 加速時間 */ CalcSymbol.tsa, TsaFromAsd,CalcSymbol.v, /* 送り量, 速度, 他方速度, 減速加加速度 */
                    CalcSymbol.l, CalcSymbol.v0, CalcSymbol.asd
                }, {
                    /* 減速時間 */ CalcSymbol.tsd, TsdFromAsa, CalcSymbol.v , /* 送り量, 速度, 他方速度, 加速加加速度 */
                    CalcSymbol.l, CalcSymbol.v0, CalcSymbol.asa
                }, {
                    /* 加速加加速度 */ CalcSymbol.asa, AsaFromTsa, CalcSymbol.v, /* 速度, 加速時間, 他方速度 */
                    CalcSymbol.tsa, CalcSymbol.v0
                }, {
                    /* 減速加加速度 */ CalcSymbol.asd, AsdFromTsd, CalcSymbol.v, /* 速度, 減速時間 */
                    CalcSymbol.tsd
                }, {
                    /* 速度 */ CalcSymbol.v, SpeedFromAsa, CalcSymbol.l, /* 送り量, 時間, 他方速度, 加速加加速度 */
                    CalcSymbol.t, CalcSymbol.v0, CalcSymbol.asa
                }, {
                    /* 速度 */ CalcSymbol.v, SpeedFromAsd, CalcSymbol.l, /* 送り量, 時間, 他方速度, 減速加加速度 */
                    CalcSymbol.t, CalcSymbol.v0, CalcSymbol.asd
                }, {
                    CalcSymbol.v1, EndVelocity, CalcSymbol.v /* 速度 */
                }
            };
            // Each set holds v0 and tw, two of l, v and t, and one of r, asa, asd, tsa and tsd,
            // giving 3 × 5 = 15 sets.
            argsCombinations = new ArgsCombinations() {
                /* 送り量、時間、他方速度、オーバーランシュート時間 */
                new CalcSymbol[]{
                    CalcSymbol.v, CalcSymbol.t, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.r
                }, new CalcSymbol[]{
                    CalcSymbol.l, CalcSymbol.t, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.r
                }, new CalcSymbol[]{
                    CalcSymbol.l, CalcSymbol.v, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.r
                }, new CalcSymbol[]{
                    CalcSymbol.v, CalcSymbol.t, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.asa
                }, new CalcSymbol[]{
                    CalcSymbol.l, CalcSymbol.t, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.asa
                }, new CalcSymbol[]{
                    CalcSymbol.l, CalcSymbol.v, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.asa
                }, new CalcSymbol[]{
                    CalcSymbol.v, CalcSymbol.t, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.asd
                }, new CalcSymbol[]{
                    CalcSymbol.l, CalcSymbol.t, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.asd
                }, new CalcSymbol[]{
                    CalcSymbol.l, CalcSymbol.v, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.asd
                }, new CalcSymbol[]{
                    CalcSymbol.v, CalcSymbol.t, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.tsa
                }, new CalcSymbol[]{
                    CalcSymbol.l, CalcSymbol.t, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.tsa
                }, new CalcSymbol[]{
                    CalcSymbol.l, CalcSymbol.v, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.tsa
                }, new CalcSymbol[]{
                    CalcSymbol.v, CalcSymbol.t, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.tsd
                }, new CalcSymbol[]{
                    CalcSymbol.l, CalcSymbol.t, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.tsd
                }, new CalcSymbol[]{
                    CalcSymbol.l, CalcSymbol.v, CalcSymbol.v0, CalcSymbol.tw, CalcSymbol.tsd
                }
            };

            // The argument checks are registered with the symbols they take: t paired with tsa,
            // and t paired with tsd.
            var argsValid = new MotionCalcValidations();
            argsValid.Add(MotionCalcValidationDefine.ValidArgsTsa, CalcSymbol.t, CalcSymbol.tsa);
            argsValid.Add(MotionCalcValidationDefine.ValidArgsTsd, CalcSymbol.t, CalcSymbol.tsd);
            argsValidations = argsValid;

            // The result checks take t alone, t with tsa and tsd, and v with v0.
            var resultValid = new MotionCalcValidations();
            resultValid.Add(MotionCalcValidationDefine.ValidTime, CalcSymbol.t);
            resultValid.Add(MotionCalcValidationDefine.ValidTsaTsd, CalcSymbol.t, CalcSymbol.tsa, CalcSymbol.tsd);
            resultValid.Add(MotionCalcValidationDefine.ValidOverRun, CalcSymbol.v, CalcSymbol.v0);
            resultValidations = resultValid;
        }

        /// <summary>
        /// Returns the engine's Either, which holds a MotionCalcError or the filled CalcValues.
        /// </summary>
        public static Either<MotionCalcError, CalcValues> Calculation(CalcValues args) {
            return functions.Calculation(args, argsValidations, resultValidations, argsCombinations);
        }

        #region 計算関数
        /// <summary>
        /// Substitutes tsa = r·t and tsd = (1 − r)·t into the feed equation: 2 · (20·0.5 + 100) / 2
        /// = 110.
        /// </summary>
        private static C.StandardValue FeedFromRate(CalcValues values) {
            var t = values[CalcSymbol.t];
            var v = values[CalcSymbol.v];
            var v0 = values[CalcSymbol.v0];
            var r = values[CalcSymbol.r];

            return t * (v0 * r + v) / 2;
        }

        /// <summary>
        /// Inverse of FeedFromRate: 2·110 / (10 + 100) = 2.
        /// </summary>
        private static C.StandardValue TimeFromRate(CalcValues values) {
            var l = values[CalcSymbol.l];
            var v = values[CalcSymbol.v];
            var v0 = values[CalcSymbol.v0];
            var r = values[CalcSymbol.r];

            return 2 * l / (v0 * r + v);
        }

        /// <summary>
        /// Solves FeedFromRate for v: 2·110 / 2 − 20·0.5 = 100.
        /// </summary>
        private static C.StandardValue SpeedFromRate(CalcValues values) {
            var l = values[CalcSymbol.l];
            var t = values[CalcSymbol.t];
            var v0 = values[CalcSymbol.v0];
            var r = values[CalcSymbol.r];

            return 2 * l / t - v0 * r;
        }

        /// <summary>
        /// Adds the area from v0 to v over tsa to the area from v to zero over tsd: (120·1 + 100·1)
        /// / 2 = 110.
        /// </summary>
        private static C.StandardValue FeedFromAccelDecelTime(CalcValues values) {
            var v = values[CalcSymbol.v];
            var v0 = values[CalcSymbol.v0];
            var tsa = values[CalcSymbol.tsa];
            var tsd = values[CalcSymbol.tsd];

            return ((v + v0) * tsa + v * tsd) / 2;
        }

        /// <summary>
        /// Uses t = tsa + tsd: 2 − 1 = 1.
        /// </summary>
        private static C.StandardValue TsaFromTsd(CalcValues values) {
            var t = values[CalcSymbol.t];
            var tsd = values[CalcSymbol.tsd];

            return t - tsd;
        }

        private static C.StandardValue TsdFromTsa(CalcValues values) {
            var t = values[CalcSymbol.t];
            var tsa = values[CalcSymbol.tsa];

            return t - tsa;
        }

        /// <summary>
        /// Total time is the sum of the two phases: 1 + 1 = 2.
        /// </summary>
        private static C.StandardValue TimeFromAccelDecelTime(CalcValues values) {
            var tsa = values[CalcSymbol.tsa];
            var tsd = values[CalcSymbol.tsd];

            return tsa + tsd;
        }

        /// <summary>
        /// Solves the feed equation for tsa when t is not given: (220 − 100·1) / 120 = 1.
        /// </summary>
        private static C.StandardValue TsaFromTsdWithoutTime(CalcValues values) {
            var l = values[CalcSymbol.l];
            var v = values[CalcSymbol.v];
            var v0 = values[CalcSymbol.v0];
            var tsd = values[CalcSymbol.tsd];

            return (2 * l - v * tsd) / (v + v0);
        }
        
        /// <summary>
        /// Solves the feed equation for tsd: (220 − 120·1) / 100 = 1.
        /// </summary>
        private static C.StandardValue TsdFromTsaWithoutTime(CalcValues values) {
            var l = values[CalcSymbol.l];
            var v = values[CalcSymbol.v];
            var v0 = values[CalcSymbol.v0];
            var tsa = values[CalcSymbol.tsa];

            return (2 * l - (v + v0) * tsa) / v;
        }

        /// <summary>
        /// Rearranges 2l = (v + v0)·tsa + v·tsd to v·(tsa + tsd) = 2l − v0·tsa: (220 − 20) / 2 =
        /// 100.
        /// </summary>
        private static C.StandardValue SpeedFromAccelDecelTime(CalcValues values) {
            var l = values[CalcSymbol.l];
            var v0 = values[CalcSymbol.v0];
            var tsa = values[CalcSymbol.tsa];
            var tsd = values[CalcSymbol.tsd];

            return (2 * l - v0 * tsa) / (tsa + tsd);
        }

        /// <summary>
        /// r is the share of t spent accelerating: 2 · 0.5 = 1.
        /// </summary>
        private static C.StandardValue TsaFromRate(CalcValues values) {
            var r = values[CalcSymbol.r];
            var t = values[CalcSymbol.t];

            return t * r;
        }

        /// <summary>
        /// Deceleration takes the rest of t: 2 · (1 − 0.5) = 1.
        /// </summary>
        private static C.StandardValue TsdFromRate(CalcValues values) {
            var r = values[CalcSymbol.r];
            var t = values[CalcSymbol.t];

            return t * (1M - r);
        }

        /// <summary>
        /// The speed change is divided by asa: (100 − 20) / 80 = 1.
        /// </summary>
        private static C.StandardValue TsaFromAsa(CalcValues values) {
            var v = values[CalcSymbol.v];
            var v0 = values[CalcSymbol.v0];
            var asa = values[CalcSymbol.asa];

            return (v - v0) / asa;
        }

        /// <summary>
        /// Deceleration ends at zero, so only v is divided by asd: 100 / 100 = 1.
        /// </summary>
        private static C.StandardValue TsdFromAsd(CalcValues values) {
            var v = values[CalcSymbol.v];
            var asd = values[CalcSymbol.asd];

            return v / asd;
        }

        /// <summary>
        /// Puts tsd = v/asd into the feed equation and solves for tsa: (220 − 100·100/100) / 120 =
        /// 1.
        /// </summary>
        private static C.StandardValue TsaFromAsd(CalcValues values) {
            var l = values[CalcSymbol.l];
            var v = values[CalcSymbol.v];
            var v0 = values[CalcSymbol.v0];
            var asd = values[CalcSymbol.asd];

            return (2 * l - v * v / asd) / (v0 + v);
        }

        /// <summary>
        /// Puts tsa = (v − v0)/asa into the feed equation and solves for tsd: (220 − 80/80·120) /
        /// 100 = 1.
        /// </summary>
        private static C.StandardValue TsdFromAsa(CalcValues values) {
            var l = values[CalcSymbol.l];
            var v = values[CalcSymbol.v];
            var v0 = values[CalcSymbol.v0];
            var asa = values[CalcSymbol.asa];

            return (2 * l - (v - v0) / asa * (v0 + v)) / v;
        }

        /// <summary>
        /// Inverse of TsaFromAsa: (100 − 20) / 1 = 80.
        /// </summary>
        private static C.StandardValue AsaFromTsa(CalcValues values) {
            var v = values[CalcSymbol.v];
            var v0 = values[CalcSymbol.v0];
            var tsa = values[CalcSymbol.tsa];

            return (v - v0) / tsa;
        }

        /// <summary>
        /// Inverse of TsdFromAsd: 100 / 1 = 100.
        /// </summary>
        private static C.StandardValue AsdFromTsd(CalcValues values) {
            var v = values[CalcSymbol.v];
            var tsd = values[CalcSymbol.tsd];

            return v / tsd;
        }

        /// <summary>
        /// With tsa = (v − v0)/asa and tsd = t − tsa, the feed equation becomes v·(t·asa + v0) =
        /// 2l·asa + v0²: (2·110·80 + 400) / (2·80 + 20) = 18000 / 180 = 100.
        /// </summary>
        private static C.StandardValue SpeedFromAsa(CalcValues values) {
            var l = values[CalcSymbol.l];
            var t = values[CalcSymbol.t];
            var v0 = values[CalcSymbol.v0];
            var asa = values[CalcSymbol.asa];

            // The denominator is zero when t·asa = −v0; that case throws ErrorCanNotCalculateSpeed
            // before any division.
            if (t * asa + v0 == 0) { throw new MotionCalcException(MotionCalcErrorType.ErrorCanNotCalculateSpeed); }
            return (2 * l * asa + v0 * v0) / (t * asa + v0);
        }
        /// <summary>
        /// With tsd = v/asd and tsa = t − tsd, the feed equation becomes v·(t − v0/asd) = 2l −
        /// v0·t: (220 − 40) / (2 − 0.2) = 100.
        /// </summary>
        private static C.StandardValue SpeedFromAsd(CalcValues values) {
            var l = values[CalcSymbol.l];
            var t = values[CalcSymbol.t];
            var v0 = values[CalcSymbol.v0];
            var asd = values[CalcSymbol.asd];

            // The denominator is zero when t equals v0/asd, for example t = 0.2 with v0 = 20 and
            // asd = 100; that case throws instead of dividing.
            if (t - v0 / asd == 0) { throw new MotionCalcException(MotionCalcErrorType.ErrorCanNotCalculateSpeed); }
            return (2 * l - v0 * t) / (t - v0 / asd);
        }

        /// <summary>
        /// Returns zero whatever v is, the same end speed the tsd formulas use when they decelerate
        /// from v to zero.
        /// </summary>
        private static C.StandardValue EndVelocity(CalcValues values) {
            return new C.StandardValue(0M);
        }
        #endregion

    }
}
