/*
 * Serializable pass/fail filter with one flag each for Ok, Warning and Ng, the second
 * FilterValueAbs type next to NumericRangeFilterValue.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.Result
{
    /// <summary>
    /// 各集計条件の絞込みの値を表すクラス。
    /// </summary>
    [DataContract(Namespace = "")]
    public class ResultFilterValue : FilterValueAbs
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public ResultFilterValue(bool ok, bool warning, bool ng)
        {
            // The three flags are independent, so any combination, including all false, can be
            // stored.
            Ok = ok;
            Warning = warning;
            Ng = ng;
        }

        /// <summary>
        /// 良の値を表すプロパティ。
        /// </summary>
        [DataMember(Order = 0)]
        public bool Ok { get; private set; }

        /// <summary>
        /// 予備の値を表すプロパティ。
        /// </summary>
        [DataMember(Order = 1)]
        public bool Warning { get; private set; }

        /// <summary>
        /// 不（可）の値を表すプロパティ。
        /// </summary>
        [DataMember(Order = 2)]
        public bool Ng { get; private set; }
    }
}
