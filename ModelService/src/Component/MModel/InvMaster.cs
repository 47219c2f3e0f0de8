namespace ModelService.Component.MModel
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Mモデルのインバータマスター情報。
    /// </summary>
    [DataContract(Namespace = "")]
    public class InvMasterInfo : IEnumerable<InvMaster>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvMasterInfo"/> class.
        /// </summary>
        /// <param name="invMasters">インバータマスター情報一覧。</param>
        public InvMasterInfo(IEnumerable<InvMaster> invMasters)
        {
            // The sequence is kept only in a private property, and callers reach it only through
            // enumeration and the lookup below. A null argument is accepted here but makes
            // GetEnumerator and the lookup throw later.
            this.InvMasters = invMasters;
        }

        #region プロパティ

        /// <summary>
        /// インバータマスター情報。
        /// </summary>
        [DataMember]
        private IEnumerable<InvMaster> InvMasters { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// 列挙を反復処理するメソッド
        /// </summary>
        /// <returns>
        /// あるコレクションを反復処理するために使用できる列挙子
        /// </returns>
        public IEnumerator<InvMaster> GetEnumerator()
        {
            // The enumerator comes straight from the stored sequence. After deserialization that
            // is the collection the serializer built, and in code it is whatever was passed to the
            // constructor, so a lazy query re-runs on every foreach.
            return this.InvMasters.GetEnumerator();
        }

        /// <summary>
        /// 列挙を反復処理するメソッド
        /// </summary>
        /// <returns>
        /// あるコレクションを反復処理するために使用できる列挙子
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic interface forwards to the generic enumerator so both forms walk the
            // same sequence.
            return this.GetEnumerator();
        }

        /// <summary>
        /// シリーズ名と倍率に応じた、トランジスタ保護用サーマルを取得します。
        /// </summary>
        /// <returns>トランジスタ保護用サーマル</returns>
        /// <param name="seriesName">シリーズ名。</param>
        /// <param name="multipleRating">倍率。</param>
        public int GetTransistorProtectionThermal(string seriesName, MultipleRating multipleRating)
        {
            // Series names are matched with ordinal, case-sensitive string equality. Details from
            // every InvMaster with that name are pooled before Single, so exactly one rating match
            // must exist across all of them. No match throws, and so does a rating repeated in two
            // entries with the same name, even when their thermal values are equal.
            return this.InvMasters.Where(x => x.InvSeriesName == seriesName)
                                  .SelectMany(x => x.MultipleConditionInvDetails)
                                  .Single(x => x.MultipleRated == multipleRating)
                                  .TransistorProtectionThermal;
        }

        #endregion
    }

    /// <summary>
    /// Mモデル用のインバータマスター情報。
    /// </summary>
    [DataContract(Namespace = "")]
    public class InvMaster
    {
        #region プロパティ

        /// <summary>
        /// インバータシリーズ名。
        /// </summary>
        [DataMember(Order = 1)]
        public string InvSeriesName { get; private set; }

        /// <summary>
        /// 倍率別インバータ情報
        /// </summary>
        [DataMember(Order = 2)]
        public IEnumerable<MultipleConditionInvDetail> MultipleConditionInvDetails { get; private set; }

        /// <summary>
        /// コンストラクター。
        /// </summary>
        /// <param name="invSeriesName">インバータシリーズ名。</param>
        /// <param name="multipleConditionInvDetails">倍率別インバータ情報。</param>
        public InvMaster(string invSeriesName, IEnumerable<MultipleConditionInvDetail> multipleConditionInvDetails)
        {
            // The serializer fills InvSeriesName before MultipleConditionInvDetails because of
            // their Order values. Renumbering either breaks clients that still use the old layout.
            this.InvSeriesName = invSeriesName;
            this.MultipleConditionInvDetails = multipleConditionInvDetails;
        }

        /// <summary>
        /// シリアル化完了時のイベントハンドラ。
        /// </summary>
        /// <param name="context">シリアライズコンテキスト。</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }
        #endregion
    }

    /// <summary>
    /// 倍率別インバータ情報
    /// </summary>
    [DataContract(Namespace = "")]
    public class MultipleConditionInvDetail
    {
        #region プロパティ

        /// <summary>
        /// 倍率。
        /// </summary>
        [DataMember(Order = 1)]
        public MultipleRating MultipleRated { get; private set; }

        /// <summary>
        /// 周囲温度。
        /// </summary>
        [DataMember(Order = 2)]
        public Temperature Temperature { get; private set; }

        /// <summary>
        /// トランジスタ保護用サーマル。
        /// </summary>
        [DataMember(Order = 3)]
        public int TransistorProtectionThermal { get; private set; }

        /// <summary>
        /// 電圧条件別インバータ情報。
        /// </summary>
        [DataMember(Order = 4)]
        public IEnumerable<VoltConditionInvDetail> VoltConditionInvDetails { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleConditionInvDetail"/> class.
        /// </summary>
        /// <param name="multipleRated">倍率。</param>
        /// <param name="temperature">周囲温度。</param>
        /// <param name="transistorProtectionThermal">トランジスタ保護用サーマル。</param>
        /// <param name="voltConditionInvDetails">電圧条件別インバータ情報。</param>
        public MultipleConditionInvDetail(MultipleRating multipleRated, Temperature temperature, int transistorProtectionThermal, IEnumerable<VoltConditionInvDetail> voltConditionInvDetails)
        {
            // TransistorProtectionThermal is the value GetTransistorProtectionThermal returns once
            // the series and MultipleRated match. Temperature is carried along but plays no part
            // in that lookup.
            this.MultipleRated = multipleRated;
            this.Temperature = temperature;
            this.TransistorProtectionThermal = transistorProtectionThermal;
            this.VoltConditionInvDetails = voltConditionInvDetails;
        }

        /// <summary>
        /// シリアル化完了時のイベントハンドラ。
        /// </summary>
        /// <param name="context">シリアライズコンテキスト。</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }

        #endregion
    }

    /// <summary>
    /// 電圧条件別インバータ情報。
    /// </summary>
    [DataContract(Namespace = "")]
    public class VoltConditionInvDetail
    {
        #region プロパティ

        /// <summary>
        /// 適用電圧。
        /// </summary>
        [DataMember(Order = 1)]
        public int Volt { get; private set; }

        /// <summary>
        /// 容量条件別インバータ情報。
        /// </summary>
        [DataMember(Order = 2)]
        public IEnumerable<CapacityConditionInvDetail> CapacityConditionInvDetails { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="VoltConditionInvDetail"/> class.
        /// </summary>
        /// <param name="volt">適用電圧。</param>
        /// <param name="capacityConditionInvDetails">容量条件別インバータ情報。</param>
        public VoltConditionInvDetail(int volt, IEnumerable<CapacityConditionInvDetail> capacityConditionInvDetails)
        {
            // Volt is an int, so voltage conditions match exactly. A value stored as 200 never
            // matches a request for 220.
            this.Volt = volt;
            this.CapacityConditionInvDetails = capacityConditionInvDetails;
        }

        /// <summary>
        /// シリアル化完了時のイベントハンドラ。
        /// </summary>
        /// <param name="context">シリアライズコンテキスト。</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // This walk reads only the index and has no effect. It still forces the sequence, so a
            // null CapacityConditionInvDetails throws after serialization.
            var combinations = this.CapacityConditionInvDetails.Select((item, index) => new { Index = index, Item = item });
            foreach (var combination in combinations)
            {
                // Only the first capacity entry has index 0. Both branches are empty, so order
                // among entries is not relied on here.
                if (combination.Index == 0)
                {
                    // 処理なし
                }
                else
                {
                    // 処理なし
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 容量条件別インバータ情報
    /// </summary>
    [DataContract(Namespace = "")]
    public class CapacityConditionInvDetail
    {
        #region プロパティ

        /// <summary>
        /// インバータ定格容量。
        /// </summary>
        [DataMember(Order = 1)]
        public decimal Capacity { get; private set; }

        /// <summary>
        /// 定格電流。
        /// </summary>
        [DataMember(Order = 2)]
        public decimal Current { get; private set; }

        /// <summary>
        /// インバータ損失。
        /// </summary>
        [DataMember(Order = 3)]
        public decimal Loss { get; private set; }

        /// <summary>
        /// コンデンサ分充電量。
        /// </summary>
        [DataMember(Order = 4)]
        public decimal CapacitorCharging { get; private set; }

        /// <summary>
        /// 静電容量。
        /// </summary>
        [DataMember(Order = 5)]
        public decimal Capacitance { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CapacityConditionInvDetail"/> class.
        /// </summary>
        /// <param name="capacity">インバータ定格容量。</param>
        /// <param name="current">定格電流。</param>
        /// <param name="loss">インバータ損失。</param>
        /// <param name="capacitorCharging">コンデンサ分充電量。</param>
        /// <param name="capacitance">静電容量。</param>
        public CapacityConditionInvDetail(decimal capacity, decimal current, decimal loss, decimal capacitorCharging, decimal capacitance)
        {
            // All five values are decimals kept exactly as given. Nothing relates Capacity to
            // Current or Loss, so the class checks no consistency between them.
            this.Capacity = capacity;
            this.Current = current;
            this.Loss = loss;
            this.CapacitorCharging = capacitorCharging;
            this.Capacitance = capacitance;
        }

        /// <summary>
        /// シリアル化完了時のイベントハンドラ。
        /// </summary>
        /// <param name="context">シリアライズコンテキスト。</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }
        #endregion
    }
}
