/*
 * Static and extension helpers for choosing peripheral converters. They expose fixed series-name
 * strings and filter converter lists by the models the user selected. They also test whether a
 * series clashes with another in its collection. FilteringMultifunctionConverter chains five
 * private filters, and each of the four list-valued filters treats an empty selection as no
 * restriction. All filtering is deferred LINQ, so results are computed only when enumerated and
 * are recomputed on each enumeration.
 */
using SyneRia.Core;
using SyneRia.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Component.MModel {
    public static class PeripheralHelper {
        /// <summary>
        /// Each getter returns the same literal, so comparing these against series names with == is
        /// a plain string comparison.
        /// </summary>
        public static string SeriesNameMRCV {
            get { return "MR-CV"; }
        }

        public static string SeriesNameMRCM {
            get { return "MR-CM"; }
        }

        public static string SeriesNameMRCR {
            get { return "MR-CR"; }
        }

        public static string SeriesNameFRXC {
            get { return "FR-XC"; }
        }
        public static string SeriesNameMTRC {
            get { return "MT-RC"; }
        }
        public static string SeriesNameFRHC2 {
            get { return "FR-HC2"; }
        }

        /// <summary>
        /// An empty selectedModels leaves the list unchanged; otherwise only items whose name(item)
        /// appears in it are kept. Example: selection {"A"} over items named A, B and A keeps both
        /// As.
        /// </summary>
        public static IEnumerable<T> FilteringConverter<T>(this IEnumerable<T> converters, Func<T, string> name, IEnumerable<string> selectedModels) {
            if (selectedModels.Any()) {
                return converters.Where(ci => selectedModels.Contains(name(ci)));
            } else {
                return converters;
            }
        }

        /// <summary>
        /// The target is skipped by the != test, so calling this on the collection that holds the
        /// target does not flag it against itself. A clash is either another series with the same
        /// Name whose Voltages contains the target's Voltages, or any series sharing at least one
        /// product Name, regardless of its series name.
        /// </summary>
        public static bool IsDuplicate(this IEnumerable<RegenerativeOptionSeries> regenerativeOptionSeries, RegenerativeOptionSeries target) {
            var seriesName = target.Name;
            var voltages = target.Voltages;
            var modelNames = target.RegenerativeOptionInfos.Select(r => r.Name).Distinct();
            return regenerativeOptionSeries.Where(rs => rs != target)
                .Any(rs => ((rs.Name == seriesName && rs.Voltages.Contains(voltages))
                        || rs.RegenerativeOptionInfos.Any(r => modelNames.Contains(r.Name)))
                );
        }

        /// <summary>
        /// CommonConverterSeries defines no operator overload, so != here is a reference
        /// comparison: an equal-looking copy of the target still counts as another series. Volt
        /// must match exactly. Example: series "X" at 200 and series "Y" at 400 that both list
        /// product "P" are duplicates.
        /// </summary>
        public static bool IsDuplicate(this IEnumerable<CommonConverterSeries> commonConverterSeries, CommonConverterSeries target) {
            var seriesName = target.Name;
            var volt = target.Volt;
            var modelNames = target.Select(r => r.Name).Distinct();
            return commonConverterSeries.Where(rs => rs != target)
                .Any(rs => ((rs.Name == seriesName && rs.Volt == volt)
                        || rs.Any(r => modelNames.Contains(r.Name)))
                );
        }

        /// <summary>
        /// Same rule as the common-converter overload. A name and volt match or any shared product
        /// name makes it a duplicate, and only the target's own reference is excluded.
        /// </summary>
        public static bool IsDuplicate(this IEnumerable<SimpleConverterSeries> simpleConverterSeries, SimpleConverterSeries target) {
            var seriesName = target.Name;
            var volt = target.Volt;
            var modelNames = target.Select(r => r.Name).Distinct();
            return simpleConverterSeries.Where(rs => rs != target)
                .Any(rs => ((rs.Name == seriesName && rs.Volt == volt)
                        || rs.Any(r => modelNames.Contains(r.Name)))
                );
        }

        /// <summary>
        /// Filters run in this order: model name, connection mode, harmonic suppression,
        /// temperature rating, supply voltage. The voltage filter has no empty-means-all escape, so
        /// it applies whenever the list is non-empty.
        /// </summary>
        public static IEnumerable<MultifunctionConverterInfo> FilteringMultifunctionConverter(
            this IEnumerable<MultifunctionConverterInfo> converterList,
            IEnumerable<string> selectedModel,
            IEnumerable<string> connectionMode,
            IEnumerable<string> harmonicSuppression,
            IEnumerable<string> temperatureDerating,
            decimal lowerVoltage,
            decimal upperVoltage) {
            return
                converterList
                    .FilteringModel(selectedModel)
                    .FrilteringConnectionMode(connectionMode)
                    .FrilteringHarmonicSuppression(harmonicSuppression)
                    .FrilteringTemperatureDerating(temperatureDerating)
                    .FrilteringPowerSupplyVoltage(lowerVoltage, upperVoltage);
        }

        /// <summary>
        /// A converter passes if any selected string equals either its Name or its AlternativeName.
        /// </summary>
        private static IEnumerable<MultifunctionConverterInfo> FilteringModel(this IEnumerable<MultifunctionConverterInfo> converterList, IEnumerable<string> filter) {
            if (!filter.Any() || !converterList.Any()) {
                return converterList;
            }
            return converterList.Where(converter => filter.Any(f => f == converter.Name || f == converter.AlternativeName));
        }

        /// <summary>
        /// The selection holds mode keys rather than enum names. Common-bus regeneration and
        /// harmonic-suppression converters both pass under "CommonBusRegenerationMode", and
        /// power-regeneration converters pass under "PowerRegenerationMode2". A converter with any
        /// other function is dropped once the selection is non-empty.
        /// </summary>
        private static IEnumerable<MultifunctionConverterInfo> FrilteringConnectionMode(this IEnumerable<MultifunctionConverterInfo> converterList, IEnumerable<string> filter) {
            if (!filter.Any() || !converterList.Any()) {
                return converterList;
            }
            return converterList.Where(converter => {
                if (converter.SelectionCondition.Function == ConverterFunction.CommonBusRegeneration || converter.SelectionCondition.Function == ConverterFunction.HarmonicSuppression) {
                    return filter.Contains("CommonBusRegenerationMode");
                } else if (converter.SelectionCondition.Function == ConverterFunction.PowerRegeneration) {
                    return filter.Contains("PowerRegenerationMode2");
                } else {
                    return false;
                }
            });
        }

        /// <summary>
        /// The selection holds the strings "true" and/or "false". "true" keeps harmonic-suppression
        /// converters, and "false" keeps common-bus and power regeneration converters. Selecting
        /// both keeps all three kinds, and other functions are always dropped here.
        /// </summary>
        private static IEnumerable<MultifunctionConverterInfo> FrilteringHarmonicSuppression(this IEnumerable<MultifunctionConverterInfo> converterList, IEnumerable<string> filter) {
            if (!filter.Any() || !converterList.Any()) {
                return converterList;
            }
            return converterList.Where(converter => {
                if (converter.SelectionCondition.Function == ConverterFunction.HarmonicSuppression) {
                    return filter.Contains("true");
                } else if (converter.SelectionCondition.Function == ConverterFunction.CommonBusRegeneration || converter.SelectionCondition.Function == ConverterFunction.PowerRegeneration) {
                    return filter.Contains("false");
                } else {
                    return false;
                }
            });
        }

        /// <summary>
        /// Only the 40℃ and 50℃ ratings are matched, by the literal keys "40℃Rating" and
        /// "50℃Rating". A converter with any other derating value is excluded whenever the
        /// selection is non-empty.
        /// </summary>
        private static IEnumerable<MultifunctionConverterInfo> FrilteringTemperatureDerating(this IEnumerable<MultifunctionConverterInfo> converterList, IEnumerable<string> filter) {
            if (!filter.Any() || !converterList.Any()) {
                return converterList;
            }
            return converterList.Where(converter => {
                if (converter.SelectionCondition.TemperatureDerating == TemperatureDerating.DegreeCelsius40) {
                    return filter.Contains("40℃Rating");
                } else if (converter.SelectionCondition.TemperatureDerating == TemperatureDerating.DegreeCelsius50) {
                    return filter.Contains("50℃Rating");
                } else {
                    return false;
                }
            });
        }

        /// <summary>
        /// The rated range must cover the requested range: the rated lower limit must not exceed the
        /// lower value and the rated upper limit must be at least the upper value. Example: limits
        /// 200 and 240 keep a converter rated 200 to 240 and drop one rated up to 220.
        /// </summary>
        private static IEnumerable<MultifunctionConverterInfo> FrilteringPowerSupplyVoltage(this IEnumerable<MultifunctionConverterInfo> converterList, decimal lowerVoltage, decimal upperVoltage) {
            if (!converterList.Any()) {
                return converterList;
            }
            // Both limits are cast to decimal before comparing. A converter rated exactly at the
            // requested bounds passes, because both comparisons are inclusive.
            return converterList.Where(converter => (decimal)converter.RatedVoltage.LowerLimit <= lowerVoltage && (decimal)converter.RatedVoltage.UpperLimit >= upperVoltage);
        }


    }
}
