/*
 * Holds a reducer selection: its type, the display ratio, the ratio used to fetch models and, for
 * partner gearboxes, the catalog gear data with vendor, series and gear names. Only type, display
 * ratio and the gearbox naming fields are serialized. After loading, the partner gear data is
 * found again by vendor, gear name and ratio, while Ratio stays unset until an owner builds a new
 * key. Serialized-data equality compares type and ratio, plus the naming fields for partner
 * gearboxes.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia;

namespace ModelService.Component {
    [DataContract(Namespace = "")]
    public class ReducerKey : ISerializeDataEquatable {
        // モデルの取得のために使う減速比
        public string Ratio { get; private set; }
        // コンストラクタ
        public ReducerKey(string displayRatio, ReducerType reducertype = ReducerType.None, string ratio = null, MModel.PartnerGearBox partnerGear = null) {
            // When gear data is given, vendor, series name and gear name come from the one catalog
            // series whose reducers contain it; Single throws if none or several contain it.
            ReducerType = reducertype;
            DisplayRatio = displayRatio;
            Ratio = ratio;
            PartnerGearBoxData = partnerGear;

            if (PartnerGearBoxData != null) {
                var series = ApplicationInfo.PartnerGearBoxSeries.Values.Single(s => s.Reducers.Contains(PartnerGearBoxData));
                Vendor = series.PartnerProductInfo.Vendor;
                GearBoxSeriesName = series.PartnerProductInfo.SeriesName;
                GearBoxName = PartnerGearBoxData.Name;
            }
        }
        /// <summary>
        /// Takes every field as given and does no catalog lookup.
        /// </summary>
        public ReducerKey(string displayRatio, ReducerType reducertype, string ratio, MModel.PartnerGearBox partnerGear, MModel.VendorInfo vendor, string seriesName, string name)
        {
            DisplayRatio = displayRatio;
            ReducerType = reducertype;
            Ratio = ratio;
            PartnerGearBoxData = partnerGear;
            Vendor = vendor;
            GearBoxSeriesName = seriesName;
            GearBoxName = name;
        }
    
        [DataMember(Order = 1)]
        public ReducerType ReducerType { get; private set; }
        // 表示用の減速比
        [DataMember(Order = 2)]
        public string DisplayRatio { get; private set; }
        // 協力先減速機用のデータ
        public MModel.PartnerGearBox PartnerGearBoxData { get; private set; }
        public bool HasPartnerGearBoxData { get => PartnerGearBoxData != null; }
        public bool IsSelectedPartnerGearBox { get => (ReducerType == ReducerType.PartnerGearBox); }
    
    
        // 協力先減速機用の情報フィールド
        [DataMember(Order = 3)]
        public string GearBoxSeriesName { get; private set; }
        [DataMember(Order = 4)]
        public string GearBoxName { get; private set; }
        /// <summary>
        /// Private yet serialized, so the vendor survives loading for OnDeserialized and
        /// EqualSerializeData.
        /// </summary>
        [DataMember(Order = 5)]
        MModel.VendorInfo Vendor { get; set; }

        #region ISerializeDataEquatable メンバー

        /// <summary>
        /// Standard reducers compare only type and display ratio; a partner key compared with a
        /// standard key still fails on the type check.
        /// </summary>
        public bool EqualSerializeData(object value) {
            if (!IsSelectedPartnerGearBox) {
                var other = value as ReducerKey;
                return (other != null && this.ReducerType == other.ReducerType && DisplayRatio == other.DisplayRatio);
            }
        
            var reducerKey = value as ReducerKey;
            return (reducerKey != null
                    && this.ReducerType == reducerKey.ReducerType
                    && this.DisplayRatio == reducerKey.DisplayRatio   // 減速機の名前と減速比を指定したらあとは一意
                    && this.GearBoxSeriesName == reducerKey.GearBoxSeriesName
                    && this.GearBoxName == reducerKey.GearBoxName
                    && this.Vendor == reducerKey.Vendor);
        }

        #endregion

        #region serialization時用メソッド

        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            // Searches the saved vendor's series for a gear with the saved name whose nominal
            // ratio equals the display ratio; when none matches, the gear data stays null and
            // HasPartnerGearBoxData is false.
            if (IsSelectedPartnerGearBox) {
                var partnerGearBox = ApplicationInfo.PartnerGearBoxSeries.Values
                    .Where(series => series.PartnerProductInfo.Vendor == Vendor)
                    .SelectMany(series => series.Reducers)
                    .Cast<MModel.PartnerGearBox>()
                    .SingleOrDefault(gear => gear.Name == GearBoxName && gear.NominalGearRatio == DisplayRatio);
                if (partnerGearBox != null) {
                    PartnerGearBoxData = partnerGearBox;
                }
            }
        }
        #endregion
    }
}
