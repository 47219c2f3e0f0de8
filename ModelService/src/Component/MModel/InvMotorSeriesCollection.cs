/*
 * Groups motor series under one product name, with product-level settings and selectability flags.
 * It answers filter questions by searching every motor of every series. Each Contains or CanAccept
 * method returns true as soon as one series, or one motor in one series, matches. The answer
 * therefore tells whether some product in the group fits the value, not whether all of them do.
 */
using ModelService.Component.MotorDriveSelection;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    [DataContract(Namespace = "")]
    public class InvMotorSeriesCollection : IMotorProductInfo
    {
        /// <summary>
        /// This shorter form sets only the name and the series list. Every other member keeps its
        /// default: false flags, null strings and sequences, and default enum values.
        /// </summary>
        public InvMotorSeriesCollection(
            string name,
            IEnumerable<InvMotorSeries> invMotorSeriesInfoList)
        {
            this.Name = name;
            this.InvMotorSeriesInfoList = invMotorSeriesInfoList;
        }

        public InvMotorSeriesCollection(
            string name,
            MotorType motorType,
            GroupType groupType,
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
            IEnumerable<string> unsupportLoadMechanism,
            IEnumerable<InvMotorSeries> invMotorSeriesInfoList,
            bool isCustomDataSheet = false)
        {
            this.Name = name;
            this.MotorType = motorType;
            this.GroupType = groupType;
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
            this.UnsupportLoadMechanism = unsupportLoadMechanism;
            this.InvMotorSeriesInfoList = invMotorSeriesInfoList;
            this.IsCustomDataSheet = isCustomDataSheet;
        }

        /// <summary>
        /// The Order values fix the element order of the serialized form, so data written in a
        /// different order won't read back the same.
        /// </summary>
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
        public IEnumerable<InvMotorSeries> InvMotorSeriesInfoList { get; private set; }

        public IEnumerable<IMotorSeriesInfo> SeriesList => this.InvMotorSeriesInfoList;

        [DataMember(Order = 17)]
        public bool IsCustomDataSheet { get; private set; }

        /// <summary>
        /// Uses exact decimal equality against each motor's Output, which is its Capacity. Decimal
        /// comparison ignores trailing zeros, so 1.5 matches 1.50.
        /// </summary>
        public bool ContainsCpacitykW(decimal capacity)
        {
            return this.InvMotorSeriesInfoList.Any(ms => ms.InvMotorInfos.Any(motor => motor.Output == capacity));
        }

        /// <summary>
        /// Compares the rated current from each motor's detail record, so every motor searched must
        /// have found that record.
        /// </summary>
        public bool ContainsCpacityA(decimal capacity)
        {
            return this.InvMotorSeriesInfoList.Any(ms => ms.InvMotorInfos.Any(motor => motor.RatedCurrent == capacity));
        }

        /// <summary>
        /// Compares the three-place RatedDispTorque, so 4.777 matches a motor whose torque is
        /// 4.77707, while 4.7771 does not.
        /// </summary>
        public bool ContainsCpacityNm(decimal capacity)
        {
            return this.InvMotorSeriesInfoList.Any(ms => ms.InvMotorInfos.Any(motor => motor.RatedDispTorque == capacity));
        }

        /// <summary>
        /// Returns false for any value.
        /// </summary>
        public bool ContainsCpacityN(decimal capacity)
        {
            return false;
        }

        public bool ContainsNominalGearRatio(string ratio)
        {
            // Collects the gear-ratio lists that MotorMassGearInfo returns for each motor name and
            // compares the ratio strings exactly with the one given.
            return this.InvMotorSeriesInfoList.Any(ms => ms.InvMotorInfos.SelectMany(inv => ApplicationInfo.MotorMassGearInfo.GetGearRatioList(inv.Name)).Any(nominalRatio => nominalRatio == ratio));
        }

        public bool CanAcceptAmbientTemperature(int temperature)
        {
            // The bounds are inclusive: a motor rated -10 to 40 accepts -10 and 40 but not 41.
            // Motors with no Temperature are skipped rather than failing.
            return this.InvMotorSeriesInfoList.Any(ms => ms.InvMotorInfos.Any(motor =>
            motor.Temperature != null &&
           (motor.Temperature.LowerValue <= temperature && motor.Temperature.UpperValue >= temperature)));
        }

        public bool CanAcceptAltitude(int altitude)
        {
            // Series with a null or empty Altitude are skipped. Otherwise the stored text is
            // parsed, and int.Parse throws FormatException if it isn't an integer. The parsed
            // value must be at least the one requested, so "1000" accepts 1000 but not 1001.
            return this.InvMotorSeriesInfoList.Any(ms =>
                                                            !string.IsNullOrEmpty(ms.Altitude) && int.Parse(ms.Altitude) >= altitude);
        }
    }
}
