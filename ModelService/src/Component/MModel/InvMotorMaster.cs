/*
 * Holds an inverter–motor master table and looks up a drive efficiency from it. InvMotorMasterInfo
 * wraps a sequence of InvMotorMaster entries. Each entry is keyed by one inverter series name and
 * a set of motor series names, and nests rows by rating multiple, then voltage, then motor
 * capacity. The capacity rows carry the drive capacities and efficiencies. GetDriveEfficiency
 * walks that nesting with the fields of a MotorizeKeyInverter until exactly one capacity row is
 * left, then chooses the standard or one-rank-up efficiency by comparing drive capacities. Every
 * type here is a DataContract with private setters, so only constructors and deserialization set
 * values.
 */
namespace ModelService.Component.MModel
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Mモデルのインバータモーターマスター情報。
    /// </summary>
    [DataContract(Namespace = "")]
    public class InvMotorMasterInfo : IEnumerable<InvMotorMaster>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvMotorMasterInfo"/> class.
        /// </summary>
        /// <param name="invMotorMasters">インバータモーターマスター情報一覧。</param>
        public InvMotorMasterInfo(IEnumerable<InvMotorMaster> invMotorMasters)
        {
            // The sequence is kept by reference and enumerated on every lookup, so a deferred LINQ
            // query passed in is re-evaluated each time it is read.
            this.InvMotorMasters = invMotorMasters;
        }

        #region プロパティ

        /// <summary>
        /// インバータモーターマスター情報。
        /// </summary>
        [DataMember]
        private IEnumerable<InvMotorMaster> InvMotorMasters { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// 列挙を反復処理するメソッド
        /// </summary>
        /// <returns>あるコレクションを反復処理するために使用できる列挙子</returns>
        public IEnumerator<InvMotorMaster> GetEnumerator()
        {
            // Iterating this object yields the stored InvMotorMaster entries in their stored
            // order; if the stored sequence is null, this throws NullReferenceException.
            return this.InvMotorMasters.GetEnumerator();
        }

        /// <summary>
        /// 列挙を反復処理するメソッド
        /// </summary>
        /// <returns>あるコレクションを反復処理するために使用できる列挙子</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic path reuses the generic enumerator, so both kinds of iteration see
            // the same entries.
            return this.GetEnumerator();
        }

        /// <summary>
        /// シリーズ名と倍率に応じた、ドライブ効率(%)を取得します。
        /// </summary>
        /// <param name="motorizekey">算定キー情報。</param>
        /// <returns>ドライブ効率(%)。</returns>
        public decimal GetDriveEfficiency(MotorizeKeyInverter motorizekey)
        {
            // Narrows in a fixed order (series pair, rating multiple, voltage, capacity row)
            // across every matching master. Single throws InvalidOperationException when zero rows
            // or more than one row survive. A row with no poles matches any pole. For example,
            // rows for capacity 3.7 with poles {} and with poles {4} both match pole 4, which
            // makes Single throw. Pole 6 matches only the first row.
            var driveEfficiency = this.InvMotorMasters.Where(x => x.InvSeriesName == motorizekey.DriveSeriesName && x.MotorSeriesNames.Contains(motorizekey.MotorSeriesName))
                                                      .SelectMany(x => x.MultipleConditionInvMotorDetails)
                                                      .Where(x => x.MultipleRated == motorizekey.MultipleRating)
                                                      .SelectMany(x => x.VoltConditionInvMotorDetails)
                                                      .Where(x => x.Volt == motorizekey.Volt)
                                                      .SelectMany(x => x.CapacityConditionInvMotorDetails)
                                                      .Single(x => x.MotorCapacity == motorizekey.MotorCapacity && (x.MotorPoles.Count() == 0 || x.MotorPoles.Contains(motorizekey.Pole)));

            // The key's drive capacity chooses the efficiency. With DrvCapacity 3.7 and
            // DrvCapacity1Rankup 5.5, a key of 3.7 returns DrvEfficiency and a key of 5.5 returns
            // DrvEfficiency1Rankup. If both capacities are equal, the standard one wins because it
            // is checked first.
            if (driveEfficiency.DrvCapacity == motorizekey.DrvCapacity)
            {
                return driveEfficiency.DrvEfficiency;
            }
            else if (driveEfficiency.DrvCapacity1Rankup == motorizekey.DrvCapacity)
            {
                return driveEfficiency.DrvEfficiency1Rankup;
            }
            else
            {
                // A capacity matching neither rank returns 0 instead of throwing, so callers see
                // the same value as a stored efficiency of 0.
                return default(decimal);
            }
        }

        #endregion
    }

    /// <summary>
    /// インバータモーターマスター。
    /// </summary>
    [DataContract(Namespace = "")]
    public class InvMotorMaster
    {
        #region プロパティ

        /// <summary>
        /// インバータシリーズ名。
        /// </summary>
        [DataMember(Order = 1)]
        public string InvSeriesName { get; private set; }

        /// <summary>
        /// モーターシリーズ名。
        /// </summary>
        [DataMember(Order = 2)]
        public IEnumerable<string> MotorSeriesNames { get; private set; }

        /// <summary>
        /// 倍率別インバータモーター情報。
        /// </summary>
        [DataMember(Order = 3)]
        public IEnumerable<MultipleConditionInvMotorDetail> MultipleConditionInvMotorDetails { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvMotorMaster"/> class.
        /// </summary>
        /// <param name="invSeriesName">インバータシリーズ名。</param>
        /// <param name="motorSeriesNames">モーターシリーズ名。</param>
        /// <param name="multipleConditionInvMotorDetails">倍率別インバータモーター情報。</param>
        public InvMotorMaster(string invSeriesName, IEnumerable<string> motorSeriesNames, IEnumerable<MultipleConditionInvMotorDetail> multipleConditionInvMotorDetails)
        {
            // All three values are stored as given, with no null check; GetDriveEfficiency later
            // reads MotorSeriesNames and MultipleConditionInvMotorDetails of every entry it scans.
            this.InvSeriesName = invSeriesName;
            this.MotorSeriesNames = motorSeriesNames;
            this.MultipleConditionInvMotorDetails = multipleConditionInvMotorDetails;
        }

        /// <summary>
        /// シリアル化完了時のイベントハンドラ。
        /// </summary>
        /// <param name="context">シリアライズコンテキスト。</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // Runs after the DataContractSerializer has written this object. The query is the
            // cross product of motor series names with every multiple, voltage and capacity row
            // below this entry. For example, 2 motor series names and 3 capacity rows in total
            // give 6 items. SelectMany checks its source when called, so a null MotorSeriesNames
            // throws ArgumentNullException here.
            var stringList_投入機別ドライブ効率検索_v1 = from a in MotorSeriesNames
                                                         from b in MultipleConditionInvMotorDetails
                                                         from c in b.VoltConditionInvMotorDetails
                                                         from d in c.CapacityConditionInvMotorDetails
                                                         select new
                                                         {
                                                             // The range variable is renamed to MotorSeriesName;
                                                             // the other members keep the names of the properties
                                                             // they are read from.
                                                             MotorSeriesName = a,
                                                             InvSeriesName,
                                                             b.MultipleRated,
                                                             c.Volt,
                                                             d.MotorCapacity,
                                                             d.DrvCapacity,
                                                             d.DrvCapacity1Rankup,
                                                         };
            // Enumerating forces the deferred query to run, so a null nested collection (volt or
            // capacity rows) makes serialization end in an exception at this point.
            foreach (var output in stringList_投入機別ドライブ効率検索_v1)
            {
            }
        }
        #endregion
    }

    /// <summary>
    /// 倍率別インバータモーター情報。
    /// </summary>
    [DataContract(Namespace = "")]
    public class MultipleConditionInvMotorDetail
    {
        #region プロパティ

        /// <summary>
        /// 倍率。
        /// </summary>
        [DataMember(Order = 1)]
        public MultipleRating MultipleRated { get; private set; }

        /// <summary>
        /// 電圧条件別インバータモーター情報。
        /// </summary>
        [DataMember(Order = 2)]
        public IEnumerable<VoltConditionInvMotorDetail> VoltConditionInvMotorDetails { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleConditionInvMotorDetail"/> class.
        /// </summary>
        /// <param name="multipleRated">倍率。</param>
        /// <param name="voltConditionInvMotorDetails">電圧条件別インバータモーター情報。</param>
        public MultipleConditionInvMotorDetail(MultipleRating multipleRated, IEnumerable<VoltConditionInvMotorDetail> voltConditionInvMotorDetails)
        {
            // Both values are stored by reference; GetDriveEfficiency filters on MultipleRated and
            // then flattens VoltConditionInvMotorDetails.
            this.MultipleRated = multipleRated;
            this.VoltConditionInvMotorDetails = voltConditionInvMotorDetails;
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
    /// 電圧条件別インバータモーター情報。
    /// </summary>
    [DataContract(Namespace = "")]
    public class VoltConditionInvMotorDetail
    {
        #region プロパティ

        /// <summary>
        /// 適用電圧。
        /// </summary>
        [DataMember(Order = 1)]
        public int Volt { get; private set; }

        /// <summary>
        /// 容量条件別インバータモーター情報。
        /// </summary>
        [DataMember(Order = 2)]
        public IEnumerable<CapacityConditionInvMotorDetail> CapacityConditionInvMotorDetails { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="VoltConditionInvMotorDetail"/> class.
        /// </summary>
        /// <param name="volt">適用電圧。</param>
        /// <param name="capacityConditionInvMotorDetails">容量条件別インバータモーター情報。</param>
        public VoltConditionInvMotorDetail(int volt, IEnumerable<CapacityConditionInvMotorDetail> capacityConditionInvMotorDetails)
        {
            // Volt is compared with MotorizeKeyInverter.Volt by exact integer equality in
            // GetDriveEfficiency.
            this.Volt = volt;
            this.CapacityConditionInvMotorDetails = capacityConditionInvMotorDetails;
        }

        /// <summary>
        /// シリアル化完了時のイベントハンドラ。
        /// </summary>
        /// <param name="context">シリアライズコンテキスト。</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // Pairs each capacity row with its zero-based position. Select checks its source when
            // called, so a null CapacityConditionInvMotorDetails throws ArgumentNullException
            // here, after the object has been written.
            var combinations = this.CapacityConditionInvMotorDetails.Select((item, index) => new { Index = index, Item = item });
            // Enumeration runs the deferred Select, so every row of a non-null collection is
            // visited once in stored order.
            foreach (var combination in combinations)
            {
                // Index 0 is the first row in stored order; each later row takes the other branch.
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
    /// 容量条件別インバータモーター情報。
    /// </summary>
    [DataContract(Namespace = "")]
    public class CapacityConditionInvMotorDetail
    {
        #region プロパティ

        /// <summary>
        /// モーター対応極数。
        /// </summary>
        [DataMember(Order = 1)]
        public IEnumerable<int> MotorPoles { get; private set; }

        /// <summary>
        /// モーター適用容量。
        /// </summary>
        [DataMember(Order = 2)]
        public decimal MotorCapacity { get; private set; }

        /// <summary>
        /// ドライブ定格容量。
        /// </summary>
        [DataMember(Order = 3)]
        public decimal DrvCapacity { get; private set; }

        /// <summary>
        /// ドライブ効率。
        /// </summary>
        [DataMember(Order = 4)]
        public decimal DrvEfficiency { get; private set; }

        /// <summary>
        /// ドライブ定格容量(1ランクアップ仕様)。
        /// </summary>
        [DataMember(Order = 5)]
        public decimal DrvCapacity1Rankup { get; private set; }

        /// <summary>
        /// ドライブ効率(1ランクアップ仕様)。
        /// </summary>
        [DataMember(Order = 6)]
        public decimal DrvEfficiency1Rankup { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CapacityConditionInvMotorDetail"/> class.
        /// </summary>
        /// <param name="poles">対応極数。</param>
        /// <param name="motorCapacity">モーター適用容量。</param>
        /// <param name="drvCapacity">ドライブ定格容量。</param>
        /// <param name="drvCapacity1Rankup">ドライブ定格容量(1ランクアップ仕様)。</param>
        /// <param name="drvEfficiency">ドライブ効率。</param>
        /// <param name="drvEfficiency1Rankup">ドライブ効率(1ランクアップ仕様)。</param>
        public CapacityConditionInvMotorDetail(IEnumerable<int> poles, decimal motorCapacity, decimal drvCapacity, decimal drvCapacity1Rankup, decimal drvEfficiency, decimal drvEfficiency1Rankup)
        {
            // The parameter order (poles, motorCapacity, drvCapacity, drvCapacity1Rankup,
            // drvEfficiency, drvEfficiency1Rankup) differs from the serialized member order, which
            // places DrvEfficiency before DrvCapacity1Rankup. Positional callers must follow the
            // signature. An empty poles sequence makes the row apply to any pole in
            // GetDriveEfficiency.
            this.MotorPoles = poles;
            this.MotorCapacity = motorCapacity;
            this.DrvCapacity = drvCapacity;
            // The assignments follow property names, not parameter positions, so drvEfficiency
            // lands in DrvEfficiency even though it is the fifth argument.
            this.DrvEfficiency = drvEfficiency;
            this.DrvCapacity1Rankup = drvCapacity1Rankup;
            this.DrvEfficiency1Rankup = drvEfficiency1Rankup;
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
