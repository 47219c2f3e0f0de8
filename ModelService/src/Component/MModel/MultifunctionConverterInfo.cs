/*
 * Describes multifunction converter models as read-only, data-contract serializable records. A
 * model carries its names, selection condition, rated voltage range, running and regeneration
 * currents and power factors, capacity, losses, connectable capacitance table and accessory model
 * names. Small value holders cover the grouped figures, and a series type gathers the models for
 * one supply voltage. State is set in constructors and kept behind private setters, which the
 * serializer fills on load. IsSameName lets a lookup accept any of a model's three names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// マルチファンクションコンバーターの機種情報
    /// Capacities are in kW, RequiredMotorCapacityWatt and the losses in W. AlternativeName is "-"
    /// when the model has no other name.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MultifunctionConverterInfo
    {
        /// <summary>
        /// 不明な機種（保存データの機種がカタログにない場合）
        /// </summary>
        public static readonly MultifunctionConverterInfo Unknown = new MultifunctionConverterInfo(
            "Unknown", "-", "Unknown", new SelectionCondition(), new RatedVoltageRange(0, 0), new PowerRunningAndRegeneration(0, 0), 0, 0,
            new Dictionary<int, decimal>(), new PowerRunningAndRegeneration(0, 0), new ConverterLoss(0, 0), new Dictionary<AccessoryType, string>());

        /// <summary>
        /// No argument is checked or copied; the dictionaries and nested objects are kept by
        /// reference.
        /// </summary>
        public MultifunctionConverterInfo(string name,
                                          string alternativeName,
                                          string displayName,
                                          SelectionCondition selectionCondition,
                                          RatedVoltageRange ratedVoltage,
                                          PowerRunningAndRegeneration ratedCurrent,
                                          decimal capacity,
                                          decimal requiredMotorCapacityWatt,
                                          IDictionary<int, decimal> connectableCapacitance,
                                          PowerRunningAndRegeneration powerFactor,
                                          ConverterLoss loss,
                                          IDictionary<AccessoryType, string> accessories)
        {
            Name = name;
            AlternativeName = alternativeName;
            // DisplayName is serialized with Order 12, after Accessories, although it is assigned
            // third here.
            DisplayName = displayName;
            SelectionCondition = selectionCondition;
            RatedVoltage = ratedVoltage;
            RatedCurrent = ratedCurrent;
            Capacity = capacity;
            RequiredMotorCapacityWatt = requiredMotorCapacityWatt;
            ConnectableCapacitance = connectableCapacitance;
            PowerFactor = powerFactor;
            Loss = loss;
            Accessories = accessories;
        }

        [DataMember(Order = 1)]
        public string Name { get; private set; }

        /// <summary>
        /// 別名（高調波抑制モードでの名称）。ない場合は "-"
        /// </summary>
        [DataMember(Order = 2)]
        public string AlternativeName { get; private set; }

        /// <summary>
        /// 表示名（選定結果に表示する名称）
        /// </summary>
        [DataMember(Order = 12)]
        public string DisplayName { get; private set; }

        /// <summary>
        /// SelectionCondition is a struct, so each converter holds its own copy of the condition.
        /// </summary>
        [DataMember(Order = 3)]
        public SelectionCondition SelectionCondition { get; private set; }

        /// <summary>
        /// 定格電圧の範囲 [V]
        /// </summary>
        [DataMember(Order = 4)]
        public RatedVoltageRange RatedVoltage { get; private set; }

        /// <summary>
        /// 定格電流 [A]
        /// </summary>
        [DataMember(Order = 5)]
        public PowerRunningAndRegeneration RatedCurrent { get; private set; }

        /// <summary>
        /// 容量 [kW]
        /// </summary>
        [DataMember(Order = 6)]
        public decimal Capacity { get; private set; }

        /// <summary>
        /// 容量 [W]
        /// </summary>
        public decimal CapacityWattUnit
        {
            // Converts the kW capacity to watts; for example, a Capacity of 7.5 gives 7500. It is
            // not a DataMember, so it is always derived from Capacity.
            get { return Capacity * 1000m; }
        }

        /// <summary>
        /// 必要なモーター容量の合計 [W]
        /// </summary>
        [DataMember(Order = 7)]
        public decimal RequiredMotorCapacityWatt { get; private set; }

        /// <summary>
        /// 接続可能な容量 [W]
        /// </summary>
        [DataMember(Order = 8)]
        public IDictionary<int, decimal> ConnectableCapacitance { get; private set; }

        /// <summary>
        /// 力率
        /// </summary>
        [DataMember(Order = 9)]
        public PowerRunningAndRegeneration PowerFactor { get; private set; }

        /// <summary>
        /// 損失 [W]
        /// </summary>
        [DataMember(Order = 10)]
        public ConverterLoss Loss { get; private set; }

        /// <summary>
        /// 付属品の形名
        /// </summary>
        [DataMember(Order = 11)]
        public IDictionary<AccessoryType, string> Accessories { get; private set; }

        /// <summary>
        /// The name matches the model name, its alternative name or its display name.
        /// </summary>
        public bool IsSameName(string name)
        {
            // Uses ordinal, case-sensitive string equality. Since AlternativeName is "-" when a
            // model has none, passing "-" matches every such model, Unknown among them.
            return name == Name || name == AlternativeName || name == DisplayName;
        }
    }

    /// <summary>
    /// 定格電圧の範囲 [V]
    /// </summary>
    [DataContract(Namespace = "")]
    public class RatedVoltageRange
    {
        /// <summary>
        /// The limits are not checked against each other; Unknown uses 0 for both.
        /// </summary>
        public RatedVoltageRange(int lowerLimit, int upperLimit)
        {
            LowerLimit = lowerLimit;
            UpperLimit = upperLimit;
        }

        [DataMember(Order = 1)]
        public int LowerLimit { get; private set; }

        [DataMember(Order = 2)]
        public int UpperLimit { get; private set; }
    }

    /// <summary>
    /// 力行運転時と回生運転時の値
    /// </summary>
    [DataContract(Namespace = "")]
    public class PowerRunningAndRegeneration
    {
        /// <summary>
        /// This holder is reused for rated current and for power factor, each with its
        /// power-running and regeneration value.
        /// </summary>
        public PowerRunningAndRegeneration(decimal powerRunning, decimal regeneration)
        {
            PowerRunning = powerRunning;
            Regeneration = regeneration;
        }

        [DataMember(Order = 1)]
        public decimal PowerRunning { get; private set; }

        [DataMember(Order = 2)]
        public decimal Regeneration { get; private set; }
    }

    /// <summary>
    /// コンバーターとリアクトルの損失 [W]
    /// </summary>
    [DataContract(Namespace = "")]
    public class ConverterLoss
    {
        /// <summary>
        /// Both losses are in watts and are kept apart, one for the converter and one for the
        /// reactor.
        /// </summary>
        public ConverterLoss(decimal converterWattUnit, decimal reactorWattUnit)
        {
            ConverterWattUnit = converterWattUnit;
            ReactorWattUnit = reactorWattUnit;
        }

        [DataMember(Order = 1)]
        public decimal ConverterWattUnit { get; private set; }

        [DataMember(Order = 2)]
        public decimal ReactorWattUnit { get; private set; }
    }

    /// <summary>
    /// 電源電圧ごとのマルチファンクションコンバーターのシリーズ
    /// </summary>
    [DataContract(Namespace = "")]
    public class MultifunctionConverterSeriesInfo : IEnumerable<MultifunctionConverterInfo>
    {
        /// <summary>
        /// Groups converters under one supply voltage in volts. Enumerating the series enumerates
        /// Converters directly, so the instance works in foreach and LINQ.
        /// </summary>
        public MultifunctionConverterSeriesInfo(int powerSupplyVoltage, IEnumerable<MultifunctionConverterInfo> converters)
        {
            PowerSupplyVoltage = powerSupplyVoltage;
            Converters = converters;
        }

        /// <summary>
        /// 電源電圧 [V]
        /// </summary>
        [DataMember(Order = 1)]
        public int PowerSupplyVoltage { get; private set; }

        [DataMember(Order = 2)]
        public IEnumerable<MultifunctionConverterInfo> Converters { get; private set; }

        public IEnumerator<MultifunctionConverterInfo> GetEnumerator()
        {
            return Converters.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator forwards to the generic one, so both yield the same sequence.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
