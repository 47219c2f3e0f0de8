/*
 * Provides a single placeholder drive, Drive.Unknown, with name and series set to "Unknown" and
 * zero output and current, for use where no real drive is known.
 */
using System.Diagnostics;

namespace ModelService.Component.MModel
{
    public class Drive : IDriveInfo
    {
        /// <summary>
        /// Private so that only the class itself can create instances.
        /// </summary>
        private Drive()
        {
            this.SeriesName = "Unknown";
            this.Name = "Unknown";
            this.output = 0M;
            this.ratedCurrent = 0M;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly decimal output;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly decimal ratedCurrent;

        public string SeriesName { get; }
        public string Name { get; }
        public decimal Output => this.output;
        public decimal RatedCurrent => this.ratedCurrent;

        public static readonly Drive Unknown = new Drive();
    }
}
