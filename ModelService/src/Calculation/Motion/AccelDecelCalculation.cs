/*
 * Solves uniform-acceleration motion for one section: from exactly one of the input sets {l, t,
 * v0}, {a, t, v0} or {v, t, v0}, it fills in whichever of v, l and a are missing, plus the end
 * speed v1. Calculation passes the input, the accepted combinations and two validation sets, both
 * constructed empty, to the shared FormulaDefinitions solver. The solver repeatedly runs the first
 * formula whose inputs are all known and whose output is still missing. The order of the functions
 * table therefore decides which formula wins when two could produce the same symbol.
 */
namespace ModelService.Calculation.Motion
{
    using SyneRia.Core;
    using M = ModelService.Component;
    using S = ModelService.Component.Motion.CalcSymbol;

    public static class AccelDecelCalculation
    {
        public static Either<MotionCalcError, CalcValues> Calculation(CalcValues args)
        {
            return functions.Calculation(args, argsValidations, resultValidations, argsCombinations);
        }

        // 目標送りとトルクから計算する時の計算式
        // v = 2 * l / t - v0
        private static M.StandardValue FinalVelocityFromFeed(CalcValues values)
        {
            var l = values[S.l];
            var t = values[S.t];
            var v0 = values[S.v0];

            // Example: l = 10, t = 2, v0 = 1 gives v = 10 / 2 * 2 - 1 = 9.
            var vNew = l / t * 2 - v0;

            return vNew;
        }

        // 仕様書変更により目標速度から計算する形式へ
        // v = v0 + a * t
        private static M.StandardValue FinalVelocityFromAccel(CalcValues values)
        {
            var a = values[S.a];
            var t = values[S.t];
            var v0 = values[S.v0];

            // Example: a = 4, t = 2, v0 = 1 gives v = 9, the same v the feed formula gives for l =
            // 10, so both routes agree.
            var v = v0 + a * t;

            return v;
        }

        private static M.StandardValue FeedFromFinalVelocity(CalcValues values)
        {
            var v = values[S.v];
            var t = values[S.t];
            var v0 = values[S.v0];

            // With v = 9, t = 2, v0 = 1 this gives l = (9 + 1) * 2 / 2 = 10.
            var l = (v + v0) * t / 2;

            return l;
        }

        private static M.StandardValue AccelFromFinalVelocity(CalcValues values)
        {
            var v = values[S.v];
            var t = values[S.t];
            var v0 = values[S.v0];

            // With v = 9, t = 2, v0 = 1 this gives a = (9 - 1) / 2 = 4.
            var vNew = (v - v0) / t;
            return vNew;
        }

        // v1 = draw velocity
        private static M.StandardValue EndVelocity(CalcValues values)
        {
            var v = values[S.v];
            return v;
        }

        /// <summary>
        /// Entries are tried in this order, and a symbol that is already present is never
        /// recomputed. So an input v suppresses both v formulas, and an input l suppresses the feed
        /// formula. With {a, t, v0}, the first entry lacks l, so the second entry supplies v, after
        /// which l and v1 follow.
        /// </summary>
        private static FormulaDefinitions functions = new FormulaDefinitions {
            // v = 2 * l / t - v0
            {
                S.v,
                FinalVelocityFromFeed,
                new [] {
                    S.l,
                    S.t,
                    S.v0
                }
            },
            // v = v_0 + at
            {
                S.v,
                FinalVelocityFromAccel,
                new [] {
                    S.a,
                    S.t,
                    S.v0
                }
            },
            // l = (v + v_0) t /2
            {
                S.l,
                FeedFromFinalVelocity,
                new [] {
                    S.v,
                    S.t,
                    S.v0
                }
            },
            // a = (v - v_0)/t
            {
                S.a,
                AccelFromFinalVelocity,
                new [] {
                    S.v,
                    S.t,
                    S.v0
                }
            },
            // v1 = v
            {
                S.v1,
                EndVelocity,
                new [] {
                    S.v
                }
            },
            };

        /// <summary>
        /// The input keys must match one of these sets exactly, in any order; an extra or missing
        /// symbol makes the solver return ErrorCanNotCalculateSpeed.
        /// </summary>
        private static ArgsCombinations argsCombinations = new ArgsCombinations {
                        // v = 2l/t - v_0
                        new [] { S.l, S.t, S.v0 },

                        // v = v_0 + at
                        new [] { S.a, S.t, S.v0 },

                        // l = (v + v_0) t /2
                        new [] { S.v, S.t, S.v0 }};

        private static MotionCalcValidations argsValidations =
            new MotionCalcValidations {
            };

        private static MotionCalcValidations resultValidations = new MotionCalcValidations();
    }
}
