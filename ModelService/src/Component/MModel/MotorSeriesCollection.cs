/*
 * Describes one motor product line: its name, type, group, company, locale and feature data, and
 * flags for the amplifier and converter setups it can be chosen for. It also lists the load
 * mechanisms it does not support, and its motor series. Properties are serialized through the
 * DataContract attributes in the given member order. The query methods answer filter questions by
 * scanning every motor of every series with Any, so they return false when there are no series or
 * no motors.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ModelService.Component.MotorDriveSelection;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// The empty Namespace keeps serialized names free of a namespace; DataMember Order fixes
    /// member order from 1 to 17.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MotorSeriesCollection : IMotorProductInfo
    {
        /// <summary>
        /// Only name and series are set; all other properties keep their default values, so every
        /// flag reads false.
        /// </summary>
        public MotorSeriesCollection(string name, IEnumerable<MotorSeriesAbs> motorSerieses)
        {
            Name = name;
            MotorSerieses = motorSerieses;
        }

        /// <summary>
        /// isSelectableCommon is stored in IsSelectableRegenerationConverter and isSelectableSimple
        /// in IsSelectableSimpleConverter; isCustomDataSheet defaults to false.
        /// </summary>
        public MotorSeriesCollection(
            string name, MotorType motorType, GroupType groupType, string companyName, IEnumerable<string> privateLocale,
            Feature feature, bool isSelectableSingle, bool isSelectableMultiAxis, bool isSelectableMultiAxisDriveUnit, bool isSelectableRegenerationConverterJ5,
            bool isSelectableCommon, bool isSelectableSimple, bool isSelectableBoostTypeSimpleConverter, bool isSelectableMultifunctionConverter, IEnumerable<string> unsupportMech,
            IEnumerable<MotorSeriesAbs> motorSerieses, bool isCustomDataSheet = false)
        {
            Name = name;
            MotorType = motorType;
            GroupType = groupType;
            CompanyName = companyName;
            PrivateLocale = privateLocale;
            Feature = feature;
            IsSelectableSingleAxis = isSelectableSingle;
            IsSelectableMultiAxisServoAmp = isSelectableMultiAxis;
            IsSelectableMultiAxisDriveUnit = isSelectableMultiAxisDriveUnit;
            IsSelectableRegenerationConverterJ5 = isSelectableRegenerationConverterJ5;
            IsSelectableRegenerationConverter = isSelectableCommon;
            IsSelectableSimpleConverter = isSelectableSimple;
            IsSelectableBoostTypeSimpleConverter = isSelectableBoostTypeSimpleConverter;
            IsSelectableMultifunctionConverter = isSelectableMultifunctionConverter;
            UnsupportLoadMechanism = unsupportMech;
            MotorSerieses = motorSerieses;
            IsCustomDataSheet = isCustomDataSheet;
        }

        [DataMember(Order = 1)]
        public string Name { get; private set; }

        [DataMember(Order = 2)]
        public MotorType MotorType { get; private set; }

        [DataMember(Order = 3)]
        public GroupType GroupType { get; private set; }

        [DataMember(Order = 4)]
        public string CompanyName { get; private set; }

        [DataMember(Order = 5)]
        public IEnumerable<string> PrivateLocale { get; private set; }

        [DataMember(Order = 6)]
        public Feature Feature { get; private set; }

        [DataMember(Order = 7)]
        public bool IsSelectableSingleAxis { get; private set; }

        [DataMember(Order = 8)]
        public bool IsSelectableMultiAxisServoAmp { get; private set; }

        [DataMember(Order = 9)]
        public bool IsSelectableMultiAxisDriveUnit { get; private set; }

        [DataMember(Order = 10)]
        public bool IsSelectableRegenerationConverterJ5 { get; private set; }

        [DataMember(Order = 11)]
        public bool IsSelectableRegenerationConverter { get; private set; }

        [DataMember(Order = 12)]
        public bool IsSelectableSimpleConverter { get; private set; }

        [DataMember(Order = 13)]
        public bool IsSelectableBoostTypeSimpleConverter { get; private set; }

        [DataMember(Order = 14)]
        public bool IsSelectableMultifunctionConverter { get; private set; }

        [DataMember(Order = 15)]
        public IEnumerable<string> UnsupportLoadMechanism { get; private set; }

        [DataMember(Order = 16)]
        public IEnumerable<MotorSeriesAbs> MotorSerieses { get; private set; }

        /// <summary>
        /// Exposes MotorSerieses through the IMotorSeriesInfo element type; it carries no
        /// DataMember, so it is not serialized on its own.
        /// </summary>
        public IEnumerable<IMotorSeriesInfo> SeriesList
        {
            get { return MotorSerieses; }
        }

        [DataMember(Order = 17)]
        public bool IsCustomDataSheet { get; private set; }

        /// <summary>
        /// True when any motor's Output equals capacity; decimal equality compares value, so 1.5
        /// matches 1.50.
        /// </summary>
        public bool ContainsCpacitykW(decimal capacity)
        {
            return MotorSerieses.Any(ms => ms.MotorInfos.Any(motor => motor.Output == capacity));
        }

        public bool ContainsCpacityA(decimal capacity)
        {
            return MotorSerieses.Any(ms => ms.MotorInfos.Any(motor => motor.RatedCurrent == capacity));
        }

        public bool ContainsCpacityNm(decimal capacity)
        {
            return MotorSerieses.Any(ms => ms.MotorInfos.Any(motor => motor.RatedTorque == capacity));
        }

        /// <summary>
        /// Cast throws InvalidCastException on the first motor that is not a LinearMotorInfo, so
        /// every motor reached before a match must be one.
        /// </summary>
        public bool ContainsCpacityN(decimal capacity)
        {
            return MotorSerieses.Any(ms => ms.MotorInfos.Cast<LinearMotorInfo>().Any(motor => motor.RatedThrust == capacity));
        }

        /// <summary>
        /// Casts every motor it reaches to RotateMotorInfo. It is true when any reducer series of
        /// any motor reports the ratio.
        /// </summary>
        public bool ContainsNominalGearRatio(string ratio)
        {
            return MotorSerieses.Any(ms => ms.MotorInfos.Cast<RotateMotorInfo>().Any(motor => motor.ReducerSerieses.Any(gs => gs.ContainsNominalGearRatio(ratio))));
        }

        /// <summary>
        /// Accepts a temperature inside the motor's range, with both ends included: for a range of
        /// 0 to 40, 0 and 40 pass while -1 and 41 fail.
        /// </summary>
        public bool CanAcceptAmbientTemperature(int temperature)
        {
            return MotorSerieses.Any(ms => ms.MotorInfos.Any(motor => motor.Temperature.LowerValue <= temperature && !(motor.Temperature.UpperValue < temperature)));
        }

        /// <summary>
        /// Motor altitude acts as an upper limit: a motor rated for 1000 accepts 1000 or less and
        /// rejects 1001.
        /// </summary>
        public bool CanAcceptAltitude(int altitude)
        {
            return MotorSerieses.Any(ms => ms.MotorInfos.Any(motor => motor.Altitude >= altitude));
        }
    }
}
