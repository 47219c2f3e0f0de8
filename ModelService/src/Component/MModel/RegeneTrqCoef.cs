/*
 * Holds a data-contract tree that maps an inverter series and motor series, through voltage,
 * rating-multiple and pole conditions and then an exact drive/motor capacity pair, to the
 * regenerative options allowed for that pairing. RegeneTrqCoefInfo walks this tree with chained
 * LINQ filters, and InvDriveInfo's constructor calls it through the global
 * ApplicationInfo.RegeneTrqCoefInfo, so that table must be loaded before any drive info is built.
 * RegenerativeOption reads its permissible-power entry from ApplicationInfo.PermPowerMasterInfo
 * lazily, on first use. InvDriveSeriesCollection answers "does any series/drive satisfy X"
 * questions across its nested InvDriveSeries and InvDriveInfo lists. InvSeriesInfo does a similar
 * nested lookup to find one capacity entry by series, voltage and output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia;
using SyneRia.Extensions;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// 回生ﾄﾙｸﾓｰﾄﾞ　情報クラス
    /// </summary>
    [DataContract(Namespace = "")]
    public class RegeneTrqCoefInfo : IEnumerable<RegeneTrqCoef>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="regeneTrqCoefs">回生ﾄﾙｸｺｰﾄﾞ情報</param>
        public RegeneTrqCoefInfo(IEnumerable<RegeneTrqCoef> regeneTrqCoefs)
        {
            // The sequence is kept as given, with no ToArray, so if the caller passes a lazy query
            // it is re-run every time one of the query methods below enumerates it.
            this.RegeneTrqCoefs  = regeneTrqCoefs;
        }

        /// <summary>
        /// 回生トルク情報
        /// </summary>
        [DataMember]
        private IEnumerable<RegeneTrqCoef> RegeneTrqCoefs  { get; set; }
        /// <summary>
        /// 反復処理を行う列挙子を返します。
        /// </summary>
        /// <returns>
        /// IEnumerator{T} オブジェクト。
        /// </returns>
        public IEnumerator<RegeneTrqCoef>  GetEnumerator()
        {
            // Enumerating this object is the same as enumerating the stored sequence, which lets
            // callers run LINQ directly over the info object.
            return RegeneTrqCoefs.GetEnumerator();
        }
        /// <summary>
        /// 反復処理を行う列挙子を返します。
        /// </summary>
        /// <returns>
        /// System.Collections.IEnumerator オブジェクト。
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator forwards to the generic one so that both interfaces yield
            // the same items.
            return this.GetEnumerator();
        }
        /// <summary>
        /// パラメータで指定されたシリーズ名とモータシリーズ名で、絞り込んだ回生ﾄﾙｸﾓｰﾄﾞ情報に基づき、
        /// 指定されたパラメータの出力容量、ﾓｰﾀの出力容量条件の指定された回生ﾄﾙｸﾓｰﾄﾞ　オプション名リストを返す
        /// </summary>
        /// <param name="seriesName">シリーズ名</param>
        /// <param name="motorSeriesName">モータシリーズ名</param>
        /// <param name="multipleRating">定格倍数指定</param>
        /// <param name="voltage">電源電圧</param>
        /// <param name="pole">ﾓｰﾀの極</param>
        /// <param name="capacity">ドライブの出力容量</param>
        /// <param name="motorCapacity">モータの出力容量</param>
        /// <returns><参照 refid="ModelService.Component.MModel.RegenerativeOption"/>一覧</returns>
        public IEnumerable<RegenerativeOption> GetSupportRegenerativeOptions(string seriesName, string motorSeriesName, MultipleRating multipleRating, int voltage, int pole, decimal capacity, decimal motorCapacity)
        {
            // Filters in three levels: series name and motor-series membership, then voltage
            // (which must appear in Volts), rating multiple and pole, then an exact drive and
            // motor capacity pair. An empty MultipleRateds or Poles list means "no restriction",
            // but an empty Volts list never matches. For example, a condition with Volts {200,
            // 400}, MultipleRateds {} and Poles {4} matches voltage 200 with pole 4 but not with
            // pole 6. Decimal equality ignores trailing zeros, so 0.75 and 0.750 count as the same
            // capacity. The result is deferred, is not de-duplicated and may list the same option
            // more than once.
            return RegeneTrqCoefs.Where(x => x.InvSeriesName == seriesName && x.MotorSeriesNames.Contains(motorSeriesName))
                                 .SelectMany(x => x.InvMotorConditionRegenerativeOptions)
                                 .Where(x => x.Volts.Contains(voltage) && (!x.MultipleRateds.Any() || x.MultipleRateds.Contains(multipleRating)) && (!x.Poles.Any() || x.Poles.Contains(pole)))
                                 .SelectMany(x => x.CapacityConditionRegenerativeOptions)
                                 .Where(x => x.DrvCapacity == capacity && x.MotorCapacity == motorCapacity)
                                 .SelectMany(x => x.RegenerativeOptions);
        }


        /// <summary>
        /// パラメータで指定されたシリーズ名とモータシリーズ名で、絞り込んだ回生ﾄﾙｸﾓｰﾄﾞ情報に基づき、
        /// 指定されたパラメータの出力容量、ﾓｰﾀの出力容量条件の、回生ﾄﾙｸﾓｰﾄﾞ　オプション名リストを返す
        /// 
        /// このメソッドでは、どの回生ﾄﾙｸﾓｰﾄﾞと紐づいているかは関係なく利用可能な回生ﾄﾙｸﾓｰﾄﾞ　オプションの名称一覧を返却する
        /// </summary>
        /// <param name="seriesName">シリーズ名</param>
        /// <param name="motorName">モータシリーズ名</param>
        /// <param name="multipleRating">定格倍数指定</param>
        /// <param name="voltage">電源電圧</param>
        /// <param name="capacity">出力容量</param>
        /// <param name="motorCapacity">モータ容量</param>
        /// <returns>回生ﾄﾙｸﾓｰﾄﾞ　オプション　名称一覧、</returns>
        public IEnumerable<string> GetSupportRegenerativeOptionNames(string seriesName, string motorName, MultipleRating multipleRating, int voltage, decimal capacity, decimal motorCapacity)
        {
            // Uses the same series, voltage, rating-multiple and capacity filters as
            // GetSupportRegenerativeOptions but never checks poles, so a condition that only
            // allows other poles still contributes its names. The options are reduced to their
            // names, and Distinct removes repeats that come from different conditions. OrderBy
            // then sorts them with the default string comparer. The query is deferred;
            // InvDriveInfo takes a snapshot of it with ToArray.
            return RegeneTrqCoefs.Where(rt => rt.InvSeriesName == seriesName && rt.MotorSeriesNames.Contains(motorName))
                                 .SelectMany(tc => tc.InvMotorConditionRegenerativeOptions)
                                 .Where(im => im.Volts.Contains(voltage) && (im.MultipleRateds.Contains(multipleRating) || !im.MultipleRateds.Any()))
                                 .SelectMany(im => im.CapacityConditionRegenerativeOptions)
                                 .Where(cc => cc.MotorCapacity == motorCapacity && cc.DrvCapacity == capacity)
                                 .SelectMany(cc => cc.RegenerativeOptions)
                                 .Select(ro => ro.RegenerativeOptionName)
                                 .Distinct()
                                 .OrderBy(s => s);
        }
    }

    /// <summary>
    /// 回生トルクコード情報
    /// </summary>
    [DataContract(Namespace = "")]
    public class RegeneTrqCoef
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="invSeriesName">シリーズ名</param>
        /// <param name="motorSeriesNames">モータシリーズ名</param>
        /// <param name="invMotorConditionRegenerativeOptions">インバータとモータ条件による回生ﾄﾙｸﾓｰﾄﾞ　情報</param>
        public RegeneTrqCoef(string invSeriesName, IEnumerable<string> motorSeriesNames, IEnumerable<InvMotorConditionRegenerativeOption> invMotorConditionRegenerativeOptions)
        {
            // One entry can cover several motor series. The query methods test this list with
            // Contains, so a motor series name must match exactly.
            this.InvSeriesName = invSeriesName;
            // The membership test in the query methods uses exact string equality, so casing and
            // spacing matter.
            this.MotorSeriesNames = motorSeriesNames;
            // Each element holds one voltage, rating and pole condition together with its own
            // capacity list, and all elements are searched in turn.
            this.InvMotorConditionRegenerativeOptions = invMotorConditionRegenerativeOptions;
        }
        /// <summary>
        /// 使用可能シリーズ
        /// </summary>
        [DataMember(Order = 1)]
        public string InvSeriesName { get; private set; }
        /// <summary>
        /// 使用可能モーターシリーズ
        /// </summary>
        [DataMember(Order = 2)]
        public IEnumerable<string> MotorSeriesNames { get; private set; }
        /// <summary>
        /// インバータとモータ条件による回生ﾄﾙｸﾓｰﾄﾞ　情報一覧
        /// </summary>
        [DataMember(Order = 3)]
        public IEnumerable<InvMotorConditionRegenerativeOption> InvMotorConditionRegenerativeOptions { get; private set; }

        /// <summary>
        /// 直列化後に呼ばれるメソッド
        /// </summary>
        /// <param name="context">StreamingContextクラス</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }
    }

    /// <summary>
    /// インバータとモータ条件による回生ﾄﾙｸﾓｰﾄﾞオプション情報
    /// </summary>
    [DataContract(Namespace = "")]
    public class InvMotorConditionRegenerativeOption
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="volts">使用可能電圧</param>
        /// <param name="multipleRateds">使用定格倍数</param>
        /// <param name="poles">使用可能モータ極数</param>
        /// <param name="capacityConditionRegenerativeOptions">容量条件による回生ﾄﾙｸﾓｰﾄﾞオプション情報一覧</param>
        public InvMotorConditionRegenerativeOption(IEnumerable<int> volts, IEnumerable<MultipleRating> multipleRateds, IEnumerable<int> poles, IEnumerable<CapacityConditionRegenerativeOption> capacityConditionRegenerativeOptions)
        {
            // The query methods match the requested voltage by exact membership, so an empty list
            // here rules this condition out for every voltage.
            this.Volts = volts;
            // In the query methods an empty list here means the condition applies to every rating
            // multiple.
            this.MultipleRateds = multipleRateds;
            // Only GetSupportRegenerativeOptions reads this list. There, an empty list means the
            // condition applies to every pole.
            this.Poles = poles;
            // These are reached only after the voltage, rating and pole filters above have passed.
            this.CapacityConditionRegenerativeOptions = capacityConditionRegenerativeOptions;
        }
        /// <summary>
        /// 使用可能電圧
        /// </summary>
        [DataMember(Order = 1)]
        public IEnumerable<int> Volts { get; private set; }
        /// <summary>
        /// 使用定格倍数
        /// </summary>
        [DataMember(Order = 2)]
        public IEnumerable<MultipleRating> MultipleRateds { get; private set; }
        /// <summary>
        /// 使用可能モータ極数
        /// </summary>
        [DataMember(Order = 3)]
        public IEnumerable<int> Poles { get; private set; }
        /// <summary>
        /// 容量条件による回生ﾄﾙｸﾓｰﾄﾞオプション情報一覧
        /// </summary>
        [DataMember(Order = 4)]
        public IEnumerable<CapacityConditionRegenerativeOption> CapacityConditionRegenerativeOptions { get; private set; }

        /// <summary>
        /// 直列化後に呼ばれるメソッド
        /// </summary>
        /// <param name="context">StreamingContextクラス</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }
    }

    /// <summary>
    /// 容量条件による回生ﾄﾙｸﾓｰﾄﾞオプション情報
    /// </summary>
    [DataContract(Namespace = "")]
    public class CapacityConditionRegenerativeOption
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="motorCapacity">モータ容量</param>
        /// <param name="drvCapacity">ドライブ容量</param>
        /// <param name="regenerativeOptions">回生ﾄﾙｸﾓｰﾄﾞオプション一覧</param>
        public CapacityConditionRegenerativeOption(decimal motorCapacity, decimal drvCapacity, IEnumerable<RegenerativeOption> regenerativeOptions)
        {
            // The queries compare this and DrvCapacity with exact decimal equality, so a capacity
            // must appear exactly as listed in the data.
            this.MotorCapacity = motorCapacity;
            this.DrvCapacity = drvCapacity;
            // These are the leaves the queries return, either as objects or, after Distinct, as
            // names.
            this.RegenerativeOptions = regenerativeOptions;
        }
        /// <summary>
        /// モータ出力容量
        /// </summary>
        [DataMember(Order = 1)]
        public decimal MotorCapacity { get; private set; }
        /// <summary>
        /// ドライブ出力容量
        /// </summary>
        [DataMember(Order = 2)]
        public decimal DrvCapacity { get; private set; }
        /// <summary>
        /// 回生トルクオプション一覧
        /// </summary>
        [DataMember(Order = 3)]
        public IEnumerable<RegenerativeOption> RegenerativeOptions { get; private set; }

        /// <summary>
        /// 直列化後に呼ばれるメソッド
        /// </summary>
        /// <param name="context">StreamingContextクラス</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }
    }
    /// <summary>
    /// 回生ﾄﾙｸﾓｰﾄﾞオプション情報クラス
    /// </summary>
    [DataContract(Namespace = "")]
    public class RegenerativeOption
    {
        /// <summary>
        /// インスタンスフィールド。許容電力を取得するプロパティから生成する。
        /// </summary>
        private PermPowerMaster _permissiblePower;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="regenerativeOptionSeries">回生ﾄﾙｸﾓｰﾄﾞオプションシリーズ</param>
        /// <param name="regenerativeOptionName">回生ﾄﾙｸﾓｰﾄﾞオプション名</param>
        /// <param name="regeneTrqCoef">回生ﾄﾙｸｺｰﾄﾞ</param>
        public RegenerativeOption(string regenerativeOptionSeries, string regenerativeOptionName, string regeneTrqCoef = null)
        {
            // The series together with the name form this option's identity in Equals.
            this.RegenerativeOptionSeries = regenerativeOptionSeries;
            this.RegenerativeOptionName = regenerativeOptionName;
            // This raw code is stored unparsed; DecelCoef turns it into a decimal each time it is
            // read. When it is null, DecelCoef returns 0.
            this.RegeneTrqCoef = regeneTrqCoef;
        }

        /// <summary>
        /// 回生トルクオプション用のシリーズ
        /// </summary>
        [DataMember(Order = 1)]
        public string RegenerativeOptionSeries { get; private set; }

        /// <summary>
        /// 回生トルクオプションの名称
        /// </summary>
        [DataMember(Order = 2)]
        public string RegenerativeOptionName { get; private set; }

        /// <summary>
        /// 表示用　回生ﾄﾙｸﾓｰﾄﾞ　オプション名 (選定仕様書などに記載されているオプション名に変換する)
        /// </summary>
        public string DisplayRegenerativeOptiopnName
        {
            // The value is computed on every read and is not a DataMember, so it is never
            // serialized.
            get
            {
                // Both conditions must hold: the series must equal "InternalBrake" exactly, and
                // the name must contain "Type" as a case-sensitive substring. A null name throws
                // here only when the series check passes.
                if (this.RegenerativeOptionSeries == "InternalBrake" && this.RegenerativeOptionName.Contains("Type"))
                {
                    // Prepends a constant template string to the raw name. The placeholders inside
                    // that prefix are left in place for the caller to fill.
                    return "{0}({1})`@InternalBrakeResistor`" + RegenerativeOptionName;
                }
                else
                {
                    // Every other option is shown with its raw name unchanged.
                    return RegenerativeOptionName;
                }
            }
        }
        /// <summary>
        /// 回生ﾄﾙｸｺｰﾄﾞ
        /// </summary>
        [DataMember(Order = 3)]
        private string RegeneTrqCoef { get; set; }

        /// <summary>
        /// 減速ﾄﾙｸ係数
        /// </summary>
        public decimal DecelCoef
        {
            // The code is stored without a decimal point, and this getter adds the point after the
            // first character before parsing.
            get
            {
                // A missing code yields 0 rather than an exception.
                if (RegeneTrqCoef == null)
                {
                    return 0;
                }
                // Starts at 0 so that the out parameter always has a defined value before the
                // parse call.
                decimal value = 0;
                // String.Insert returns a new string and leaves the stored code unchanged. For
                // example, "15" becomes "1.5", which parses to 1.5m under the invariant culture.
                // NumberStyles.Number allows signs, thousands separators and a decimal point.
                RegeneTrqCoef.Insert(1, ".").TryParseToInvariantDecimal(out value, NumberStyles.Number);
                // The result is whatever the parse call wrote into value.
                return value;
            }
        }

        /// <summary>
        /// Reads the continuous permissible power from the cached master entry, so the first call
        /// triggers the lookup in PermissiblePower.
        /// </summary>
        public decimal ContinuousPower
        {
            // Each read goes through PermissiblePower, which looks the entry up only on the first
            // read.
            get
            {
                // Fails in the same way PermissiblePower does when no single master entry matches
                // this option's name.
                return PermissiblePower.ContPermPower;
            }
        }

        /// <summary>
        /// 連続許容電力のデータをインスタンスフィールドに保持する
        /// </summary>
        private PermPowerMaster PermissiblePower
        {
            // The cache field carries no DataMember, so after a data-contract round trip it starts
            // as null again and the lookup runs again on first use.
            get
            {
                // Looks the entry up only once per instance. Later calls reuse the stored master
                // entry.
                if (_permissiblePower == null)
                {
                    // The match is by option name only; the series is ignored. Single throws
                    // InvalidOperationException unless exactly one master entry has this name.
                    _permissiblePower = ApplicationInfo.PermPowerMasterInfo.Single(x => x.RegenerativeOptionName == this.RegenerativeOptionName);
                }
                // Returns the cached entry, which GetShortTimePower also uses.
                return _permissiblePower;
            }
        }

        /// <summary>
        /// 等価性を比較
        /// </summary>
        /// <param name="obj">判定する回生ﾄﾙｸﾓｰﾄﾞ　オプション</param>
        /// <returns>等価性判定結果</returns>
        public override bool Equals(object obj)
        {
            // The "as" cast gives null for a different type or a null argument, and both then
            // compare as not equal.
            var other = obj as RegenerativeOption;
            // Two options are equal only when both series and name match using ordinal string
            // equality. This is what lets Distinct or Contains over RegenerativeOption objects
            // merge duplicates from different conditions.
            return other != null && RegenerativeOptionSeries == other.RegenerativeOptionSeries && RegenerativeOptionName == other.RegenerativeOptionName;
        }

        /// <summary>
        /// ハッシュ値を返却する
        /// </summary>
        /// <returns>ハッシュ値</returns>
        public override int GetHashCode()
        {
            // The hash uses only the name. This stays consistent with Equals, because equal
            // options always share a name; options with the same name but a different series share
            // a hash yet compare unequal. A null name throws NullReferenceException here.
            return RegenerativeOptionName.GetHashCode();
        }

        /// <summary>
        /// 指定された時間に対応する短時間電力の値(kW)を取得する
        /// </summary>
        /// <param name="time">瞬停時間(ms)</param>
        /// <returns>短時間電力の値(kW)</returns>
        public decimal GetShortTimePower(decimal time)
        {
            // Forwards the time to the master entry's own lookup, which also triggers the lazy
            // load on the first call.
            return PermissiblePower.GetShortTimePower(time);
        }                                                        
        /// <summary>
        /// 直列化後に呼ばれるメソッド
        /// </summary>
        /// <param name="context">StreamingContextクラス</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }
    }
    /// <summary>
    /// 選定ドライブシリーズ情報
    /// </summary>
    [DataContract(Namespace = "")]
    public class InvDriveSeriesCollection: IDriveProductInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="series">シリーズ</param>
        /// <param name="comModelSymbol">通信タイプの記号</param>
        /// <param name="groupType">グループタイプ</param>
        /// <param name="companyName">社名</param>
        /// <param name="privateLocale">シリーズ読み込み先ロケール</param>
        /// <param name="feature">ドライブシリーズ特徴情報</param>
        /// <param name="isSelectableSingleAxis">単軸ｻｰﾎﾞｱﾝﾌﾟの選択可能フラグ</param>
        /// <param name="isSelectableMultiAxis">多軸ｻｰﾎﾞｱﾝﾌﾟの選択可能フラグ</param>
        /// <param name="isSelectableMultiAxisDriveUnit">多軸ﾄﾞﾗｲﾌﾞﾕﾆｯﾄ選択可能フラグ</param>
        /// <param name="isSelectableRegenerationConverterJ5">回生ｺﾝﾊﾞｰﾀJ5の選択可能フラグ</param>
        /// <param name="isSelectableCommonConverter">標準共通コンバータの選択可能フラグ</param>
        /// <param name="isSelectableSimpleConverter">回生コンバータの選択可能フラグ</param>
        /// <param name="isSelectableBoostTypeSimpleConverter">回生コンバータ（昇圧タイプ含む）の選択可能フラグ</param>
        /// <param name="isSelectableMultifunctionConverter">多機能コンバータの選択可能フラグ</param>
        /// <param name="unsupportedMech">非対応の負荷機構名称一覧</param>
        /// <param name="invDriveSeriesInfoList">ドライブシリーズ情報一覧</param>
        public InvDriveSeriesCollection(string name,
                                        string series,
                                        CommunicationType comModelSymbol,
                                        ModelService.Component.MotorDriveSelection.GroupType groupType,
                                        string companyName,
                                        IEnumerable<string> privateLocale,
                                        Feature feature,
                                        bool isSelectableSingleAxis,
                                        bool isSelectableMultiAxis,
                                        bool isSelectableMultiAxisDriveUnit,
                                        bool isSelectableRegenerationConverterJ5,
                                        bool isSelectableCommonConverter,
                                        bool isSelectableSimpleConverter,
                                        bool isSelectableBoostTypeSimpleConverter,
                                        bool isSelectableMultifunctionConverter,
                                        IEnumerable<string> unsupportedMech,
                                        IEnumerable<InvDriveSeries> invDriveSeriesInfoList,
                                        bool isCustomDataSheet = false)
        {
            // Fields are assigned one-to-one from the parameters, but two are renamed:
            // isSelectableMultiAxis goes to IsSelectableMultiAxisServoAmplifier, and
            // isSelectableCommonConverter goes to IsSelectableRegenerationConverter.
            this.Name = name;
            this.Series = series;
            this.CommunicationType = comModelSymbol;
            this.GroupType = groupType;
            this.CompanyName = companyName;
            this.PrivateLocale = privateLocale;

            // Feature is stored as given and has no effect on the Contains and CanAccept checks
            // below.
            this.Feature = feature;
            this.IsSelectableSingleAxis = isSelectableSingleAxis;
            // The multi-axis parameter is stored under the servo amplifier property name.
            this.IsSelectableMultiAxisServoAmplifier = isSelectableMultiAxis;
            this.IsSelectableMultiAxisDriveUnit = isSelectableMultiAxisDriveUnit;
            this.IsSelectableRegenerationConverterJ5 = isSelectableRegenerationConverterJ5;
            // The common-converter flag is stored under the regeneration converter property name.
            this.IsSelectableRegenerationConverter = isSelectableCommonConverter;
            this.IsSelectableSimpleConverter = isSelectableSimpleConverter;
            this.IsSelectableBoostTypeSimpleConverter = isSelectableBoostTypeSimpleConverter;
            this.IsSelectableMultifunctionConverter = isSelectableMultifunctionConverter;

            // Only the list is stored; no check in this class reads it.
            this.UnsupportedLoadMechanism = unsupportedMech;

            // Every Contains and CanAccept method below searches this list, so it must not be null
            // when those methods are called.
            this.InvDriveSeriesInfoList = invDriveSeriesInfoList;
            // This defaults to false when the optional argument is left out.
            this.IsCustomDataSheet = isCustomDataSheet;
        }

        /// <summary>
        /// 名称
        /// </summary>
        [DataMember(Order = 1)]
        public string Name { get; private set; }

        /// <summary>
        /// シリーズ
        /// </summary>
        [DataMember(Order = 2)]
        public string Series { get; private set; }

        /// <summary>
        /// 通信タイプの記号
        /// </summary>
        [DataMember(Order = 3)]
        public CommunicationType CommunicationType { get; private set; }

        /// <summary>
        /// 接続可能モータの台数
        /// </summary>
        public int ConnectableMotorCount => 1;

        /// <summary>
        /// グループタイプ
        /// </summary>
        [DataMember(Order = 4)]
        public ModelService.Component.MotorDriveSelection.GroupType GroupType { get; private set; }

        /// <summary>
        /// 社名
        /// </summary>
        [DataMember(Order = 5)]
        public string CompanyName { get; private set; }

        /// <summary>
        /// シリーズ読み込み先ロケール
        /// </summary>
        [DataMember(Order = 6)]
        public IEnumerable<string> PrivateLocale { get; private set; }

        /// <summary>
        /// ドライブシリーズ特徴情報
        /// </summary>
        [DataMember(Order = 7)]
        public Feature Feature { get; private set; }

        /// <summary>
        /// 単軸ｻｰﾎﾞｱﾝﾌﾟの選択可能フラグ
        /// </summary>
        [DataMember(Order = 8)]
        public bool IsSelectableSingleAxis { get; private set; }

        /// <summary>
        /// 多軸ｻｰﾎﾞｱﾝﾌﾟの選択可能フラグ
        /// </summary>
        [DataMember(Order = 9)]
        public bool IsSelectableMultiAxisServoAmplifier { get; private set; }

        /// <summary>
        /// 多軸ﾄﾞﾗｲﾌﾞﾕﾆｯﾄ選択可能フラグ
        /// </summary>
        [DataMember(Order = 10)]
        public bool IsSelectableMultiAxisDriveUnit { get; private set; }

        /// <summary>
        /// 回生ｺﾝﾊﾞｰﾀの選択可能フラグ
        /// </summary>
        [DataMember(Order = 11)]
        public bool IsSelectableRegenerationConverterJ5 { get; private set; }

        /// <summary>
        ///  標準共通コンバータの選択可能フラグ
        /// </summary>
        [DataMember(Order = 12)]
        public bool IsSelectableRegenerationConverter { get; private set; }

        /// <summary>
        /// 回生コンバータの選択可能フラグ
        /// </summary>
        [DataMember(Order = 13)]
        public bool IsSelectableSimpleConverter { get; private set; }

        /// <summary>
        /// 回生コンバータ（昇圧タイプ含む）の選択可能フラグ
        /// </summary>
        [DataMember(Order = 14)]
        public bool IsSelectableBoostTypeSimpleConverter { get; private set; }

        /// <summary>
        /// 多機能コンバータの選択可能フラグ
        /// </summary>
        [DataMember(Order = 15)]
        public bool IsSelectableMultifunctionConverter { get; private set; }

        /// <summary>
        /// 非対応の負荷機構一覧
        /// </summary>
        [DataMember(Order = 16)]
        public IEnumerable<string> UnsupportedLoadMechanism { get; private set; }

        /// <summary>
        /// ドライブシリーズ情報一覧
        /// </summary>
        [DataMember(Order = 17)]
        public IEnumerable<InvDriveSeries> InvDriveSeriesInfoList { get; private set; }

        /// <summary>
        /// ドライブシリーズ情報一覧
        /// </summary>
        public IEnumerable<IDriveSeriesInfo> SeriesList => InvDriveSeriesInfoList;

        /// <summary>
        /// カスタムデータシートかどうか
        /// </summary>
        [DataMember(Order = 18)]
        public bool IsCustomDataSheet { get; private set; }

        /// <summary>
        /// インバータドライブシリーズで指定して電圧を含んでいるかどうかを判定する
        /// </summary>
        /// <param name="voltage">電圧</param>
        /// <returns>判定結果</returns>
        public bool ContainsPowerSupplyVoltage(int voltage)
        {
            // Returns true as soon as one series has exactly this supply voltage. An empty series
            // list gives false.
            return InvDriveSeriesInfoList.Any(ds => ds.PowerSupplyVoltage == voltage);
        }

        /// <summary>
        /// インバータドライブシリーズで指定して容量（ｋｗ）を含んでいるかどうかを判定する
        /// </summary>
        /// <param name="capacity">容量（ｋｗ）</param>
        /// <returns>判定結果</returns>
        public bool ContainsCpacitykW(decimal capacity)
        {
            // Compares with each drive's Output, which InvDriveInfo fills from its capacity (kW)
            // argument, using exact decimal equality: 3.7 matches 3.70 but does not match 3.75.
            return InvDriveSeriesInfoList.Any(ds => ds.InvDriveInfos.Any(inv => inv.Output == capacity));
        }

        /// <summary>
        /// インバータドライブシリーズで指定して容量（Ａ）を含んでいるかどうかを判定する
        /// </summary>
        /// <param name="capacity">容量（Ａ）</param>
        /// <returns>判定結果</returns>
        public bool ContainsCpacityA(decimal capacity)
        {
            // Compares with each drive's RatedCurrent, which is filled from the current (A)
            // argument, using exact decimal equality.
            return InvDriveSeriesInfoList.Any(ds => ds.InvDriveInfos.Any(inv => inv.RatedCurrent == capacity));
        }

        /// <summary>
        /// インバータドライブシリーズで指定して回生ﾄﾙｸﾓｰﾄﾞを含んでいるかどうかを判定する
        /// </summary>
        /// <param name="name">回生ﾄﾙｸﾓｰﾄﾞ名</param>
        /// <returns>判定結果</returns>
        public bool ContainsRegenerativeOption(string name)
        {
            // The substring test runs in this direction: the argument must contain a drive's
            // option name, not the other way round. For example, an option "ABC" matches the
            // argument "ABC-2", but an option "ABC-2" does not match "ABC". A null argument throws
            // once a drive with options is reached.
            return InvDriveSeriesInfoList.Any(ds => ds.InvDriveInfos.Any(inv => inv.RegenerativeOptionNames.Any(option => name.Contains(option))));
        }

        /// <summary>
        /// インバータドライブシリーズで指定して回生ｺﾝﾊﾞｰﾀを含んでいるかどうかを判定する
        /// </summary>
        /// <param name="name">回生ｺﾝﾊﾞｰﾀ名</param>
        /// <returns>判定結果</returns>
        public bool ContainsRegenerationConverter(string name)
        {
            // Uses the same substring test over RegenerativeOptionNames as
            // ContainsRegenerativeOption, so converter names are matched against the regenerative
            // option name list.
            return InvDriveSeriesInfoList.Any(ds => ds.InvDriveInfos.Any(inv => inv.RegenerativeOptionNames.Any(option => name.Contains(option))));
        }

        /// <summary>
        /// インバータドライブシリーズで指定して回生ｺﾝﾊﾞｰﾀを含んでいるかどうかを判定する
        /// </summary>
        /// <param name="name">回生ｺﾝﾊﾞｰﾀ名</param>
        /// <returns>判定結果</returns>
        public bool ContainsSimpleConverter(string name)
        {
            // Uses the same substring test over RegenerativeOptionNames as the two methods above.
            return InvDriveSeriesInfoList.Any(ds => ds.InvDriveInfos.Any(inv => inv.RegenerativeOptionNames.Any(option => name.Contains(option))));
        }

        /// <summary>
        /// インバータドライブシリーズで指定してドライブを対里温度を含んでいるかどうかを判定する
        /// </summary>
        /// <param name="temperature">対応温度</param>
        /// <returns>判定結果</returns>
        public bool CanAcceptAmbientTemperature(int temperature)
        {
            // Both bounds are inclusive, and drives without a temperature range are skipped. For
            // example, with LowerValue -10 and UpperValue 50, the value 50 is accepted and 51 is
            // rejected.
            return InvDriveSeriesInfoList.Any(ds => ds.InvDriveInfos.Any(inv => inv.Temperature != null && inv.Temperature.LowerValue <= temperature
                                                                                                       && inv.Temperature.UpperValue >= temperature));
        }

        /// <summary>
        /// インバータドライブシリーズで指定してドライブの標高を含んでいるかどうかを判定する
        /// </summary>
        /// <param name="altitude">標高</param>
        /// <returns>判定結果</returns>
        public bool CanAcceptAltitude(int altitude)
        {
            // Series with a null or empty altitude are skipped. Otherwise the text is parsed with
            // int.Parse using the current culture, which throws FormatException for non-integer
            // text such as "1000m". An altitude of "1000" accepts any requested value up to and
            // including 1000.
            return InvDriveSeriesInfoList.Any(ds => !string.IsNullOrEmpty(ds.Altitude) && int.Parse(ds.Altitude) >= altitude);
        }

        /// <summary>
        /// インバータドライブシリーズで指定して通信タイプを含んでいるかどうかを判定する
        /// </summary>
        /// <param name="type">通信タイプ</param>
        /// <returns>判定結果</returns>
        public bool ContainsCommunicationType(string type)
        {
            // Delegates directly to the communication type's Names collection.
            return this.CommunicationType.Names.Contains(type);
        }
    }
    /// <summary>
    /// インバータドライブシリーズ
    /// </summary>
    [DataContract(Namespace = "")]
    public class InvDriveSeries: IDriveSeriesInfo
    {
        /// <summary>
        /// ドライブ型式
        /// </summary>
        [DataMember]
        public string SeriesName { get; private set; }

        /// <summary>
        /// 定格倍数指定
        /// </summary>
        [DataMember]
        public MultipleRating MultipleRating { get; private set; }

        /// <summary>
        /// 電源電圧
        /// </summary>
        [DataMember]
        public int PowerSupplyVoltage { get; private set; }
        /// <summary>
        /// 標高
        /// </summary>
        [DataMember]
        public string Altitude { get; private set; }

        /// <summary>
        /// 選定ドライブを適切な順にソートできるFuncリスト
        /// </summary>
        [DataMember]
        public PriorityCollection PriorityCollection { get; private set; }

        /// <summary>
        /// インバータドライブ情報一覧
        /// </summary>
        [DataMember]
        public IEnumerable<InvDriveInfo> InvDriveInfos { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="seriesName">ドライブ型式</param>
        /// <param name="multipleRating">定格倍数指定</param>
        /// <param name="powerSupplyVoltage">電源電圧</param>
        /// <param name="altitude">標高</param>
        /// <param name="priorityCollection">選定ドライブを適切な順にソートできるFuncリスト</param>
        /// <param name="invDriveInfo">インバータドライブ情報一覧</param>
        public InvDriveSeries(string seriesName, MultipleRating multipleRating, int powerSupplyVoltage, string altitude,                              
                              PriorityCollection priorityCollection, IEnumerable<InvDriveInfo> invDriveInfo)
        {
            // The series name is the drive model. CanAcceptAltitude and ContainsPowerSupplyVoltage
            // in the collection read the series-level altitude and voltage stored here.
            this.SeriesName = seriesName;
            this.MultipleRating = multipleRating;
            this.PowerSupplyVoltage = powerSupplyVoltage;
            // Altitude is kept as text and is parsed only when CanAcceptAltitude is asked.
            this.Altitude = altitude;
            this.PriorityCollection = priorityCollection;
            // HasDrive and DriveList read this list, as do the collection's per-drive checks, so
            // it must not be null.
            this.InvDriveInfos = invDriveInfo;
        }

        /// <summary>
        /// ドライブ情報が存在しているかどうか
        /// </summary>
        public bool HasDrive => this.InvDriveInfos.Any();

        /// <summary>
        /// ドライブ情報一覧
        /// </summary>
        public IEnumerable<IDriveInfo> DriveList => InvDriveInfos;
    }

    /// <summary>
    /// インバータドライブ情報
    /// 公開されているプロパティが、ドライブ名称と対応するのであれば推奨方法に揃えない
    /// 仕様メーカーと相談の上決定した文言を使うので名前の制約を受ける
    /// </summary>
    [DataContract(Namespace = "")]
    public class InvDriveInfo: IDriveInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="seriesName">ドライブ型式</param>
        /// <param name="motorName">使用ﾓｰﾀ型式</param>
        /// <param name="multipleRating">定格倍数指定</param>
        /// <param name="voltage">電源電圧</param>
        /// <param name="capacity">使用可能出力容量(kW)</param>
        /// <param name="motorCapacity">使用可能モータ容量</param>
        /// <param name="poles">使用可能モータ極数</param>
        /// <param name="current">標準定格(A)</param>
        /// <param name="loss">総合損失</param>
        /// <param name="capacitorCharging">ｺﾝﾃﾞﾝｻ内部充電(kWs)</param>
        /// <param name="capacitance">平滑ｺﾝﾃﾞﾝｻ静電容量</param>
        /// <param name="waterproof">防水性能</param>
        /// <param name="dustproof">防塵性能</param>
        /// <param name="temperature">運転温度</param>
        /// <param name="controlMethods">使用可能制御方式</param>
        /// <param name="pmTrqBoosts">PMﾄﾙｸﾌﾞｰｽﾄ設定のｴﾝﾄﾘ範囲</param>
        public InvDriveInfo(
            string seriesName,
            string motorName,
            MultipleRating multipleRating,
            int voltage,
            decimal capacity,
            decimal motorCapacity,
            IEnumerable<int> poles,
            decimal current,
            decimal loss,
            decimal capacitorCharging,
            decimal capacitance,
            string waterproof,
            string dustproof,
            Temperature temperature,
            IEnumerable<ControlMethod> controlMethods,
            IEnumerable<int> pmTrqBoosts)
        {
            // The series and motor names stored here are also used as the lookup keys for the
            // regenerative option names computed at the end of this constructor.
            this.SeriesName = seriesName;
            this.MotorName = motorName;
            this.MultipleRating = multipleRating;
            this.Voltage = voltage;
            // The capacity argument becomes Output, which ContainsCpacitykW and
            // ContainsAvailableMultifunctionConverter compare against.
            this.Output = capacity;
            this.MotorCapacity = motorCapacity;
            this.MotorPoles = poles;
            // The current argument becomes RatedCurrent, which ContainsCpacityA compares against.
            this.RatedCurrent = current;
            this.Loss = loss;
            // ContainsAvailableMultifunctionConverter compares this capacitance against the
            // connectable capacitance of non-regeneration converters.
            this.Capacitance = capacitance;
            this.CapacitorCharging = capacitorCharging;
            this.Waterproof = waterproof;
            this.Dustproof = dustproof;
            // A null temperature makes CanAcceptAmbientTemperature skip this drive.
            this.Temperature = temperature;
            this.ControlMethods = controlMethods;
            this.PMTrqBoosts = pmTrqBoosts;

            // Computes the option names once, at construction, from the global RegeneTrqCoefInfo,
            // so that table must already be loaded. Poles are not passed, so the names ignore pole
            // restrictions. ToArray fixes the result; later changes to the global table do not
            // affect this drive. Data-contract deserialization does not run this constructor, so
            // deserialized instances keep the serialized name list instead.
            this.RegenerativeOptionNames = ApplicationInfo.RegeneTrqCoefInfo.GetSupportRegenerativeOptionNames(seriesName, motorName, multipleRating,  voltage, capacity, motorCapacity).ToArray();
        }

        /// <summary>
        /// ドライブ名称
        /// </summary>
        public string Name => SeriesName;

        /// <summary>
        /// ドライブの型式
        /// </summary>
        [DataMember]
        public string SeriesName { get; private set; }

        /// <summary>
        /// ﾓｰﾀシリーズ
        /// </summary>
        [DataMember]
        public string MotorName { get; private set; }

        /// <summary>
        /// 定格倍数指定
        /// </summary>
        [DataMember]
        public MultipleRating MultipleRating { get; private set; }

        /// <summary>
        /// 電源電圧
        /// </summary>
        [DataMember]
        public int Voltage { get; private set; }

        /// <summary>
        /// 使用可能ドライブ容量(kW)
        /// </summary>
        [DataMember]
        public decimal Output { get; private set; }

        /// <summary>
        /// 使用可能なモータ容量(kW)
        /// </summary>
        [DataMember]
        public decimal MotorCapacity { get; private set; }

        /// <summary>
        /// 使用可能ﾓｰﾀ極数
        /// </summary>
        [DataMember]
        public IEnumerable<int> MotorPoles { get; private set; }

        /// <summary>
        /// コンデンサ内部充電(kWs)
        /// </summary>
        [DataMember]
        public decimal CapacitorCharging { get; private set; }

        /// <summary>
        /// 主回路平滑コンデンサ容量(μF)
        /// </summary>
        public decimal Capacitance { get; }

        /// <summary>
        /// 定格電流(A)
        /// </summary>
        public decimal RatedCurrent { get; }

        /// <summary>
        /// ﾄﾞﾗｲﾌﾞ総合損失(W)
        /// </summary>
        public decimal Loss { get; }

        /// <summary>
        /// 防水性能
        /// </summary>
        [DataMember]
        public string Waterproof { get; private set; }

        /// <summary>
        /// 防塵性能
        /// </summary>
        [DataMember]
        public string Dustproof { get; private set; }

        /// <summary>
        /// 運転温度
        /// </summary>
        [DataMember]
        public Temperature Temperature { get; private set; }

        /// <summary>
        /// 使用可能な制御方式
        /// </summary>
        [DataMember]
        public IEnumerable<ControlMethod> ControlMethods { get; private set; }

        /// <summary>
        /// ﾄﾙｸﾌﾞｰｽﾄ設定
        /// </summary>
        [DataMember]
        public IEnumerable<int> PMTrqBoosts { get; private set; }

        /// <summary>
        /// 　選定条件に基づく回生ﾄﾙｸﾓｰﾄﾞ名一覧
        /// </summary>
        [DataMember]
        public IEnumerable<string> RegenerativeOptionNames { get; private set; }

        /// <summary>
        /// 使用可能なFRXC多機能コンバータを含んでいるかどうか
        /// </summary>
        /// <param name="converters">判定対象となる多機能コンバータ</param>
        /// <returns>判定結果</returns>
        public bool ContainsAvailableMultifunctionConverter(IEnumerable<MultifunctionConverterInfo> converters)
        {
            // Only drives whose option names include the exact FRXC series name can take a
            // multifunction converter. All others return false before any converter is looked at.
            if (!RegenerativeOptionNames.Contains(PeripheralHelper.SeriesNameFRXC))
            {
                return false;
            }
            // Succeeds if at least one converter fits. An empty converter list gives false.
            return converters.Any(converter =>
            {
                // The fit rule depends on the converter's selected function: power regeneration is
                // checked by capacity, and every other function is checked by capacitance.
                if (converter.SelectionCondition.Function == ConverterFunction.PowerRegeneration)
                {
                    // The comparison is strict. With an Output of 7.5, a converter of capacity 5.5
                    // fits, but one of exactly 7.5 does not.
                    return converter.Capacity < this.Output;
                }
                else
                {
                    // Single throws InvalidOperationException unless the converter lists exactly
                    // one connectable capacitance. That value must be at least the drive's
                    // capacitance, and equality counts as a fit.
                    return converter.ConnectableCapacitance.Single().Value >= this.Capacitance;
                }
            });
        }
    }

    /// <summary>
    /// インバータ用シリーズ情報(モータカタログで利用するシリーズ情報)
    /// </summary>
    [DataContract(Namespace = "")]
    public class InvSeriesInfo : IEnumerable<InvSeriesMaster>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="invSeriesCollection">インバータ用シリーズ情報(モータカタログで利用するシリーズ情報一覧)</param>
        public InvSeriesInfo(IEnumerable<InvSeriesMaster> invSeriesCollection)
        {
            // The sequence is stored as given and is enumerated again by each lookup and by
            // iteration over this object.
            this.InvSeriesCollection = invSeriesCollection;
        }

        /// <summary>
        /// インバータ用シリーズ情報(モータカタログで利用するシリーズ情報一覧)
        /// </summary>
        [DataMember]
        private IEnumerable<InvSeriesMaster> InvSeriesCollection { get; set; }

        /// <summary>
        /// 反復処理を行う列挙子を返します。
        /// </summary>
        /// <returns>IEnumerator{T} オブジェクト</returns>
        public IEnumerator<InvSeriesMaster> GetEnumerator()
        {
            // Iterating this object yields the stored series masters directly.
            return this.InvSeriesCollection.GetEnumerator();
        }

        /// <summary>
        /// 反復処理を行う列挙子を返します。
        /// </summary>
        /// <returns>System.Collections.IEnumerator オブジェクト</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator forwards to the generic one.
            return this.GetEnumerator();
        }

        /// <summary>
        /// 指定したインバータ用シリーズ情報(指定シリーズ名)を元に
        /// シリーズ名、電圧、出力(kW)で絞込み、絞り込んだオブジェクトを返却する
        /// </summary>
        /// <param name="seriesName">シリーズ名</param>
        /// <param name="voltage">電圧</param>
        /// <param name="driveCapacity">出力(kW)</param>
        /// <returns>絞り込んだオブジェクト(条件に合致するものが無い場合はnull)</returns>
        public CapacityConditionInvInfo GetCapacityConditionInvInfo(string seriesName, int voltage, decimal driveCapacity)
        {
            // シリーズ名で絞り込む
            var single = this.InvSeriesCollection.Where(x => x.InvSeriesName == seriesName)
                // 電圧情報を元に絞り込む
                         .SelectMany(x => x.VoltConditionInvInfos).Where(x => x.SupportVolt == voltage)
                         .SelectMany(x => x.CapacityConditionInvInfos)
                         .Where(x => x.InvSupportCapacity == driveCapacity);
            // SingleOrDefault returns null when nothing matches and throws
            // InvalidOperationException when the series, voltage and capacity filters leave more
            // than one entry, so the data must hold at most one entry per combination.
            return single.SingleOrDefault();
        }
    }
}
