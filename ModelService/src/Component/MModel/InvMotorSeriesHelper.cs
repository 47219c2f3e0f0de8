/*
 * Finds the first ApplicationInfo collection holding a series with this series' name, or null if
 * there is none.
 */
using System.Linq;

namespace ModelService.Component.MModel
{
    public static class InvMotorSeriesHelper
    {
        public static InvMotorSeriesCollection GetMotorSeriesCollection(this InvMotorSeries self)
        {
            return ApplicationInfo.InvMotorCollection.FirstOrDefault(p => p.SeriesList.Any(s => s.SeriesName == self.SeriesName));
        }
    }
}
