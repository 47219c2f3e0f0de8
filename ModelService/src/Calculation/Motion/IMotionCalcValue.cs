namespace ModelService.Calculation.Motion
{
    /// <summary>
    /// Marks the values of the motion calculation (points, sections, section values).
    /// </summary>
    public interface IMotionCalcValue
    {
    }
}
