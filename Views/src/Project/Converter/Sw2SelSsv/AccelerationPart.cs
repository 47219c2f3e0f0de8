/*
 * Holds the acceleration section of one positioning line: a nullable feed rate and a nullable
 * acceleration time, each followed by an int back color, read by the parser that
 * AccelerationPartParser returns.
 */
using SyneRia.Extensions;
using Sprache;
using SyneRia.Parser;

namespace Views.Project.Converter.Sw2SelSsv
{
    public class AccelerationPart
    {
        public static Parser<AccelerationPart> AccelerationPartParser { get { return CsvParser.RecordParser<AccelerationPart>(); } }

        [ParseTarget]
        public AccelerationPart(decimal? feedRate, int feedRateBackColor, decimal? accelerationTime, int accelerationBackColor)
        {
            this.FeedRate = feedRate;
            this.FeedRateBackColor = feedRateBackColor;
            this.AccelerationTime = accelerationTime;
            this.AccelerationBackColor = accelerationBackColor;
        }

        /// <summary>
        /// PositioningSettingPerLine reads this with .Value whenever the feed distance is not zero,
        /// so a null then throws InvalidOperationException.
        /// </summary>
        public decimal? FeedRate { get; }

        public int FeedRateBackColor { get; }

        public decimal? AccelerationTime { get; }

        public int AccelerationBackColor { get; }
    }
}
