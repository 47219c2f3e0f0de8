/*
 * Computes the section time for a winder axis from the six fixed inputs v, tsa, tsd, tw, v0 and
 * sall. The flag picks the formula set: default mode derives t from tsa and tsd alone, and the
 * other mode adds the travel time sall / v. Both sets add v1 = 0. Result validation runs
 * ValidTsaTsd over t, tsa and tsd before the values are returned.
 */
using SyneRia.Core;
using M = ModelService.Component;
using S = ModelService.Component.Motion.CalcSymbol;

namespace ModelService.Calculation.Motion
{
    public static class WinderCalculation
    {
        public static Either<MotionCalcError, CalcValues> Calculation(CalcValues args, bool useDefaultSectionMode)
        {
            if (useDefaultSectionMode)
            {
                return defaultFunctions.Calculation(args, argsValidations, resultValidations, argsCombinations);
            }
            else
            {
                return functions.Calculation(args, argsValidations, resultValidations, argsCombinations);
            }
        }

        // Section mode off: t [S] = ( tsa + tsd ) * 1.5[M.S]
        private static FormulaDefinitions defaultFunctions =
        new FormulaDefinitions {
            {
                S.t,
                DefaultTime,
                new [] {
                       S.tsa,
                       S.tsd
                }
            },
            {
                S.v1,
                EndVelocity,
                new [] {
                       S.v0
                }
            }
        };

        // Section mode on: t[S] = sall / v[M / S] + ( tsa + tsd ) / 2[M.S]
        private static FormulaDefinitions functions =
        new FormulaDefinitions {
            {
                S.t,
                Time,
                new [] {
                       S.v,
                       S.tsa,
                       S.tsd,
                       S.sall
                }
            },
            {
                S.v1,
                EndVelocity,
                new [] {
                       S.v0
                }
            }
        };

        /// <summary>
        /// Example: tsa = 0.2 and tsd = 0.4 give t = 0.6 * 1.5 = 0.9.
        /// </summary>
        private static M.StandardValue DefaultTime(CalcValues values)
        {
            var tsa = values[S.tsa];
            var tsd = values[S.tsd];

            // t = (tsa + tsd) * 1.5
            return (tsa + tsd) * 1.5M;
        }

        /// <summary>
        /// Example: sall = 100, v = 50, tsa = 0.2 and tsd = 0.4 give t = 2 + 0.3 = 2.3. The input v
        /// is used as given because neither table has a formula that outputs v.
        /// </summary>
        private static M.StandardValue Time(CalcValues values)
        {
            var sall = values[S.sall];
            var v = values[S.v];
            var tsa = values[S.tsa];
            var tsd = values[S.tsd];

            // t = sall/v+(tsa+tsd)/2
            return sall / v + (tsa + tsd) / 2;
        }

        /// <summary>
        /// The table lists v0 only as the trigger that makes this formula runnable; the value is
        /// always zero, whatever v0 is.
        /// </summary>
        private static M.StandardValue EndVelocity(CalcValues values)
        {
            // v1=0(ワインダ軸先端にドラムがついている想定
            return new M.StandardValue(0M);
        }

        /// <summary>
        /// All six symbols must be present and no others, whichever mode is chosen.
        /// </summary>
        private static ArgsCombinations argsCombinations =
            new ArgsCombinations { new [] { S.v, S.tsa, S.tsd, S.tw, S.v0, S.sall } };

        private static MotionCalcValidations argsValidations = new MotionCalcValidations();

        private static MotionCalcValidations resultValidations =
            new MotionCalcValidations {
                {
                    MotionCalcValidationDefine.ValidTsaTsd,
                    new []{ S.t, S.tsa,S.tsd }
                }
            };
    }
}
