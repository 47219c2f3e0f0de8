/*
 * Exposes one overall judgement for a calculation's results through a single read-only property.
 */
namespace ModelService.Calculation.Results
{
    interface IResults
    {
        Component.Result.Result EntireResult { get; }
    }
}
