/*
 * Print settings kept as user settings: the report kinds to print plus destination and sender
 * address blocks. Both the constructor and the OnDeserialized hook guarantee that all three
 * sub-objects are non-null. This matters because DataContractSerializer does not run constructors,
 * so data lacking a member would otherwise leave that property null.
 */
using System.Runtime.Serialization;
using BrareTraService.MMvvmLight;

namespace ModelService.Component.Print
{
    /// <summary>
    /// 印刷設定（ユーザー設定として保存）
    /// </summary>
    [DataContract(Namespace = "")]
    public class PrintSetting : SerializableObservableObject
    {
        public PrintSetting()
        {
            SelectReportType = new SelectReportType();
            DestinationInfo = new PrintAddressInfo();
            SenderInfo = new PrintAddressInfo();
        }

        /// <summary>
        /// 印刷する報告書の種類
        /// </summary>
        [DataMember(Order = 1)]
        public SelectReportType SelectReportType { get; private set; }

        /// <summary>
        /// 宛先
        /// </summary>
        [DataMember(Order = 2)]
        public PrintAddressInfo DestinationInfo { get; private set; }

        /// <summary>
        /// 差出人
        /// </summary>
        [DataMember(Order = 3)]
        public PrintAddressInfo SenderInfo { get; private set; }

        /// <summary>
        /// Runs after deserialization and replaces any member missing from the saved data with a
        /// fresh default. Callers can then use the properties without null checks.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            SelectReportType = SelectReportType ?? new SelectReportType();
            DestinationInfo = DestinationInfo ?? new PrintAddressInfo();
            SenderInfo = SenderInfo ?? new PrintAddressInfo();
        }
    }

    /// <summary>
    /// 印刷する報告書の種類の選択
    /// </summary>
    [DataContract(Namespace = "")]
    public class SelectReportType : SerializableObservableObject
    {
        /// <summary>
        /// The backing fields are serialized under the public property names. The setters go
        /// through the base class's Set.
        /// </summary>
        [DataMember(Order = 1, Name = "IsSelectResultDetail")]
        private bool _isSelectResultDetail;

        [DataMember(Order = 2, Name = "IsSelectMotionPattern")]
        private bool _isSelectMotionPattern;

        public bool IsSelectResultDetail
        {
            get { return _isSelectResultDetail; }
            set { Set(ref _isSelectResultDetail, value); }
        }

        public bool IsSelectMotionPattern
        {
            get { return _isSelectMotionPattern; }
            set { Set(ref _isSelectMotionPattern, value); }
        }
    }

    /// <summary>
    /// 宛先・差出人の情報
    /// </summary>
    [DataContract(Namespace = "")]
    public class PrintAddressInfo : SerializableObservableObject
    {
    }
}
