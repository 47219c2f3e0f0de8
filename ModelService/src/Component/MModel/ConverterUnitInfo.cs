/*
 * Wraps the converter unit list so that it can be enumerated and queried for the full converter
 * name of a drive and motor combination.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    [DataContract(Namespace = "")]
    public class ConverterUnitInfo : IEnumerable<ConverterUnit>
    {
        public ConverterUnitInfo(IEnumerable<ConverterUnit> converterUnits)
        {
            ConverterUnits = converterUnits;
        }

        [DataMember]
        private IEnumerable<ConverterUnit> ConverterUnits { get; set; }

        public IEnumerator<ConverterUnit> GetEnumerator() => ConverterUnits.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Builds the name from the first matching unit's ConverterUnitType followed by the
        /// capacity type of the row whose motor and drive capacities both equal the arguments; for
        /// example, type X with capacity type Y gives XY.
        /// </summary>
        public string GetConverterUnitName(string invSeriesName, int volt, MultipleRating multipleRating, decimal motorCapa, decimal driveCapa)
        {
            var conditionConverter = from converter in ConverterUnits
                                     where converter.InvSeriesName == invSeriesName
                                     where converter.Volt == volt
                                     where converter.MultipleRated == multipleRating
                                     select converter;
            var converterType = conditionConverter.FirstOrDefault()?.ConverterUnitType ?? string.Empty;
            // Rows are gathered from every unit that matches series, voltage and rating, and
            // SingleOrDefault throws if two of them carry the same capacity pair.
            var converterCurrent = conditionConverter?.SelectMany(x => x.CapacityConditionConverterCurrents)
                .SingleOrDefault(x => x.MotorCapacity == motorCapa && x.DrvCapacity == driveCapa)?.ConverterCapacityType ?? string.Empty;

            // Without a capacity match the result is empty, even when a converter type was found.
            if (string.IsNullOrEmpty(converterCurrent))
            {
                return string.Empty;
            }

            return converterType + converterCurrent;
        }
    }
}
