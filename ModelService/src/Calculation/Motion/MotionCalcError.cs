/*
 * Describes a failed motion calculation by its error type, with an optional text detail that stays
 * null when the one-argument constructor is used.
 */
namespace ModelService.Calculation.Motion
{
    public class MotionCalcError
    {
        public MotionCalcError(MotionCalcErrorType type)
        {
            ErrorType = type;
        }

        public MotionCalcError(MotionCalcErrorType type, string option)
        {
            ErrorType = type;
            Option = option;
        }

        public string Option { get; }
        public MotionCalcErrorType ErrorType { get; }
    }
}
