namespace Calculation.History
{
    /// <summary>
    /// A single value of the calculation history.
    /// </summary>
    public interface IHistoricalValue : IHistoricalElement
    {
        /// <summary>The value rounded to its decimal scale; may be null.</summary>
        string ValueForDisplay { get; }

        decimal ToDecimal();
    }
}
