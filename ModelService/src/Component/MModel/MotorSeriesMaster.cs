/*
 * Defines the serialized series master data. MotorSeriesMaster is one catalogue record per series.
 * It holds the rating settings that MotorSeriesInfo reads, the voltage and pole combinations, the
 * product-level settings and selectability flags also found on InvMotorSeriesCollection, and its
 * detail records. VoltConditionMotorInfo pairs one supported voltage with its poles.
 * MotorSeriesDetailInfo wraps the detail records and picks a motor's CAD link collection by series
 * name and capacity range.
 */
using ModelService.Component.MotorDriveSelection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    [DataContract(Namespace = "")]
    public class MotorSeriesMaster
    {
        /// <summary>
        /// Every argument is stored as given, with no checks. isMultipleRated goes to
        /// IsMultipleRatedFreq and details goes to DetailInfos.
        /// </summary>
        public MotorSeriesMaster(
            string motorSeriesName,
            MotorType motorType,
            string protectionLevel,
            IEnumerable<string> installations,
            string axisDirection,
            ReducerType reducerType,
            MotorRatedType ratedType,
            decimal motorRatedFrequency,
            decimal motorRatedSpeed,
            bool isMultipleRated,
            IEnumerable<string> unsupportLocals,
            IEnumerable<VoltConditionMotorInfo> voltConditionMotorInfos,
            GroupType groupType,
            PriorityCollection priorityCollection,
            string companyName,
            IEnumerable<string> privateLocale,
            Feature feature,
            bool isSelectableSingleAxis,
            bool isSelectableMultiAxisServoAmp,
            bool isSelectableMultiAxisDriveUnit,
            bool isSelectableRegenerationConverterJ5,
            bool isSelectableRegenerationConverter,
            bool isSelectableSimpleConverter,
            bool isSelectableBoostTypeSimpleConverter,
            bool isSelectableMultifunctionConverter,
            IEnumerable<MotorSeriesDetailMaster> details)
        {
            this.MotorSeriesName = motorSeriesName;
            this.MotorType = motorType;
            this.ProtectionLevel = protectionLevel;
            this.Installations = installations;
            this.AxisDirection = axisDirection;
            this.ReducerType = reducerType;
            this.RatedType = ratedType;
            this.MotorRatedFrequency = motorRatedFrequency;
            this.MotorRatedSpeed = motorRatedSpeed;
            this.IsMultipleRatedFreq = isMultipleRated;
            this.UnSupportLocals = unsupportLocals;
            this.VoltConditionMotorInfos = voltConditionMotorInfos;
            this.GroupType = groupType;
            this.PriorityCollection = priorityCollection;
            this.CompanyName = companyName;
            this.PrivateLocale = privateLocale;
            this.Feature = feature;
            this.IsSelectableSingleAxis = isSelectableSingleAxis;
            this.IsSelectableMultiAxisServoAmp = isSelectableMultiAxisServoAmp;
            this.IsSelectableMultiAxisDriveUnit = isSelectableMultiAxisDriveUnit;
            this.IsSelectableRegenerationConverterJ5 = isSelectableRegenerationConverterJ5;
            this.IsSelectableRegenerationConverter = isSelectableRegenerationConverter;
            this.IsSelectableSimpleConverter = isSelectableSimpleConverter;
            this.IsSelectableBoostTypeSimpleConverter = isSelectableBoostTypeSimpleConverter;
            this.IsSelectableMultifunctionConverter = isSelectableMultifunctionConverter;
            this.DetailInfos = details;
        }

        /// <summary>
        /// MotorSeriesName is the key that MotorSeriesInfo and MotorSeriesDetailInfo compare with
        /// InvMotorInfo.Name. Within MotorSeriesInfo it must be unique, because those lookups use
        /// Single. The Order values 1 to 26 fix the serialized element order.
        /// </summary>
        [DataMember(Order = 1)]
        public string MotorSeriesName { get; private set; }

        [DataMember(Order = 2)]
        public MotorType MotorType { get; private set; }

        [DataMember(Order = 3)]
        public string ProtectionLevel { get; private set; }

        [DataMember(Order = 4)]
        public IEnumerable<string> Installations { get; private set; }

        [DataMember(Order = 5)]
        public string AxisDirection { get; private set; }

        [DataMember(Order = 6)]
        public ReducerType ReducerType { get; private set; }

        /// <summary>
        /// RatedType decides which rating gives the speed. When it is Hz, MotorSeriesInfo derives
        /// rated speed from MotorRatedFrequency and the pole count; otherwise it returns
        /// MotorRatedSpeed directly. GetRatedFreq reads MotorRatedFrequency either way, so both
        /// values should be filled.
        /// </summary>
        [DataMember(Order = 7)]
        public MotorRatedType RatedType { get; private set; }

        [DataMember(Order = 8)]
        public decimal MotorRatedFrequency { get; private set; }

        [DataMember(Order = 9)]
        public decimal MotorRatedSpeed { get; private set; }

        [DataMember(Order = 10)]
        public bool IsMultipleRatedFreq { get; private set; }

        [DataMember(Order = 11)]
        public IEnumerable<string> UnSupportLocals { get; private set; }

        /// <summary>
        /// Each entry's poles are added to MotorSeriesInfo.PoleList.
        /// </summary>
        [DataMember(Order = 12)]
        public IEnumerable<VoltConditionMotorInfo> VoltConditionMotorInfos { get; private set; }

        [DataMember(Order = 13)]
        public GroupType GroupType { get; private set; }

        [DataMember(Order = 14)]
        public PriorityCollection PriorityCollection { get; private set; }

        [DataMember(Order = 15)]
        public string CompanyName { get; private set; }

        [DataMember(Order = 16)]
        public IEnumerable<string> PrivateLocale { get; private set; }

        [DataMember(Order = 17)]
        public Feature Feature { get; private set; }

        [DataMember(Order = 18)]
        public bool IsSelectableSingleAxis { get; private set; }

        [DataMember(Order = 19)]
        public bool IsSelectableMultiAxisServoAmp { get; private set; }

        [DataMember(Order = 20)]
        public bool IsSelectableMultiAxisDriveUnit { get; private set; }

        [DataMember(Order = 21)]
        public bool IsSelectableRegenerationConverterJ5 { get; private set; }

        [DataMember(Order = 22)]
        public bool IsSelectableRegenerationConverter { get; private set; }

        [DataMember(Order = 23)]
        public bool IsSelectableSimpleConverter { get; private set; }

        [DataMember(Order = 24)]
        public bool IsSelectableBoostTypeSimpleConverter { get; private set; }

        [DataMember(Order = 25)]
        public bool IsSelectableMultifunctionConverter { get; private set; }

        /// <summary>
        /// These are the same kind of records that MotorSeriesDetailInfo searches for CAD links.
        /// </summary>
        [DataMember(Order = 26)]
        public IEnumerable<MotorSeriesDetailMaster> DetailInfos { get; private set; }

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }
    }

    /// <summary>
    /// Pairs one supported supply voltage with the pole counts offered at it.
    /// </summary>
    [DataContract(Namespace = "")]
    public class VoltConditionMotorInfo
    {
        [DataMember(Order = 1)]
        public int SupportVolt { get; private set; }

        /// <summary>
        /// Poles may repeat across entries and series, and PoleList removes the duplicates.
        /// </summary>
        [DataMember(Order = 2)]
        public IEnumerable<int> SupportPoles { get; private set; }

        public VoltConditionMotorInfo(int supportVolt, IEnumerable<int> supportPoles)
        {
            this.SupportVolt = supportVolt;
            this.SupportPoles = supportPoles;
        }

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }
    }

    /// <summary>
    /// Wraps the detail records. Unlike in MotorSeriesInfo, a series name may appear in several
    /// records here, as long as their capacity ranges keep them apart.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MotorSeriesDetailInfo : IEnumerable<MotorSeriesDetailMaster>
    {
        public MotorSeriesDetailInfo(IEnumerable<MotorSeriesDetailMaster> motorSeriesDetailCollection)
        {
            this.MotorSeriesDetailCollection = motorSeriesDetailCollection;
        }

        /// <summary>
        /// Private but marked DataMember, so it is still serialized while callers can only
        /// enumerate it.
        /// </summary>
        [DataMember]
        private IEnumerable<MotorSeriesDetailMaster> MotorSeriesDetailCollection { get; set; }

        public IEnumerator<MotorSeriesDetailMaster> GetEnumerator() => this.MotorSeriesDetailCollection.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();

        /// <summary>
        /// Needs exactly one record with the motor's name whose capacity range fits the motor's
        /// Capacity. No record, or two overlapping ranges, makes Single throw.
        /// </summary>
        public CadUrlLinkCollection GetCadUrlLinkCollection(InvMotorInfo invMotorInfo)
            => this.MotorSeriesDetailCollection.Single(x => x.MotorSeriesName == invMotorInfo.Name && x.MotorCapacityRanges.FittingRange(invMotorInfo.Capacity)).CadUrlLinkCollection;

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }
    }
}
