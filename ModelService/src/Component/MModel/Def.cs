/*
 * Holds motor catalogue data as DataContract types and answers lookups over it. MotorMasterInfo
 * nests series, then voltage and pole pairs, then capacities. Each branch ends in a
 * CapacityConditionMotorDetail with an unbraked MotorSpec and an optional braked one, and its
 * getters walk that tree by series name, voltage, pole and capacity. MotorMassGearInfo maps a
 * series, pole and capacity range to gear entries keyed by nominal ratio. MotorCurrentFeatureInfo
 * filters current characteristics by drive series, motor series, pole and capacity, and treats a
 * null drive series or an empty pole list as matching anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// Describes one motor series: its capacity ranges, CAD links, temperature, altitude,
    /// efficiency and the load mechanisms it does not support. Altitude and efficiency are kept as
    /// strings, so any numeric reading of them happens elsewhere.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MotorSeriesDetailMaster
    {
        public MotorSeriesDetailMaster(string motorSeriesName, RangeConditionList motorCapacityRanges, CadUrlLinkCollection cadUrlLinkCollection, Temperature temperature, string altitude, string motorEfficiency, IEnumerable<string> unsupportLoadMechanism)
        {
            this.MotorSeriesName = motorSeriesName;
            this.MotorCapacityRanges = motorCapacityRanges;
            this.CadUrlLinkCollection = cadUrlLinkCollection;
            this.Temperature = temperature;
            this.Altitude = altitude;
            this.MotorEfficiency = motorEfficiency;
            this.UnsupportLoadMechanism = unsupportLoadMechanism;
        }

        #region メンバ

        /// <summary>
        /// Carries no DataMember, so the serializer does not write it; it always reads back
        /// whatever MotorSeriesName holds.
        /// </summary>
        public string Name => this.MotorSeriesName;

        /// <summary>
        /// Order fixes the element order in the serialized XML. DataContractSerializer fills
        /// instances without running the constructor, so it assigns these members through their
        /// private setters when reading data back.
        /// </summary>
        [DataMember(Order = 1)]
        public string MotorSeriesName { get; private set; }

        [DataMember(Order = 2)]
        public RangeConditionList MotorCapacityRanges { get; private set; }

        /// <summary>
        /// Unlike the other members, this and UnsupportLoadMechanism have public setters, so
        /// callers can replace them after construction.
        /// </summary>
        [DataMember(Order = 3)]
        public CadUrlLinkCollection CadUrlLinkCollection { get; set; }

        [DataMember(Order = 4)]
        public Temperature Temperature { get; private set; }

        [DataMember(Order = 5)]
        public string Altitude { get; private set; }

        [DataMember(Order = 6)]
        public string MotorEfficiency { get; private set; }

        [DataMember(Order = 7)]
        public IEnumerable<string> UnsupportLoadMechanism { get; set; }
        #endregion 

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {

        }
    }

    /// <summary>
    /// Root of the series, voltage/pole and capacity tree. It exposes the series as a sequence and
    /// adds getters that resolve one CapacityConditionMotorDetail from an InvMotorInfo or from
    /// explicit keys.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MotorMasterInfo : IEnumerable<MotorMaster>
    {
        public MotorMasterInfo(IEnumerable<MotorMaster> motorMasters)
        {
            // A null argument is accepted here and only fails later, when the sequence is
            // enumerated or searched.
            this.MotorMasters = motorMasters;
        }

        #region メンバ

        /// <summary>
        /// Private, but marked DataMember, so the serializer still writes and reads it. Outside
        /// code reaches the data only through enumeration and the lookup methods.
        /// </summary>
        [DataMember]
        private IEnumerable<MotorMaster> MotorMasters { get; set; }
        #endregion

        #region IEnumerable<MotorMaster> のメンバ

        public IEnumerator<MotorMaster> GetEnumerator()
        {
            // Hands out the stored sequence's enumerator. If that sequence is a deferred LINQ
            // query, each foreach evaluates it again.
            return this.MotorMasters.GetEnumerator();
        }

        #endregion

        #region IEnumerable のメンバ

        /// <summary>
        /// The non-generic enumerator forwards to the generic one, so both kinds of iteration see
        /// the same items.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region メソッド

        /// <summary>
        /// モータデータ取得(慣性モーメント)
        /// </summary>
        /// <param name="invMotorInfo"></param>
        /// <returns></returns>
        public decimal GetMotorInertia(InvMotorInfo invMotorInfo)
        {
            // Reads inertia from the unbraked spec. WithoutBrake is dereferenced without a null
            // check.
            return this.GetCapacityConditionMotorDetail(invMotorInfo).WithoutBrake.Inertia;
        }

        /// <summary>
        /// モータデータ取得(ブレーキマスタ)
        /// </summary>
        /// <param name="invMotorInfo"></param>
        /// <returns></returns>
        public MotorSpec GetHasBrake(InvMotorInfo invMotorInfo)
        {
            // Returns null when the matched detail was built without a braked spec, because
            // withBrake defaults to null.
            return this.GetCapacityConditionMotorDetail(invMotorInfo).WithBrake;
        }

        /// <summary>
        /// モータデータ取得(慣性モーメント(ブレーキ付き))
        /// </summary>
        /// <param name="invMotorInfo"></param>
        /// <returns></returns>
        public decimal GetBrakeInertia(InvMotorInfo invMotorInfo)
        {
            // The null-conditional and ?? turn a missing braked spec into 0 instead of an
            // exception. A detail with only an unbraked spec gives 0, and one whose braked Inertia
            // is 0.0045 gives 0.0045. A failed tree lookup still throws from Single.
            return this.GetHasBrake(invMotorInfo)?.Inertia ?? 0;
        }

        /// <summary>
        /// モータデータ取得(定格電流)
        /// </summary>
        /// <param name="invMotorInfo"></param>
        /// <returns></returns>
        public decimal GetRatedCurrent(InvMotorInfo invMotorInfo)
        {
            // Returns the rated current of the matched capacity entry exactly as stored.
            return this.GetCapacityConditionMotorDetail(invMotorInfo).MotorCurrent;
        }

        /// <summary>
        /// モータデータ取得(種別)
        /// </summary>
        /// <param name="invMotorInfo"></param>
        /// <returns></returns>
        public string GetType(InvMotorInfo invMotorInfo)
        {
            // An overload beside object.GetType(); the InvMotorInfo parameter keeps the two apart.
            // It returns the MotorType string of the matched entry.
            return this.GetCapacityConditionMotorDetail(invMotorInfo).MotorType;
        }

        /// <summary>
        /// Three chained Single calls pick the series by exact name, then its voltage and pole
        /// entry, then the capacity entry. Each throws InvalidOperationException when nothing
        /// matches or more than one item does, so every level must hold exactly one entry per key.
        /// Capacity uses decimal equality: 0.75 and 0.750 match, 0.749 does not.
        /// </summary>
        public CapacityConditionMotorDetail GetCapacityConditionMotorDetail(string name, int voltage, int pole, decimal motorCapacity)
        {
            return
                this.MotorMasters.Single(x => x.MotorSeriesName == name)
                    .VoltConditionMotorDetails.Single(y => y.Volt == voltage && y.Pole == pole)
                    .CapacityConditionMotorDetails.Single(z => z.MotorCapacity == motorCapacity);
        }

        /// <summary>
        /// Unpacks series name, voltage, pole and capacity from InvMotorInfo. Every
        /// InvMotorInfo-based getter above goes through here and shares the throwing behaviour of
        /// the public overload.
        /// </summary>
        private CapacityConditionMotorDetail GetCapacityConditionMotorDetail(InvMotorInfo invMotorInfo)
        {
            return this.GetCapacityConditionMotorDetail(invMotorInfo.SeriesName, invMotorInfo.Voltage,
                invMotorInfo.Pole, invMotorInfo.Capacity);
        }
        #endregion
    }

    /// <summary>
    /// One motor series: its name plus one entry per voltage and pole combination.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MotorMaster
    {
        /// <summary>
        /// Not a DataMember; it mirrors MotorSeriesName and is not serialized on its own.
        /// </summary>
        public string Name => this.MotorSeriesName;

        [DataMember(Order = 1)]
        public string MotorSeriesName { get; private set; }

        [DataMember(Order = 2)]
        public IEnumerable<VoltConditionMotorDetail> VoltConditionMotorDetails { get; private set; }

        public MotorMaster(string motorSeriesName, IEnumerable<VoltConditionMotorDetail> voltConditionMotorDetails)
        {
            this.MotorSeriesName = motorSeriesName;
            this.VoltConditionMotorDetails = voltConditionMotorDetails;
        }

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {

        }
    }


    /// <summary>
    /// One voltage and pole pair with its capacity entries. Within a series the pair must be
    /// unique, or the Single lookup in MotorMasterInfo throws.
    /// </summary>
    [DataContract(Namespace = "")]
    public class VoltConditionMotorDetail
    {
        public VoltConditionMotorDetail(int volt, int pole, IEnumerable<CapacityConditionMotorDetail> capacityConditionMotorDetails)
        {
            this.Volt = volt;
            this.Pole = pole;
            this.CapacityConditionMotorDetails = capacityConditionMotorDetails;
        }

        [DataMember(Order = 1)]
        public int Volt { get; private set; }

        [DataMember(Order = 2)]
        public int Pole { get; private set; }

        [DataMember(Order = 3)]
        public IEnumerable<CapacityConditionMotorDetail> CapacityConditionMotorDetails { get; private set; }
        #region 直列化／非直列化

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // Pairs each capacity entry with its zero-based position, so entries after the first
            // (Index > 0) can be told apart from the first. Enumeration throws if
            // CapacityConditionMotorDetails is null.
            var capacityItems = this.CapacityConditionMotorDetails.Select((item, index) => new { Index = index, Item = item });
            foreach (var capacityItem in capacityItems)
            {
                // #4357 CapacityConditionMotorDetailの単一変更はVoltConditionMotorDetailsが通知されないことによる修正
                if (capacityItem.Index > 0)
                {
                }
            }
        }
        #endregion
    }

    // V1.01 ADD SATRT
    #region 全面改版対応 MotorMaster再定義


    [DataContract(Namespace = "")]
    public class CapacityConditionMotorDetail
    {
        /// <summary>
        /// Holds per-capacity motor data. withBrake is optional and defaults to null; GetHasBrake
        /// passes that null through, and GetBrakeInertia turns it into 0.
        /// </summary>
        public CapacityConditionMotorDetail(decimal motorCapacity, string motorType, decimal reverseMotorEfficiency, decimal motorCurrent, MotorSpec withoutBrake, MotorSpec withBrake = null)
        {
            this.MotorCapacity = motorCapacity;
            this.MotorType = motorType;
            this.ReverseMotorEfficiency = reverseMotorEfficiency;
            this.MotorCurrent = motorCurrent;
            this.WithoutBrake = withoutBrake;
            this.WithBrake = withBrake;
        }

        /// <summary>
        /// The key matched with decimal equality by
        /// MotorMasterInfo.GetCapacityConditionMotorDetail.
        /// </summary>
        [DataMember(Order = 1)]
        public decimal MotorCapacity { get; private set; }
        [DataMember(Order = 2)]
        public string MotorType { get; private set; }
        [DataMember(Order = 3)]
        public decimal ReverseMotorEfficiency { get; private set; }
        [DataMember(Order = 4)]
        public decimal MotorCurrent { get; private set; }
        [DataMember(Order = 5)]
        public MotorSpec WithoutBrake { get; private set; }
        [DataMember(Order = 6)]
        public MotorSpec WithBrake { get; private set; }

        #region 直列化／非直列化

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {

        }
        #endregion
    }


    /// <summary>
    /// Operating bounds for one motor variant: minimum and maximum frequency and speed, plus
    /// inertia. It is used once for the unbraked case and optionally once for the braked case.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MotorSpec
    {
        public MotorSpec(decimal availableMinFrequency, decimal availableMinSpeed, decimal availableMaxFrequency, decimal availableMaxSpeed, decimal inertia)
        {
            this.AvailableMinFrequency = availableMinFrequency;
            this.AvailableMinSpeed = availableMinSpeed;
            this.AvailableMaxFrequency = availableMaxFrequency;
            this.AvailableMaxSpeed = availableMaxSpeed;
            this.Inertia = inertia;
        }

        [DataMember(Order = 1)]
        public decimal AvailableMinFrequency { get; private set; }
        [DataMember(Order = 2)]
        public decimal AvailableMinSpeed { get; private set; }
        [DataMember(Order = 3)]
        public decimal AvailableMaxFrequency { get; private set; }
        [DataMember(Order = 4)]
        public decimal AvailableMaxSpeed { get; private set; }
        [DataMember(Order = 5)]
        public decimal Inertia { get; private set; }

        #region 直列化／非直列化

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {

        }
        #endregion
    }
    #endregion
    // V1.01 ADD END

    [DataContract(Namespace = "")]
    public class MotorMassGearInfo : IEnumerable<MotorMassGear>
    {
        /// <summary>
        /// Wraps MotorMassGear entries and answers gear lookups by series, pole, capacity and
        /// nominal ratio. A null argument only fails later, when the entries are searched or
        /// enumerated.
        /// </summary>
        public MotorMassGearInfo(IEnumerable<MotorMassGear> motorMassGears)
        {
            this.MotorMassGears = motorMassGears;
        }

        #region メンバ

        /// <summary>
        /// Private but serialized, as with the motor master set; callers see the entries only
        /// through enumeration and the methods below.
        /// </summary>
        [DataMember]
        private IEnumerable<MotorMassGear> MotorMassGears { get; set; }
        #endregion

        #region IEnumerable<MotorMassGear> のメンバ

        public IEnumerator<MotorMassGear> GetEnumerator()
        {
            return this.MotorMassGears.GetEnumerator();
        }

        #endregion

        #region IEnumerable のメンバ

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region メソッド

        /// <summary>
        /// The outer Single needs exactly one entry whose name matches, whose Poles contains the
        /// pole and whose capacity ranges accept the capacity; otherwise it throws
        /// InvalidOperationException. The inner SingleOrDefault returns null when the ratio is
        /// absent, but still throws if that ratio appears twice. Ratios compare as strings, so "10"
        /// and "10.0" differ.
        /// </summary>
        public MassGear GetGearInfo(string name, int pole, decimal capacity, string ratio)
        {
            return
                this.MotorMassGears.Single(
                    x => x.MotorSeriesName == name && x.Poles.Contains(pole) && x.MotorCapacityRanges.FittingRange(capacity)).MassGears.SingleOrDefault(
                        x => x.NominalGearRatio == ratio);
        }

        public IEnumerable<string> GetGearRatioList(string name)
        {
            // Collects nominal ratios from every entry of the series regardless of pole or
            // capacity and drops duplicates. An unknown name gives an empty sequence.
            return this.MotorMassGears.Where(x => x.MotorSeriesName == name).SelectMany(x => x.MassGears).Select(x => x.NominalGearRatio).Distinct();
        }
        #endregion

        #region 直列化／非直列化

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // Walks each entry's capacity ranges with a zero-based index, where Index > 0 marks
            // the ranges after the first. A null MotorCapacityRanges throws here.
            foreach (var motorMassGear in this.MotorMassGears)
            {
                var motorCapacityRanges = motorMassGear.MotorCapacityRanges.Select((item, index) => new { Index = index, Item = item });
                foreach (var motorCapacityRange in motorCapacityRanges)
                {
                    // #2931 MotorMassGearの単一変更はMotorSeriesDetailMasterが通知されないことによる修正
                    if (motorCapacityRange.Index > 0)
                    {
                    }
                }
            }

            // #2932 MotorMassGear.MotorSeriesName、MotorMassGear.Poles[0]の変更はMotorSeriesDetailMasterが通知されないことによる修正
            var motors = this.MotorMassGears.GroupBy(gear => new
            {
                gear.MotorSeriesName,
                Pole = gear.Poles.ElementAt(0)
            });

            // Entries are grouped by series name plus first pole, and the grouping runs when this
            // loop starts enumerating. ElementAt(0) throws ArgumentOutOfRangeException for an
            // entry whose Poles is empty. Within a group, Index > 0 marks later entries sharing
            // the key. For example, two entries of one series whose Poles both start with 4 form
            // one group with indexes 0 and 1.
            foreach (var motorGroup in motors)
            {
                var motorItems = motorGroup.Select((item, index) => new { Index = index, Item = item });
                foreach (var motorItem in motorItems)
                {
                    if (motorItem.Index > 0)
                    {
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Gear options for one series, valid for a set of poles and capacity ranges. GetGearInfo
    /// requires these keys to single out one entry.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MotorMassGear
    {
        public MotorMassGear(string motorSeriesName, IEnumerable<int> poles, RangeConditionList motorCapacityRanges,
            IEnumerable<MassGear> massGears)
        {
            this.MotorSeriesName = motorSeriesName;
            this.Poles = poles;
            this.MotorCapacityRanges = motorCapacityRanges;
            this.MassGears = massGears;
        }

        #region メンバ

        [DataMember(Order = 1)]
        public string MotorSeriesName { get; private set; }

        [DataMember(Order = 2)]
        public IEnumerable<int> Poles { get; private set; }

        [DataMember(Order = 3)]
        public RangeConditionList MotorCapacityRanges { get; private set; }

        [DataMember(Order = 4)]
        public IEnumerable<MassGear> MassGears { get; private set; }
        #endregion 

        #region 直列化／非直列化

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {

        }
        #endregion
    }

    /// <summary>
    /// One gear option keyed by NominalGearRatio, with its actual ratio, efficiency, masses with
    /// and without brake, and gear inertia. Both ratios are strings.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MassGear
    {
        public MassGear(string nominalGearRatio, string actualGearRatio, decimal gearEfficient, decimal withoutBrakeMass, decimal withBrakeMass, decimal gearInertia)
        {
            NominalGearRatio = nominalGearRatio;
            ActualGearRatio = actualGearRatio;
            GearEfficient = gearEfficient;
            WithoutBrakeMass = withoutBrakeMass;
            WithBrakeMass = withBrakeMass;
            GearInertia = gearInertia;
        }


        [DataMember(Order = 1)]
        public string NominalGearRatio { get; private set; }
        [DataMember(Order = 2)]
        public string ActualGearRatio { get; private set; }
        [DataMember(Order = 3)]
        public decimal GearEfficient { get; private set; }
        [DataMember(Order = 4)]
        public decimal WithoutBrakeMass { get; private set; }
        [DataMember(Order = 5)]
        public decimal WithBrakeMass { get; private set; }
        [DataMember(Order = 6)]
        public decimal GearInertia { get; private set; }

        #region 直列化／非直列化

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // Branches on whether ActualGearRatio is written as a fraction with "/" and on whether
            // a positive braked mass is set. Contains throws NullReferenceException when
            // ActualGearRatio is null.
            if (ActualGearRatio.Contains("/"))
            {
            }
            else
            {
            }

            if (WithBrakeMass > 0)
            {
            }
        }
        #endregion
    }

    /// <summary>
    /// Wraps MotorCurrentFeature groups and exposes them as a sequence plus a filter that returns
    /// the current characteristics applying to one drive, motor series, pole and capacity.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MotorCurrentFeatureInfo : IEnumerable<MotorCurrentFeature>
    {
        public MotorCurrentFeatureInfo(IEnumerable<MotorCurrentFeature> motorCurrentFeatures)
        {
            this.MotorCurrentFeatures = motorCurrentFeatures;
        }

        #region メンバ

        [DataMember]
        private IEnumerable<MotorCurrentFeature> MotorCurrentFeatures { get; set; }
        #endregion

        #region IEnumerable<MotorCurrentFeature> のメンバ

        public IEnumerator<MotorCurrentFeature> GetEnumerator()
        {
            return this.MotorCurrentFeatures.GetEnumerator();
        }

        #endregion

        #region IEnumerable のメンバ

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion

        #region メソッド

        /// <summary>
        /// 電流特性値が取得される。
        /// </summary>
        /// <param name="driveSeriesName">検索条件のドライブシリーズ名</param>
        /// <param name="motorSeriesName">検索条件のモータシリーズ名</param>
        /// <param name="pole">検索条件の極数</param>
        /// <param name="motorCapacity">検索条件のモータ容量</param>
        /// <returns>検索条件に合致する電流特性値</returns>
        public IEnumerable<MotorConditionCurrentFeature> GetCurrentFeatures(string driveSeriesName, string motorSeriesName, int pole, decimal motorCapacity)
        {
            // Filters in two stages. A group with a null InvSeriesName applies to every drive
            // series; otherwise the name must match exactly, and motorSeriesName must appear in
            // MotorSeriesNames. The matching groups' features are flattened and kept when Poles
            // contains the pole or is empty, and their capacity ranges accept the capacity. For
            // example, a group with a null drive name and series {"A"} whose feature has no poles
            // matches series "A" for any drive and pole. No match gives an empty, deferred
            // sequence.
            return this.MotorCurrentFeatures.Where(x => (x.InvSeriesName == null || (x.InvSeriesName != null && x.InvSeriesName == driveSeriesName)) &&
                                                        x.MotorSeriesNames.Contains(motorSeriesName))
                                            .SelectMany(x => x.MotorConditionCurrentFeatures)
                                            .Where(x => (x.Poles.Contains(pole) || !x.Poles.Any()) && x.MotorCapacityRanges.FittingRange(motorCapacity));
        }
        #endregion
    }

    /// <summary>
    /// Current characteristics shared by one or more motor series, tied to one drive series through
    /// InvSeriesName or to all drives when that is null.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MotorCurrentFeature
    {
        public MotorCurrentFeature(IEnumerable<string> motorSeriesNames, string invSeriesName, IEnumerable<MotorConditionCurrentFeature> motorConditionCurrentFeatures)
        {
            MotorSeriesNames = motorSeriesNames;
            InvSeriesName = invSeriesName;
            MotorConditionCurrentFeatures = motorConditionCurrentFeatures;
        }


        [DataMember(Order = 1)]
        public IEnumerable<string> MotorSeriesNames { get; private set; }

        [DataMember(Order = 2)]
        public string InvSeriesName { get; private set; }

        [DataMember(Order = 3)]
        public IEnumerable<MotorConditionCurrentFeature> MotorConditionCurrentFeatures { get; private set; }

        #region 直列化／非直列化

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // get distinct poles
            var poles = this.MotorConditionCurrentFeatures.SelectMany(cf => cf.Poles).Distinct();

            // Collects the distinct poles over all features. For each pole it loads the features
            // that list it plus those with an empty pole list, which apply to every pole. Features
            // with Poles {2,4} and {} give poles 2 and 4, and both features load for pole 2.
            if (poles.Any())
            {
                // listup pattern of pole and sub item
                foreach (var pole in poles)
                {
                    var loadedCurrentFeatures = this.MotorConditionCurrentFeatures.Where(cf => !cf.Poles.Any() || cf.Poles.Contains(pole));

                    // Flattens the capacity ranges of the loaded features that have any.
                    // Duplicates stay, so a range shared by two features is visited twice.
                    var motorCapacityRanges =
                        loadedCurrentFeatures.Where(cf => cf.MotorCapacityRanges.Any())
                                            .SelectMany(cf => cf.MotorCapacityRanges);

                    if (motorCapacityRanges.Any())
                    {
                        foreach (var range in motorCapacityRanges)
                        {
                            // For each range, selects the loaded features with no capacity ranges,
                            // meaning any capacity, or with a range of the same Value.
                            var target =
                                loadedCurrentFeatures.Where(cf => !cf.MotorCapacityRanges.Any() ||
                                                                cf.MotorCapacityRanges.Any(
                                                                    rc => rc.Value == range.Value &&
                                                                            rc.Condition == rc.Condition));
                        }
                    }
                    else
                    {
                    }
                }
            }
            else
            {
                // When no feature lists a pole, the same capacity-range pass runs directly over
                // all features.
                var motorCapacityRanges =
                        this.MotorConditionCurrentFeatures.Where(cf => cf.MotorCapacityRanges.Any())
                                                            .SelectMany(cf => cf.MotorCapacityRanges);

                if (motorCapacityRanges.Any())
                {
                    foreach (var range in motorCapacityRanges)
                    {
                        var target =
                            this.MotorConditionCurrentFeatures.Where(cf => !cf.MotorCapacityRanges.Any() ||
                                                            cf.MotorCapacityRanges.Any(
                                                                rc => rc.Value == range.Value && rc.Condition == rc.Condition));
                    }
                }
                else
                {
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// One current-characteristic entry for a set of poles, capacity ranges and speed or frequency
    /// ranges, with two LinearAppro curves. GetCurrentFeature reads the torque curve. An empty
    /// Poles list matches every pole in GetCurrentFeatures.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MotorConditionCurrentFeature
    {
        public MotorConditionCurrentFeature(IEnumerable<int> poles, RangeConditionList motorCapacityRanges,
            RangeConditionList frequencyRanges, RangeConditionList speedRanges, LinearAppro trqConditionCurrentFeatures, LinearAppro pmConditionCurrentFeatures)
        {
            this.Poles = poles;
            this.MotorCapacityRanges = motorCapacityRanges;
            this.FrequencyRanges = frequencyRanges;
            this.SpeedRanges = speedRanges;
            this.TrqConditionCurrentFeatures = trqConditionCurrentFeatures;
            this.PMConditionCurrentFeatures = pmConditionCurrentFeatures;
        }

        #region メンバ

        [DataMember(Order = 1)]
        public IEnumerable<int> Poles { get; private set; }

        [DataMember(Order = 2)]
        public RangeConditionList MotorCapacityRanges { get; private set; }

        [DataMember(Order = 3)]
        public RangeConditionList FrequencyRanges { get; private set; }

        [DataMember(Order = 4)]
        public RangeConditionList SpeedRanges { get; private set; }

        [DataMember(Order = 5)]
        public LinearAppro TrqConditionCurrentFeatures { get; private set; }

        [DataMember(Order = 6)]
        public LinearAppro PMConditionCurrentFeatures { get; private set; }

        /// <summary>
        /// Returns the first speed range's Value; if there are no speed ranges, the first frequency
        /// range's Value; otherwise 0. With no speed ranges and a first frequency Value of 60, it
        /// gives 60.
        /// </summary>
        public Decimal SplitSpeed
        {
            get
            {
                return SpeedRanges.Any()
                    ? SpeedRanges.First().Value
                    : FrequencyRanges.Any()
                        ? FrequencyRanges.First().Value
                        : 0;
            }
        }
        #endregion 

        #region 直列化／非直列化

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {

        }
        #endregion

        #region 

        /// <summary>
        /// 負荷トルクに対する電流特性値を取得する。
        /// </summary>
        /// <param name="loadTrq"></param>
        /// <returns></returns>
        public decimal GetCurrentFeature(decimal loadTrq)
        {
            // Evaluates the torque curve at the absolute load torque, so -12.5 and 12.5 give the
            // same current. A curve with no plot points returns 0 without calling GetYValue.
            return this.TrqConditionCurrentFeatures.PlotData.Any()
                       ? this.TrqConditionCurrentFeatures.GetYValue(Math.Abs(loadTrq))
                       : 0;
        }
        #endregion
    }
}
