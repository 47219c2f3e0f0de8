/*
 * Holds an allowable upper and lower temperature as integers in one immutable serializable value.
 */
namespace ModelService.Component.MModel
{
    using System.Runtime.Serialization;

    /// <summary>
    /// 許容温度のデータ構造
    /// </summary>
    [DataContract( Namespace = "" )]
    public class Temperature
    {
        /// <param name="upperValue">許容上限温度</param>
        /// <param name="lowerValue">許容下限温度</param>
        public Temperature( int upperValue, int lowerValue )
        {
            // The constructor takes the upper limit first, and it does not check that the upper
            // limit is at least the lower one.
            UpperValue = upperValue;
            LowerValue = lowerValue;
        }

        /// <summary>
        /// 上限温度
        /// </summary>
        [DataMember( Order = 1 )]
        public int UpperValue { get; private set; }

        /// <summary>
        /// 下限温度
        /// </summary>
        [DataMember( Order = 2 )]
        public int LowerValue { get; private set; }
    }
}
