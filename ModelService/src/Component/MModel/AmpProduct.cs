/*
 * Describes one servo amplifier product as a data-contract record and answers capability questions
 * about it. Each query walks DriveSeries and, within each series, its AmpInfos, and returns true
 * as soon as one amplifier matches, so an empty series list answers false. After deserialization,
 * OnDeserialized replaces UnsupportedLoadMechanism with a value derived from ApplicationInfo. The
 * load mechanism names and the servo motor collection must therefore be filled before an
 * AmpProduct is read back.
 */
using GalaSoft.MvvmLight;
using ModelService.Component.MotorDriveSelection;
using SyneRia.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
	/// <summary>
	/// Properties have private setters and are filled either by the constructor or by the
	/// data-contract serializer. The serializer does not run the constructor, so values the
	/// constructor sets, such as GroupType, come from the serialized data when an instance is read
	/// back.
	/// </summary>
	[DataContract(Namespace = "")]
	public class AmpProduct : IDriveProductInfo
	{
		public AmpProduct(
			string name,
			string series,
			CommunicationType comModelSymbol,
			int connectableMotorCount,
			string companyName,
			IEnumerable<string> privateLocale,
			Feature feature,
			bool isSelectableSingle,
			bool isSelectableMulti,
			bool isSelectableMultiAxisDriveUnit,
			bool isSelectableRegenerationConverterJ5,
			bool isSelectableCommonConverter,
			bool isSelectableSimpleConverter,
			bool isSelectableBoostTypeSimpleConverter,
			bool isSelectableMultifunctionConverter,
			IEnumerable<string> unsupportedLoadMechs,
			IEnumerable<AmpSeries> ampSeries,
			bool isCustomDataSheet = false)
		{
			this.Name = name;
			this.Series = series;
			this.CommunicationType = comModelSymbol;
			this.ConnectableMotorCount = connectableMotorCount;
			// The constructor takes no group argument, so every product built this way is tagged
			// Servo.
			this.GroupType = GroupType.Servo;
			this.CompanyName = companyName;
			this.PrivateLocale = privateLocale;
			this.Feature = feature;
			this.IsSelectableSingleAxis = isSelectableSingle;
			this.IsSelectableMultiAxisServoAmplifier = isSelectableMulti;
			this.IsSelectableMultiAxisDriveUnit = isSelectableMultiAxisDriveUnit;
			this.IsSelectableRegenerationConverterJ5 = isSelectableRegenerationConverterJ5;
			this.IsSelectableRegenerationConverter = isSelectableCommonConverter;
			this.IsSelectableSimpleConverter = isSelectableSimpleConverter;
			this.IsSelectableBoostTypeSimpleConverter = isSelectableBoostTypeSimpleConverter;
			this.IsSelectableMultifunctionConverter = isSelectableMultifunctionConverter;
			this.UnsupportedLoadMechanism = unsupportedLoadMechs;
			this.DriveSeries = ampSeries;
			this.IsCustomDataSheet = isCustomDataSheet;
		}

		[DataMember(Order = 1)]
		public string Name { get; private set; }

		[DataMember(Order = 2)]
		public string Series { get; private set; }

		[DataMember(Order = 3)]
		public CommunicationType CommunicationType { get; private set; }

		[DataMember(Order = 4)]
		public int ConnectableMotorCount { get; private set; }

		[DataMember(Order = 5)]
		public GroupType GroupType { get; private set; }

		[DataMember(Order = 6)]
		public string CompanyName { get; private set; }

		[DataMember(Order = 7)]
		public IEnumerable<string> PrivateLocale { get; private set; }

		[DataMember(Order = 8)]
		public Feature Feature { get; private set; }

		[DataMember(Order = 9)]
		public bool IsSelectableSingleAxis { get; private set; }

		[DataMember(Order = 10)]
		public bool IsSelectableMultiAxisServoAmplifier { get; private set; }

		[DataMember(Order = 11)]
		public bool IsSelectableMultiAxisDriveUnit { get; private set; }

		[DataMember(Order = 12)]
		public bool IsSelectableRegenerationConverterJ5 { get; private set; }

		[DataMember(Order = 13)]
		public bool IsSelectableRegenerationConverter { get; private set; }

		[DataMember(Order = 14)]
		public bool IsSelectableSimpleConverter { get; private set; }

		[DataMember(Order = 15)]
		public bool IsSelectableBoostTypeSimpleConverter { get; private set; }

		[DataMember(Order = 16)]
		public bool IsSelectableMultifunctionConverter { get; private set; }

		[DataMember(Order = 17)]
		public IEnumerable<string> UnsupportedLoadMechanism { get; private set; }

		[DataMember(Order = 18)]
		public IEnumerable<AmpSeries> DriveSeries { get; private set; }

		/// <summary>
		/// A read-only view of DriveSeries through the interface type. It has no DataMember, so it
		/// is not serialized and always reflects the current DriveSeries.
		/// </summary>
		public IEnumerable<IDriveSeriesInfo> SeriesList => this.DriveSeries;

		[DataMember(Order = 19)]
		public bool IsCustomDataSheet { get; private set; }

		public bool ContainsPowerSupplyVoltage(int voltage)
		{
			return this.DriveSeries.Any(ds => ds.PowerSupplyVoltage == voltage);
		}

		public bool ContainsCpacitykW(decimal capacity)
		{
			return this.DriveSeries.Any(ds => ds.AmpInfos.Any(amp => amp.Output == capacity));
		}

		public bool ContainsCpacityA(decimal capacity)
		{
			return this.DriveSeries.Any(ds => ds.AmpInfos.Any(amp => amp.RatedCurrent == capacity));
		}

		public bool ContainsRegenerativeOption(string name)
		{
			return this.DriveSeries.Any(ds => ds.AmpInfos.Any(amp => amp.RegenerativeBrakes.Contains(name)));
		}

		public bool ContainsRegenerationConverter(string name)
		{
			return this.DriveSeries.Any(ds => ds.AmpInfos.Any(amp => amp.RegenerativeConverters.Contains(name)));
		}

		public bool ContainsSimpleConverter(string name)
		{
			return this.DriveSeries.Any(ds => ds.AmpInfos.Any(amp => amp.SimpleConverters.Contains(name)));
		}

		public bool CanAcceptAmbientTemperature(int temperature)
		{
			// Both ends are inclusive: with an amplifier range of 0 to 55, temperatures 0 and 55
			// are accepted and 56 is not.
			return this.DriveSeries.Any(ds =>
					ds.AmpInfos.Any(amp => amp.Temperature.LowerValue <= temperature && amp.Temperature.UpperValue >= temperature));
		}

		public bool CanAcceptAltitude(int altitude)
		{
			// An amplifier's Altitude acts as an upper limit: an amplifier rated 1000 accepts 1000
			// or less and rejects 1001.
			return this.DriveSeries.Any(ds => ds.AmpInfos.Any(amp => amp.Altitude >= altitude));
		}

		public bool ContainsCommunicationType(string type)
		{
			return this.CommunicationType.Names.Contains(type);
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			// Collects the distinct amplifier model names across every drive series of this
			// product, used to find the motors that can pair with it.
			var ampModels = this.DriveSeries.SelectMany(ds => ds.AmpInfos.Select(di => di.Name)).Distinct();
			var mechanisms = ApplicationInfo.LoadMechanismNames;
			// Keeps the motor packs where at least one motor lists these amplifier models as
			// applicable. For each such pack, it collects the mechanisms the pack does not mark as
			// unsupported. The union is the set of mechanisms that some compatible motor supports.
			var b = ApplicationInfo.SvMotorCollection
									.Where(mp => mp.MotorSerieses.Any(ms => ms.MotorInfos.Any(mi => mi.ApplicableAmpModels.Contains(ampModels))))
									.SelectMany(mp => mechanisms.Except(mp.UnsupportLoadMechanism)).Distinct();
			// A mechanism counts as unsupported when no compatible motor supports it. With
			// mechanisms A, B and C, a pack unsupporting B and C and another unsupporting only C
			// give the supported set A, B, so the result is C. With no compatible pack, every
			// mechanism ends up unsupported.
			this.UnsupportedLoadMechanism = mechanisms.Except(b).ToArray();
		}
	}
}
