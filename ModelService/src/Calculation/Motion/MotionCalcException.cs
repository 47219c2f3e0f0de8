/*
 * Lets a formula abort with a MotionCalcErrorType, which the solver catches and returns as a
 * MotionCalcError.
 */
using System;

namespace ModelService.Calculation.Motion
{
    public class MotionCalcException : Exception
    {
        public MotionCalcException(MotionCalcErrorType errortype)
        {
            ErrorType = errortype;
        }

        public MotionCalcErrorType ErrorType { get; }
    }
}
