/*
 * Handles a constant-speed section: the input must be exactly t and v0, and the shared solver adds
 * v1 equal to v0 with no validation before or after. Example: t = 2, v0 = 5 returns t = 2, v0 = 5,
 * v1 = 5.
 */
namespace ModelService.Calculation.Motion
{
    using SyneRia.Core;
    using M = ModelService.Component;
    using S = ModelService.Component.Motion.CalcSymbol;

    public static class ConstantSpeedSectionCalculation
    {
        public static Either<MotionCalcError, CalcValues> Calculation(CalcValues args)
        {
            return functions.Calculation(args, argsValidations, resultValidations, argsCombinations);
        }

        // v1 = v0
        private static M.StandardValue EndVelocity(CalcValues values)
        {
            var v0 = values[S.v0];
            return v0;
        }

        private static FormulaDefinitions functions = new FormulaDefinitions {
            // v1 = v0
            {
                S.v1,
                EndVelocity,
                new [] {
                    S.v0
                }
            },
            };

        /// <summary>
        /// There is a single accepted set, so any extra symbol such as v makes the call fail with
        /// ErrorCanNotCalculateSpeed.
        /// </summary>
        private static ArgsCombinations argsCombinations = new ArgsCombinations { new [] { S.t, S.v0 } };

        private static MotionCalcValidations argsValidations = new MotionCalcValidations();

        private static MotionCalcValidations resultValidations = new MotionCalcValidations();

    }
}
