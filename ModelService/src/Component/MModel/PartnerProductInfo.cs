/*
 * Identifies a partner gearbox product by vendor, series name and data version, all fixed after
 * construction or deserialization. IsSameProduct compares the first two only.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// 他社製品（ギヤボックス）の製品情報
    /// </summary>
    [DataContract(Namespace = "")]
    public class PartnerProductInfo
    {
        public PartnerProductInfo(VendorInfo vendor, string seriesName, string dataVersion)
        {
            Vendor = vendor;
            SeriesName = seriesName;
            DataVersion = dataVersion;
        }

        [DataMember(Order = 1)]
        public VendorInfo Vendor { get; private set; }

        [DataMember(Order = 2)]
        public string SeriesName { get; private set; }

        /// <summary>
        /// データのバージョン
        /// </summary>
        [DataMember(Order = 3)]
        public string DataVersion { get; private set; }

        /// <summary>
        /// Same vendor and series, whatever the data version.
        /// </summary>
        public bool IsSameProduct(PartnerProductInfo other)
        {
            // Vendor must be non-null on this instance, or the call throws. Vendor equality rests
            // on VendorInfo.Equals, while the series names use ordinal string equality.
            return other != null && Vendor.Equals(other.Vendor) && SeriesName == other.SeriesName;
        }
    }
}
