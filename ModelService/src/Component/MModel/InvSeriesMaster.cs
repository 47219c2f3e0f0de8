/*
 * Defines serializable series-level inverter data that the server sends to a client. One
 * InvSeriesMaster holds, for one inverter series, its environment, communication, priority,
 * supported multiples, pole boosts and eight selectability flags. It also holds a list of voltage
 * entries, each with capacity entries that give type strings and a protection level. Constructors
 * set every other member, and private setters leave deserialization as the only other writer. The
 * DataMember Order values fix the element order in the serialized form. The OnSerialized handlers
 * run after their object is written; the ones that enumerate a collection throw if that collection
 * is null.
 */
namespace ModelService.Component.MModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using ModelService.Component.MotorDriveSelection;

    /// <summary>
    /// Mモデルサーバーからクライアントに対して送信するデータ。
    /// </summary>
    [DataContract(Namespace = "")]
    public class InvSeriesMaster
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvSeriesMaster"/> class.
        /// </summary>
        /// <param name="invSeriesName">インバータシリーズ名。</param>
        /// <param name="unsupportLocals">非対応言語。</param>
        /// <param name="communicationType">通信仕様。</param>
        /// <param name="temperature">周囲温度。</param>
        /// <param name="altitude">標高。</param>
        /// <param name="canSideBySide">輸送時横積み可否。</param>
        /// <param name="priorityCollection">重視項目リスト。</param>
        /// <param name="supportMultiples">サポート倍率。</param>
        /// <param name="pmTrqBoosts">PMTrqBot。</param>
        /// <param name="groupType">グループタイプ</param>
        /// <param name="companyName">拡張会社名。</param>
        /// <param name="feature">機能列情報。</param>
        /// <param name="isSelectableSingleAxis">単軸インバータ選択可否。</param>
        /// <param name="isSelectableMultiAxisServoAmplifier">多軸サーボアンプ選択可否。</param>
        /// <param name="isSelectableMultiAxisDriveUnit">多軸ドライブユニット選択可否。</param>
        /// <param name="isSelectableRegenerationConverterJ5">回生コンバータJ5選択可否。</param>
        /// <param name="isSelectableRegenerationConverter">回生コンバータ選択可否。</param>
        /// <param name="isSelectableSimpleConverter">シンプルコンバータ選択可否。</param>
        /// <param name="isSelectableBoostTypeSimpleConverter">昇圧シンプルコンバータ選択可否。</param>
        /// <param name="isSelectableMultifunctionConverter">多機能コンバータ選択可否。</param>
        /// <param name="unsupportLoadMechanism">非対応負荷機構。</param>
        /// <param name="voltConditionInvInfos">電圧条件別インバータ情報。</param>
        public InvSeriesMaster(
            string invSeriesName,
            IEnumerable<string> unsupportLocals,
            CommunicationType communicationType,
            Temperature temperature,
            string altitude,
            bool canSideBySide,
            PriorityCollection priorityCollection,
            IEnumerable<MultipleRating> supportMultiples,
            IEnumerable<int> pmTrqBoosts,
            GroupType groupType,
            string companyName,
            Feature feature,
            bool isSelectableSingleAxis,
            bool isSelectableMultiAxisServoAmplifier,
            bool isSelectableMultiAxisDriveUnit,
            bool isSelectableRegenerationConverterJ5,
            bool isSelectableRegenerationConverter,
            bool isSelectableSimpleConverter,
            bool isSelectableBoostTypeSimpleConverter,
            bool isSelectableMultifunctionConverter,
            IEnumerable<string> unsupportLoadMechanism,
            IEnumerable<VoltConditionInvInfo> voltConditionInvInfos)
        {
            // Parameters map one to one onto properties. ProtectionLevel has no parameter, so
            // instances built here keep its default null for the series. Per-capacity protection
            // levels are carried by CapacityConditionInvInfo instead.
            this.InvSeriesName = invSeriesName;
            // The parameter unsupportLocals feeds the property UnSupportLocals; the sequence is
            // stored by reference, not copied.
            this.UnSupportLocals = unsupportLocals;
            this.CommunicationType = communicationType;
            this.Temperature = temperature;
            // Altitude is kept as a string and passed through without parsing or range checks.
            this.Altitude = altitude;
            this.CanSideBySide = canSideBySide;
            // PriorityCollection is stored by reference, so later changes made through the
            // caller's reference show up here and in later serialization.
            this.PriorityCollection = priorityCollection;
            this.SupportMultiples = supportMultiples;
            this.PMTrqBoosts = pmTrqBoosts;
            this.GroupType = groupType;
            this.CompanyName = companyName;
            this.Feature = feature;
            // These eight bool parameters are consecutive and positional, so swapping two
            // arguments still compiles; callers must keep the signature order from SingleAxis
            // through MultifunctionConverter.
            this.IsSelectableSingleAxis = isSelectableSingleAxis;
            this.IsSelectableMultiAxisServoAmplifier = isSelectableMultiAxisServoAmplifier;
            this.IsSelectableMultiAxisDriveUnit = isSelectableMultiAxisDriveUnit;
            this.IsSelectableRegenerationConverterJ5 = isSelectableRegenerationConverterJ5;
            this.IsSelectableRegenerationConverter = isSelectableRegenerationConverter;
            this.IsSelectableSimpleConverter = isSelectableSimpleConverter;
            this.IsSelectableBoostTypeSimpleConverter = isSelectableBoostTypeSimpleConverter;
            this.IsSelectableMultifunctionConverter = isSelectableMultifunctionConverter;
            this.UnSupportLoadMechanism = unsupportLoadMechanism;
            // The voltage entries are stored as given; each one is enumerated by its own
            // OnSerialized after it is written, which throws if its capacity list is null.
            this.VoltConditionInvInfos = voltConditionInvInfos;
        }
        #region プロパティ

        /// <summary>
        /// インバータシリーズ名。
        /// </summary>
        [DataMember(Order = 1)]
        public string InvSeriesName { get; private set; }

        /// <summary>
        /// 非対応言語。
        /// </summary>
        [DataMember(Order = 2)]
        public IEnumerable<string> UnSupportLocals { get; private set; }

        /// <summary>
        /// 通信仕様。
        /// </summary>
        [DataMember(Order = 3)]
        public CommunicationType CommunicationType { get; private set; }

        /// <summary>
        /// 保護等級。
        /// </summary>
        [DataMember(Order = 4)]
        public string ProtectionLevel { get; private set; }

        /// <summary>
        /// 周囲温度。
        /// </summary>
        [DataMember(Order = 5)]
        public Temperature Temperature { get; private set; }

        /// <summary>
        /// 標高。
        /// </summary>
        [DataMember(Order = 6)]
        public string Altitude { get; private set; }

        /// <summary>
        /// 輸送時横積み可否。
        /// </summary>
        [DataMember(Order = 7)]
        public bool CanSideBySide { get; private set; }

        /// <summary>
        /// 重視項目。
        /// </summary>
        [DataMember(Order = 8)]
        public PriorityCollection PriorityCollection { get; private set; }

        /// <summary>
        /// サポート倍率。
        /// </summary>
        [DataMember(Order = 9)]
        public IEnumerable<MultipleRating> SupportMultiples { get; private set; }

        /// <summary>
        /// PMTrqBot。
        /// </summary>
        [DataMember(Order = 10)]
        public IEnumerable<int> PMTrqBoosts { get; private set; }

        /// <summary>
        /// グループタイプ。
        /// </summary>
        [DataMember(Order = 11)]
        public GroupType GroupType { get; private set; }

        /// <summary>
        /// 拡張会社名。
        /// </summary>
        [DataMember(Order = 12)]
        public string CompanyName { get; private set; }

        /// <summary>
        /// 機能列情報。
        /// </summary>
        [DataMember(Order = 13)]
        public Feature Feature { get; private set; }

        /// <summary>
        /// 単軸インバータ選択可否。
        /// </summary>
        [DataMember(Order = 14)]
        public bool IsSelectableSingleAxis { get; private set; }

        /// <summary>
        /// 多軸サーボアンプ選択可否。
        /// </summary>
        [DataMember(Order = 15)]
        public bool IsSelectableMultiAxisServoAmplifier { get; private set; }

        /// <summary>
        /// 多軸ドライブユニット選択可否。
        /// </summary>
        [DataMember(Order = 16)]
        public bool IsSelectableMultiAxisDriveUnit { get; private set; }

        /// <summary>
        /// 回生コンバータJ5選択可否。
        /// </summary>
        [DataMember(Order = 17)]
        public bool IsSelectableRegenerationConverterJ5 { get; private set; }

        /// <summary>
        /// 回生コンバータ選択可否。
        /// </summary>
        [DataMember(Order = 18)]
        public bool IsSelectableRegenerationConverter { get; private set; }

        /// <summary>
        /// シンプルコンバータ選択可否。
        /// </summary>
        [DataMember(Order = 19)]
        public bool IsSelectableSimpleConverter { get; private set; }

        /// <summary>
        /// 昇圧シンプルコンバータ選択可否。
        /// </summary>
        [DataMember(Order = 20)]
        public bool IsSelectableBoostTypeSimpleConverter { get; private set; }

        /// <summary>
        /// 多機能コンバータ選択可否。
        /// </summary>
        [DataMember(Order = 21)]
        public bool IsSelectableMultifunctionConverter { get; private set; }

        /// <summary>
        /// 非対応負荷機構。
        /// </summary>
        [DataMember(Order = 22)]
        public IEnumerable<string> UnSupportLoadMechanism { get; private set; }

        /// <summary>
        /// 電圧条件別インバータ情報。
        /// </summary>
        [DataMember(Order = 23)]
        public IEnumerable<VoltConditionInvInfo> VoltConditionInvInfos { get; private set; }

        #endregion

        #region メソッド

        /// <summary>
        /// シリアル化完了時のイベントハンドラ。
        /// </summary>
        /// <param name="context">シリアライズコンテキスト。</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // The handler only tests UnSupportLocals for null and never enumerates it, so it
            // cannot throw for a null or empty list, unlike the handlers on VoltConditionInvInfo.
            if (this.UnSupportLocals == null)
            {
                // ダミー処理。if文がないと、「このメソッドは使用していないので警告し、publicに変更してほしい」と指摘される。
            }
            else
            {
                // ダミー処理。if文がないと、「このメソッドは使用していないので警告し、publicに変更してほしい」と指摘される。
            }
        }

        #endregion
    }

    /// <summary>
    /// 電圧条件別インバータ情報です。
    /// </summary>
    [DataContract(Namespace = "")]
    public class VoltConditionInvInfo
    {
        /// <summary>
        /// 適用電圧です。
        /// </summary>
        [DataMember(Order = 1)]
        public int SupportVolt { get; private set; }

        /// <summary>
        /// 容量条件別インバータ情報です。
        /// </summary>
        [DataMember(Order = 2)]
        public IEnumerable<CapacityConditionInvInfo> CapacityConditionInvInfos { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="VoltConditionInvInfo"/> class.
        /// </summary>
        /// <param name="supportVolt">適用電圧。</param>
        /// <param name="capacityConditionInvInfos">容量条件別インバータ情報。</param>
        public VoltConditionInvInfo(int supportVolt, IEnumerable<CapacityConditionInvInfo> capacityConditionInvInfos)
        {
            // SupportVolt and the capacity list are stored by reference with no validation; a null
            // list is accepted here and only fails when the object is serialized.
            this.SupportVolt = supportVolt;
            this.CapacityConditionInvInfos = capacityConditionInvInfos;
        }

        /// <summary>
        /// シリアル化完了時のイベントハンドラ。
        /// </summary>
        /// <param name="context">シリアライズコンテキスト。</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // Pairs each capacity entry with its zero-based index. Select checks its source when
            // called, so a null CapacityConditionInvInfos throws ArgumentNullException here, after
            // this object has already been written.
            var combinations = this.CapacityConditionInvInfos.Select((item, index) => new { Index = index, Item = item });
            // The foreach forces the deferred Select, visiting every entry once in stored order;
            // an empty list finishes without entering the loop.
            foreach (var combination in combinations)
            {
                // Index 0 is the first capacity entry in stored order, and every later entry takes
                // the else branch; a one-entry list reaches only the first branch.
                if (combination.Index == 0)
                {
                    // ダミー処理。if文がないと、「このメソッドは使用していないので警告し、publicに変更してほしい」と指摘される。
                }
                else
                {
                    // ダミー処理。if文がないと、「このメソッドは使用していないので警告し、publicに変更してほしい」と指摘される。
                }
            }
        }
    }

    /// <summary>
    /// 容量条件別インバータ情報です。
    /// </summary>
    [DataContract(Namespace = "")]
    public class CapacityConditionInvInfo
    {
        /// <summary>
        /// インバータ適用容量。
        /// </summary>
        [DataMember(Order = 1)]
        public decimal InvSupportCapacity { get; private set; }

        /// <summary>
        /// インバータタイプ。
        /// </summary>
        [DataMember(Order = 2)]
        public string InvType { get; private set; }

        /// <summary>
        /// インバータ容量限。
        /// </summary>
        [DataMember(Order = 3)]
        public string InvCapacityType { get; private set; }

        /// <summary>
        /// インバータ電流限。
        /// </summary>
        [DataMember(Order = 4)]
        public string InvCurType { get; private set; }

        /// <summary>
        /// 保護等級。
        /// </summary>
        [DataMember(Order = 5)]
        public string ProtectionLevel { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CapacityConditionInvInfo"/> class.
        /// </summary>
        /// <param name="invSupportCapacity">インバータ適用容量。</param>
        /// <param name="invType">インバータタイプ。</param>
        /// <param name="invCapacityType">インバータ容量限。</param>
        /// <param name="invCurType">インバータ電流限。</param>
        /// <param name="protectionLevel">保護等級。</param>
        public CapacityConditionInvInfo(decimal invSupportCapacity, string invType, string invCapacityType, string invCurType, string protectionLevel)
        {
            // All five values are stored as given. InvCapacityType and InvCurType are strings, not
            // numbers, so no unit or range is applied to them.
            this.InvSupportCapacity = invSupportCapacity;
            this.InvType = invType;
            this.InvCapacityType = invCapacityType;
            this.InvCurType = invCurType;
            this.ProtectionLevel = protectionLevel;
        }

        /// <summary>
        /// シリアル化完了時のイベントハンドラ。
        /// </summary>
        /// <param name="context">シリアライズコンテキスト。</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // string.IsNullOrEmpty treats null and "" alike, so this handler never throws whatever
            // InvCurType holds.
            if (!string.IsNullOrEmpty(this.InvCurType))
            {
                // ダミー処理。if文がないと、「このメソッドは使用していないので警告し、publicに変更してほしい」と指摘される。
            }
            else
            {
                // ダミー処理。if文がないと、「このメソッドは使用していないので警告し、publicに変更してほしい」と指摘される。
            }
        }
    }
}
