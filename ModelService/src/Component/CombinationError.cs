/*
 * Lists the three ways a component combination can be rejected.
 */
namespace ModelService.Component
{
    public enum CombinationError
    {
        OverCount,
        OverCapacity,
        DifferentSeriesOrModelSymbol
    }
}
