/*
 * Pairs the speed point record of one speed line with the option record that follows it.
 */
namespace Views.Project.Converter.Sw2SelSsv
{
    using SyneRia.Extensions;
    using SyneRia.Parser;
    using Sprache;

    public class SpeedSettingPerLine
    {
        public SpeedSettingPerLine(SpeedPoint speedPoint, OperationOption operationOption)
        {
            this.SpeedOperationPointData = speedPoint;
            this.OperationOptionData = operationOption;
        }

        /// <summary>
        /// The pair is read in this order, speed point then options, so swapping the clauses would
        /// misread each line.
        /// </summary>
        public static Parser<SpeedSettingPerLine> SpeedSettingPerLineParser
        {
            get
            {
                return from sp in SpeedPoint.SpeedMotionPointParser
                       from op in OperationOption.OperationOptionParser
                       select new SpeedSettingPerLine(sp, op);
            }
        }

        public SpeedPoint SpeedOperationPointData { get; }

        public OperationOption OperationOptionData { get; }
    }
}
