/*
 * Holds the leading section of one positioning line: a speed-change switch, a nullable feed
 * distance and a nullable positioning time with its int back color.
 */
namespace Views.Project.Converter.Sw2SelSsv
{
    using SyneRia.Extensions;
    using SyneRia.Parser;
    using Sprache;

    public class FeedDistancePart
    {
        public static Parser<FeedDistancePart> FeedDistancePartParser { get { return CsvParser.RecordParser<FeedDistancePart>(); } }

        [ParseTarget]
        public FeedDistancePart(CheckState speedChange, decimal? feedDistance, decimal? positioningTime, int positioningTimeBackColor)
        {
            this.SpeedChange = speedChange;
            this.FeedDistance = feedDistance;
            this.PositioningTime = positioningTime;
            this.PositioningTimeBackColor = positioningTimeBackColor;
        }

        public CheckState SpeedChange { get; }

        /// <summary>
        /// Only its sign is used: zero gives a zero feed rate, positive gives the feed rate, and
        /// anything else, null included, gives its negation.
        /// </summary>
        public decimal? FeedDistance { get; }

        public decimal? PositioningTime { get; }

        public int PositioningTimeBackColor { get; }
    }
}
