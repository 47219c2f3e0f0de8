/*
 * Declares two plain enums, one with two members, one with three.
 */
namespace ModelService.Calculation
{
    public enum ReduceRatingPattern
    {
        Cause,
        SpecOver,
    }
    public enum ReduceRatingCause
    {
        OilSealMotor,
        Temperature,
        Altitude,
    }
}
