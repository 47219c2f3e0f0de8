/*
 * Finds the regenerative option in the application's RegeneTrqCoefInfo table that matches a drive
 * and motor combination. The search narrows by series, voltage, rating, poles and capacity, and
 * then picks a single option.
 */
using System.Linq;
using ModelService;
using ModelService.Component.MModel;

namespace Views.Project.Converter
{
    public static class MZResultHelper
    {
        /// <summary>
        /// 入力した容量条件、極数、電圧条件に該当する回生オプションを返却する
        /// </summary>
        public static RegenerativeOption GetRegenerativeOption(string driveSeriesName,
            string motorSeriesName,
            int voltage,
            MultipleRating multipleRating,
            int pole,
            decimal driveCapacity,
            decimal motorCapacity,
            RegenerativeOption regenerativeOption)
        {
            // An empty MultipleRateds or Poles list acts as a wildcard. For "InternalBrake", only
            // the series name is compared; other options must be Equal. SingleOrDefault returns
            // null when nothing matches and throws when more than one matches.
            return ApplicationInfo.RegeneTrqCoefInfo
                .Where(x => (x.InvSeriesName == driveSeriesName) && x.MotorSeriesNames.Contains(motorSeriesName))
                .SelectMany(x => x.InvMotorConditionRegenerativeOptions)
                .Where(x => x.Volts.Contains(voltage) && (!x.MultipleRateds.Any() || x.MultipleRateds.Contains(multipleRating)) && (!x.Poles.Any() || x.Poles.Contains(pole)))
                .SelectMany(x => x.CapacityConditionRegenerativeOptions)
                .Where(x => (x.DrvCapacity == driveCapacity) && (x.MotorCapacity == motorCapacity))
                .SelectMany(x => x.RegenerativeOptions)
                .SingleOrDefault(x => regenerativeOption.RegenerativeOptionSeries == "InternalBrake" ? x.RegenerativeOptionSeries == "InternalBrake" : x.Equals(regenerativeOption));
        }
    }
}
