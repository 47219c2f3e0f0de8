/*
 * Combines the four sections of one positioning line, read in the order the parser lists them, and
 * derives the corners of a speed-over-time profile as PointM values with time first and speed
 * second. The Create methods mark where acceleration, constant speed, deceleration and dwell end,
 * and each nonzero speed among them is the feed rate signed by the feed distance's direction
 * through CreateFeedRate.
 */
namespace Views.Project.Converter.Sw2SelSsv
{
    using System.Linq;
    using SyneRia.Drawing;
    using SyneRia.Extensions;
    using SyneRia.Parser;
    using Sprache;

    public class PositioningSettingPerLine
    {
        public static Parser<PositioningSettingPerLine> PositioningSettingPerLineParser
        {
            get
            {
                return from fd in FeedDistancePart.FeedDistancePartParser
                       from ap in AccelerationPart.AccelerationPartParser
                       from dp in DecelerationPart.DecelerationPartParser
                       from op in OperationOption.OperationOptionParser
                       select new PositioningSettingPerLine(fd, ap, dp, op);
            }
        }

        public PositioningSettingPerLine(FeedDistancePart feedDistanceData, AccelerationPart accelerationData, DecelerationPart decelerationData, OperationOption operationOptionData)
        {
            this.FeedDistanceData = feedDistanceData;
            this.AccelerationData = accelerationData;
            this.DecelerationData = decelerationData;
            this.OperationOptionData = operationOptionData;
        }

        public FeedDistancePart FeedDistanceData { get; }

        public AccelerationPart AccelerationData { get; }

        public DecelerationPart DecelerationData { get; }

        public OperationOption OperationOptionData { get; }

        public PointM CreateAccelerationPoint()
        {
            if (this.AccelerationData.AccelerationTime == null)
            {
                return new PointM();
            }
            else
            {
                return new PointM(this.AccelerationData.AccelerationTime.Value, this.CreateFeedRate());
            }
        }

        /// <summary>
        /// With speed change off, constant speed ends early enough to leave room for deceleration
        /// and settling: positioning time 1.0, deceleration time 0.2 and settling time 0.05 give
        /// time 0.75. With speed change on, speed holds until the positioning time itself. The off
        /// case reads the deceleration time with .Value, so it must not be null then.
        /// </summary>
        public PointM CreateConstantPoint(decimal settlingTime)
        {
            if (this.FeedDistanceData.PositioningTime == null)
            {
                return new PointM();
            }
            else
            {
                if(this.FeedDistanceData.SpeedChange == CheckState.Off)
                {
                    return new PointM(this.FeedDistanceData.PositioningTime.Value - this.DecelerationData.DecelerationTime.Value - settlingTime, this.CreateFeedRate());
                }
                else
                {
                    return new PointM(this.FeedDistanceData.PositioningTime.Value, this.CreateFeedRate());
                }
                
            }
        }

        /// <summary>
        /// Speed reaches zero one settling time before the positioning time ends: 1.0 and 0.05 give
        /// (0.95, 0).
        /// </summary>
        public PointM CreateDecelerationPoint(decimal settlingTime)
        {
            if (this.DecelerationData.DecelerationTime == null || this.FeedDistanceData.PositioningTime == null)
            {
                return new PointM();
            }
            else
            {
                return new PointM(this.FeedDistanceData.PositioningTime.Value - settlingTime, decimal.Zero);
            }
        }

        /// <summary>
        /// With speed change off the line ends at rest at its operation time; with it on, the
        /// signed feed rate still holds there.
        /// </summary>
        public PointM CreateDwellPoint()
        {
            if(this.FeedDistanceData.SpeedChange == CheckState.Off)
            {
                return new PointM(this.CreateOperationTime(), decimal.Zero);
            }
            else
            {
                return new PointM(this.CreateOperationTime(), this.CreateFeedRate());
            }
        }

        /// <summary>
        /// Gives the line's total duration: positioning time plus dwell time with speed change off
        /// (1.0 + 0.3 = 1.3), positioning time alone with it on, and dwell time alone when no
        /// positioning time is set, which then must not be null.
        /// </summary>
        public decimal CreateOperationTime()
        {
            if(this.FeedDistanceData.PositioningTime != null)
            {
                if(this.FeedDistanceData.SpeedChange == CheckState.Off)
                {
                    return this.FeedDistanceData.PositioningTime.Value + this.DecelerationData.DwellTime.Value;
                }

                return this.FeedDistanceData.PositioningTime.Value;
            }

            return this.DecelerationData.DwellTime.Value;
        }

        private decimal CreateFeedRate()
        {
            // A null feed distance fails both comparisons and falls through to the negated branch.
            if (this.FeedDistanceData.FeedDistance == 0)
            {
                return decimal.Zero;
            }
            else
            {
                if (this.FeedDistanceData.FeedDistance > 0)
                {
                    return this.AccelerationData.FeedRate.Value;
                }
                else
                {
                    return -this.AccelerationData.FeedRate.Value;
                }
            }
        }
    }
}
