using C1.WPF;

namespace BrareTra.C1Controls
{
    /// <summary>
    /// The range slider under the full chart that chooses the part of the X range the zoom chart
    /// shows; it is set up by <see cref="ChartHelper.InitializeSlider"/>.
    /// </summary>
    public class ChartSlider : C1RangeSlider
    {
    }
}
