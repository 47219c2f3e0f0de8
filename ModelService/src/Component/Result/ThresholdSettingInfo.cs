/*
 * Serializable set of four integer defaults for the threshold settings screen, attached to a
 * ResultColumnInfo whose column appears there.
 */
using System.Diagnostics.CodeAnalysis;

namespace ModelService.Component.Result
{
    /// <summary>
    /// 閾値のデフォルト値を設定する画面の設定を表すクラス。
    /// </summary>
#pragma warning disable 1573, 1591
    [System.Runtime.Serialization.DataContract(Namespace = "")]
    public class ThresholdSettingInfo
    {
        /// <summary>
        /// The four values are stored as given; no ordering among them is enforced here.
        /// </summary>
        public ThresholdSettingInfo(int okLimit, int okThreshold, int ngThreshold, int ngLimit)
        {
            OkLimit = okLimit;
            OkThreshold = okThreshold;
            NgThreshold = ngThreshold;
            NgLimit = ngLimit;
        }

        /// <summary>
        /// Orders 1 to 4 fix the element order in serialized data, matching the constructor's
        /// parameter order.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 1)]
        public int OkLimit { get; private set; }

        [System.Runtime.Serialization.DataMember(Order = 2)]
        public int OkThreshold { get; private set; }

        [System.Runtime.Serialization.DataMember(Order = 3)]
        public int NgThreshold { get; private set; }

        [System.Runtime.Serialization.DataMember(Order = 4)]
        public int NgLimit { get; private set; }

        /// <summary>
        /// シリアライズ完了後に自動的に呼ばれるメソッド。
        /// </summary>
        [System.Runtime.Serialization.OnSerialized]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "context")]
        private void OnSerialized(System.Runtime.Serialization.StreamingContext context)
        {
        }
#pragma warning restore 1573, 1591
    }
}
