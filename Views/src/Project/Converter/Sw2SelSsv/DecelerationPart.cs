/*
 * Holds the deceleration section of one positioning line: a nullable deceleration time with its
 * int back color, then a nullable dwell time.
 */
using SyneRia.Extensions;
using SyneRia.Parser;
using Sprache;

namespace Views.Project.Converter.Sw2SelSsv
{
    /// <summary>
    /// 減速部分を表します
    /// </summary>
    public class DecelerationPart
    {
        public static Parser<DecelerationPart> DecelerationPartParser { get { return CsvParser.RecordParser<DecelerationPart>(); } }

        [ParseTarget]
        public DecelerationPart(decimal? decelerationTime, int decelerationBackColor, decimal? dwellTime)
        {
            this.DecelerationTime = decelerationTime;
            this.DecelerationBackColor = decelerationBackColor;
            this.DwellTime = dwellTime;
        }

        /// <summary>
        /// A null here gives CreateDecelerationPoint a parameterless PointM, while
        /// CreateConstantPoint reads it with .Value when speed change is off.
        /// </summary>
        public decimal? DecelerationTime { get; }

        /// <summary>
        /// 背景色を取得もしくは設定します
        /// </summary>
        public int DecelerationBackColor { get; }

        /// <summary>
        /// CreateOperationTime reads this with .Value except when a positioning time is set with
        /// speed change on.
        /// </summary>
        public decimal? DwellTime { get; }
    }
}
