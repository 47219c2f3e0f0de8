/*
 * Extension methods that query and narrow a catalog of drive products, which hold series that in
 * turn hold individual drive entries. Lookups walk product to series to drive with SelectMany and
 * match on voltage, torque-up and converter flags, and the value getters flatten the same path
 * into distinct ascending lists. Each Filtering method takes and returns a series sequence, so
 * callers chain them: an empty criterion passes the input through, and otherwise each series is
 * rebuilt with only its matching drives and series left empty are dropped. All queries are
 * deferred LINQ and run only when the caller enumerates the result. String helpers splice a
 * communication suffix into hyphenated series names or strip it out.
 */
using ModelService.Component.Project;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// The class holds no fields of its own, so every result depends only on the arguments passed
    /// in.
    /// </summary>
    public static class DriveInfoHelper
    {
        /// <summary>
        /// Flattens every product's series and returns the one series that matches all four keys.
        /// SingleOrDefault returns default when nothing matches and throws
        /// InvalidOperationException when two or more match, so the catalog must keep this key
        /// combination unique.
        /// </summary>
        public static AmpSeries GetServoAmpSeries(this IEnumerable<AmpProduct> ampCollection, string seriesName, int powerSupplyVoltage, bool isTrqUp, bool isConnectedToBoostTypeSimpleconveter)
        {
            return ampCollection.SelectMany(ac => ac.DriveSeries).SingleOrDefault(ds => ds.AmpSeriesName == seriesName && ds.PowerSupplyVoltage == powerSupplyVoltage && ds.IsTorqUp == isTrqUp && ds.IsConnectedToBoostTypeSimpleconveter == isConnectedToBoostTypeSimpleconveter);
        }

        /// <summary>
        /// Unlike GetServoAmpSeries, this ignores the series name. It pools the drive entries of
        /// every series matching voltage, torque-up and boost-converter flag, then picks the entry
        /// whose Name equals typeName. A type name that appears in two matching series therefore
        /// makes SingleOrDefault throw.
        /// </summary>
        public static AmpInfo GetServoAmpInfo(this IEnumerable<AmpProduct> ampCollection, string typeName, int powerSupplyVoltage, bool isTrqUp, bool isConnectedToBoostTypeSimpleconveter)
        {
            return ampCollection.SelectMany(ac => ac.DriveSeries).Where(ds => ds.PowerSupplyVoltage == powerSupplyVoltage && ds.IsTorqUp == isTrqUp && ds.IsConnectedToBoostTypeSimpleconveter == isConnectedToBoostTypeSimpleconveter).SelectMany(ms => ms.AmpInfos).SingleOrDefault(m => m.Name == typeName);
        }

        /// <summary>
        /// Matches on NameWithoutModelSymbol rather than Name and ignores the boost-converter flag,
        /// so several entries sharing a base name across series can come back; an empty sequence
        /// means none matched.
        /// </summary>
        public static IEnumerable<AmpInfo> GetDifferentTypeServoAmpInfoList(this IEnumerable<AmpProduct> ampCollection, string baseName, int powerSupplyVoltage, bool isTrqUp)
        {
            return ampCollection.SelectMany(ac => ac.DriveSeries).Where(ds => ds.PowerSupplyVoltage == powerSupplyVoltage && ds.IsTorqUp == isTrqUp).SelectMany(ms => ms.AmpInfos).Where(m => m.NameWithoutModelSymbol == baseName);
        }

        /// <summary>
        /// Duplicates collapse and the order is ascending: series voltages 400, 200, 200 give 200,
        /// 400.
        /// </summary>
        public static IEnumerable<int> GetPowerSupplyVoltages(this IEnumerable<AmpProduct> ampCollection)
        {
            return ampCollection.SelectMany(ac => ac.DriveSeries).Select(ds => ds.PowerSupplyVoltage).Distinct().OrderBy(v => v);
        }

        /// <summary>
        /// Output of every drive entry in every series, deduplicated and ascending.
        /// </summary>
        public static IEnumerable<decimal> GetOutputs(this IEnumerable<AmpProduct> ampCollection)
        {
            return ampCollection.SelectMany(ac => ac.DriveSeries).SelectMany(ds => ds.AmpInfos).Select(a => a.Output).Distinct().OrderBy(v => v);
        }
        /// <summary>
        /// Same flattening as GetOutputs, applied to RatedCurrent.
        /// </summary>
        public static IEnumerable<decimal> GetRatedCurrents(this IEnumerable<AmpProduct> ampCollection)
        {
            return ampCollection.SelectMany(ac => ac.DriveSeries).SelectMany(ds => ds.AmpInfos).Select(a => a.RatedCurrent).Distinct().OrderBy(v => v);
        }

        /// <summary>
        /// Both ends of every drive's temperature range go into one list. Ranges 0 to 55 and -10 to
        /// 55 yield -10, 0, 55, so the result holds range bounds, not every value between them.
        /// </summary>
        public static IEnumerable<int> GetTemperatures(this IEnumerable<AmpProduct> ampCollection)
        {
            var upper = ampCollection.SelectMany(ac => ac.DriveSeries).SelectMany(ds => ds.AmpInfos).Select(a => a.Temperature.UpperValue);
            var lower = ampCollection.SelectMany(ac => ac.DriveSeries).SelectMany(ds => ds.AmpInfos).Select(a => a.Temperature.LowerValue);
            return upper.Concat(lower).Distinct().OrderBy(v => v);
        }
        /// <summary>
        /// Altitude of every drive entry, deduplicated and ascending.
        /// </summary>
        public static IEnumerable<int> GetAltitudes(this IEnumerable<AmpProduct> ampCollection)
        {
            return ampCollection.SelectMany(ac => ac.DriveSeries).SelectMany(ds => ds.AmpInfos).Select(a => a.Altitude).Distinct().OrderBy(v => v);
        }

        /// <summary>
        /// Names come from each product's CommunicationType rather than from its series, sorted
        /// with the default string comparer.
        /// </summary>
        public static IEnumerable<string> GetCommunicationTypes(this IEnumerable<AmpProduct> ampCollection)
        {
            return ampCollection.SelectMany(ac => ac.CommunicationType.Names).Distinct().OrderBy(v => v);
        }

        /// <summary>
        /// Reports whether another product clashes with target, either by product name or by
        /// sharing at least one drive entry name. Target itself is skipped by the != comparison, so
        /// a product already in the collection is not its own duplicate.
        /// </summary>
        public static bool IsDuplicate(this IEnumerable<AmpProduct> ampCollection, AmpProduct target)
        {
            var seriesName = target.Name;
            // Left deferred, so this query is walked again for every entry tested in the Any
            // below.
            var modelNames = target.DriveSeries.SelectMany(ds => ds.AmpInfos).Select(a => a.Name).Distinct();
            return ampCollection.Where(ac => ac != target).Any(ac => ac.Name == seriesName || ac.DriveSeries.Any(ds => ds.AmpInfos.Any(a => modelNames.Contains(a.Name))));
        }

        /// <summary>
        /// Narrows in three stages: collections whose Series equals driveTypeName, then their
        /// series with matching voltage and rating, then the one drive whose name, motor, output,
        /// motor capacity and rating all match. An empty MotorPoles list accepts any pole: poles
        /// {4} rejects 6, while poles {} accepts 6. More than one match makes SingleOrDefault
        /// throw.
        /// </summary>
        public static InvDriveInfo GetInverterInfo(this IEnumerable<InvDriveSeriesCollection> inverterCollection, string driveTypeName, decimal driveCapacity, string motorTypeName, decimal motorCapacity, int pole, int powerSupplyVoltage, MultipleRating multipleRating)
        {
            return inverterCollection
                .Where(idsc => idsc.Series == driveTypeName)
                .SelectMany(idc => idc.InvDriveSeriesInfoList)
                .Where(idcs => idcs.PowerSupplyVoltage == powerSupplyVoltage && idcs.MultipleRating == multipleRating)
                .SelectMany(idi => idi.InvDriveInfos)
                .SingleOrDefault(idis => idis.Name == driveTypeName && idis.MotorName == motorTypeName && idis.Output == driveCapacity && idis.MotorCapacity == motorCapacity && (idis.MotorPoles.Count() == 0 || idis.MotorPoles.Contains(pole)) && idis.MultipleRating == multipleRating);
        }

        /// <summary>
        /// Looks up a product by series. Returns default when it is absent and throws
        /// InvalidOperationException when two products share the series.
        /// </summary>
        public static IDriveProductInfo GetDriveProduct(this IEnumerable<IDriveProductInfo> driveCollection, string seriesName)
        {
            return driveCollection.SingleOrDefault(dp => dp.Series == seriesName);
        }

        /// <summary>
        /// Keeps series whose voltage is in filter. Unlike the other Filtering methods, an empty
        /// filter here removes every series instead of passing them through.
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringVoltage(this IEnumerable<IDriveSeriesInfo> driveSeries, IEnumerable<int> filter)
        {
            return driveSeries.Where(ms => filter.Contains(ms.PowerSupplyVoltage));
        }

        /// <summary>
        /// Casts each element to AmpSeries, so the input must hold only servo series. Keeps those
        /// whose boost-converter flag equals the group's IsBoostTypeSimpleConverter.
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringBoostPowerSupply(this IEnumerable<IDriveSeriesInfo> driveSeries, GroupCategory groupCategory)
        {
            return driveSeries.Where(ms => ((AmpSeries)ms).IsConnectedToBoostTypeSimpleconveter == groupCategory.IsBoostTypeSimpleConverter);
        }

        /// <summary>
        /// Passes the input through when either sequence is empty. Otherwise every element must be
        /// an AmpSeries, and a filter of {true, false} keeps every series.
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringTorqueUp(this IEnumerable<IDriveSeriesInfo> driveSeries, IEnumerable<bool> filter)
        {
            if (!filter.Any() || !driveSeries.Any()) { return driveSeries; }
            return driveSeries.Cast<AmpSeries>().Where(ms => filter.Contains(ms.IsTorqUp));
        }

        /// <summary>
        /// 定格出力を複数選択した場合のフィルタリングを行います。
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringRatedOutput(this IEnumerable<IDriveSeriesInfo> driveSeries, IEnumerable<decimal> filter)
        {
            // An empty filter means nothing was selected, so the input passes through unchanged;
            // the Any check on driveSeries also guards the First call below.
            if (!filter.Any() || !driveSeries.Any()) { return driveSeries; }

            // The first element's type picks the branch for the whole sequence, so servo and
            // inverter series must not be mixed: Cast fails, when enumerated, on the first element
            // of the other type.
            if (driveSeries.First() is AmpSeries)
            {
                return FilteringRatedOutputSv(driveSeries.Cast<AmpSeries>(), filter);
            }
            else
            {
                return FilteringRatedOutputInv(driveSeries.Cast<InvDriveSeries>(), filter);
            }
        }

        /// <summary>
        /// Each series goes through UpdateAmpInfos with only the drives whose Output is in filter,
        /// and series with no drives left are dropped. For example, filter {1.5} over drives 1.5
        /// and 2.0 keeps one drive, and over 2.0 alone it drops the series.
        /// </summary>
        private static IEnumerable<IDriveSeriesInfo> FilteringRatedOutputSv(this IEnumerable<AmpSeries> ampSeries, IEnumerable<decimal> filter)
          => ampSeries.Select(ds => ds.UpdateAmpInfos(ds.AmpInfos.Where(drv => filter.Contains(drv.Output))))
          .Where(ds => ds.AmpInfos.Any());

        /// <summary>
        /// Inverter series are rebuilt through the constructor, copying name, rating, voltage,
        /// altitude and priority and supplying the filtered drives, so this method does not alter
        /// the input series objects.
        /// </summary>
        private static IEnumerable<IDriveSeriesInfo> FilteringRatedOutputInv(this IEnumerable<InvDriveSeries> invSeries, IEnumerable<decimal> filter)
          => invSeries.Select(ds => new InvDriveSeries(ds.SeriesName, ds.MultipleRating, ds.PowerSupplyVoltage, ds.Altitude, ds.PriorityCollection, ds.InvDriveInfos.Where(drv => filter.Contains(drv.Output))))
          .Where(ds => ds.InvDriveInfos.Any());

        /// <summary>
        /// 定格電流を複数選択した場合のフィルタリングを行います。
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringRatedCurrent(this IEnumerable<IDriveSeriesInfo> driveSeries, IEnumerable<decimal> filter)
        {
            // Same pass-through and type-dispatch rules as FilteringRatedOutput, but matching
            // RatedCurrent.
            if (!filter.Any() || !driveSeries.Any()) { return driveSeries; }
            if (driveSeries.First() is AmpSeries)
            {
                return FilteringRatedCurrentSv(driveSeries.Cast<AmpSeries>(), filter);
            }
            else
            {
                return FilteringRatedCurrentInv(driveSeries.Cast<InvDriveSeries>(), filter);
            }
        }

        /// <summary>
        /// Keeps servo drives whose RatedCurrent equals a selected value exactly; decimal equality
        /// means 2.0 and 2.00 match.
        /// </summary>
        private static IEnumerable<IDriveSeriesInfo> FilteringRatedCurrentSv(this IEnumerable<AmpSeries> ampSeries, IEnumerable<decimal> filter)
            => ampSeries.Select(ds => ds.UpdateAmpInfos(ds.AmpInfos.Where(drv => filter.Contains(drv.RatedCurrent))))
            .Where(ds => ds.AmpInfos.Any());

        /// <summary>
        /// Inverter counterpart: one new series per input, holding only matching drives.
        /// </summary>
        private static IEnumerable<IDriveSeriesInfo> FilteringRatedCurrentInv(this IEnumerable<InvDriveSeries> invSeries, IEnumerable<decimal> filter)
            => invSeries.Select(ds => new InvDriveSeries(ds.SeriesName, ds.MultipleRating, ds.PowerSupplyVoltage, ds.Altitude, ds.PriorityCollection, ds.InvDriveInfos.Where(drv => filter.Contains(drv.RatedCurrent))))
            .Where(ds => ds.InvDriveInfos.Any());


        /// <summary>
        /// 回生抵抗器を複数選択した場合のフィルタリングを行います。
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringRegenerativeResistor(this IEnumerable<IDriveSeriesInfo> driveSeries, IEnumerable<string> filter)
        {
            // A drive qualifies when any of its listed resistor names is selected, so selections
            // combine as OR, and a drive that lists none never qualifies.
            if (!filter.Any() || !driveSeries.Any()) { return driveSeries; }

            if (driveSeries.First() is AmpSeries)
            {
                return FilteringRegenerativeResistorSv(driveSeries.Cast<AmpSeries>(), filter);
            }
            else
            {
                return FilteringRegenerativeResistorInv(driveSeries.Cast<InvDriveSeries>(), filter);
            }
        }

        /// <summary>
        /// The servo side reads RegenerativeBrakes.
        /// </summary>
        private static IEnumerable<IDriveSeriesInfo> FilteringRegenerativeResistorSv(this IEnumerable<AmpSeries> ampSeries, IEnumerable<string> filter)
            => ampSeries.Select(ds => ds.UpdateAmpInfos(ds.AmpInfos.Where(drv => drv.RegenerativeBrakes.Any(rb => filter.Contains(rb)))))
            .Where(ds => ds.AmpInfos.Any());

        /// <summary>
        /// The inverter side reads RegenerativeOptionNames, the same list the power-regeneration
        /// and multifunction filters test.
        /// </summary>
        private static IEnumerable<IDriveSeriesInfo> FilteringRegenerativeResistorInv(this IEnumerable<InvDriveSeries> invSeries, IEnumerable<string> filter)
            => invSeries.Select(ds => new InvDriveSeries(ds.SeriesName, ds.MultipleRating, ds.PowerSupplyVoltage, ds.Altitude, ds.PriorityCollection, ds.InvDriveInfos.Where(drv => drv.RegenerativeOptionNames.Any(ro => filter.Contains(ro)))))
            .Where(ds => ds.InvDriveInfos.Any());

        /// <summary>
        /// Same structure as the resistor filter; for servo series it tests RegenerativeConverters.
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringPowerRegenerativeConverter(this IEnumerable<IDriveSeriesInfo> driveSeries, IEnumerable<string> filter)
        {
            if (!filter.Any() || !driveSeries.Any()) { return driveSeries; }

            if (driveSeries.First() is AmpSeries)
            {
                return FilteringPowerRegenerativeConverterSv(driveSeries.Cast<AmpSeries>(), filter);
            }
            else
            {
                return FilteringPowerRegenerativeConverterInv(driveSeries.Cast<InvDriveSeries>(), filter);
            }
        }

        private static IEnumerable<IDriveSeriesInfo> FilteringPowerRegenerativeConverterSv(this IEnumerable<AmpSeries> ampSeries, IEnumerable<string> filter)
            => ampSeries.Select(ds => ds.UpdateAmpInfos(ds.AmpInfos.Where(drv => drv.RegenerativeConverters.Any(rb => filter.Contains(rb)))))
            .Where(ds => ds.AmpInfos.Any());

        /// <summary>
        /// Tests RegenerativeOptionNames exactly as FilteringRegenerativeResistorInv does, so for
        /// inverter series both filters give the same result for the same selection.
        /// </summary>
        private static IEnumerable<IDriveSeriesInfo> FilteringPowerRegenerativeConverterInv(this IEnumerable<InvDriveSeries> invSeries, IEnumerable<string> filter)
            => invSeries.Select(ds => new InvDriveSeries(ds.SeriesName, ds.MultipleRating, ds.PowerSupplyVoltage, ds.Altitude, ds.PriorityCollection, ds.InvDriveInfos.Where(drv => drv.RegenerativeOptionNames.Any(ro => filter.Contains(ro)))))
            .Where(ds => ds.InvDriveInfos.Any());

        /// <summary>
        /// Servo-only. After the pass-through check, every element is cast to AmpSeries, and a
        /// drive must list at least one selected simple converter.
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringSimpleConverter(this IEnumerable<IDriveSeriesInfo> driveSeries, IEnumerable<string> filter)
        {
            if (!filter.Any() || !driveSeries.Any()) { return driveSeries; }
            return driveSeries.Cast<AmpSeries>().Select(ds => ds.UpdateAmpInfos(ds.AmpInfos.Where(drv => drv.SimpleConverters.Any(rb => filter.Contains(rb))))).Where(ds => ds.AmpInfos.Any());

        }

        /// <summary>
        /// 多機能コンバータをフィルタリングを行います。
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringMultifunctionConverter(this IEnumerable<IDriveSeriesInfo> driveSeries, IEnumerable<string> filter, IEnumerable<MultifunctionConverterInfo> infos, GroupCategory groupCategory)
        {
            // Multifunction-converter groups with nothing selected are still narrowed: only
            // inverter drives whose option names include PeripheralHelper.SeriesNameFRXC remain.
            // This branch runs before the emptiness check and casts every element to
            // InvDriveSeries.
            if (groupCategory.Type == MultiAxisType.MultifunctionConverter && !filter.Any())
            {
                return driveSeries.Cast<InvDriveSeries>().Select(ds => new InvDriveSeries(ds.SeriesName, ds.MultipleRating,
                    ds.PowerSupplyVoltage, ds.Altitude, ds.PriorityCollection,
                    ds.InvDriveInfos.Where(drv => drv.RegenerativeOptionNames.Contains(PeripheralHelper.SeriesNameFRXC)))).Where(ds => ds.InvDriveInfos.Any());
            }

            // From here on, filter is non-empty. It only gates the step, since the matching below
            // uses infos.
            if (!filter.Any() || !driveSeries.Any()) { return driveSeries; }

            // Servo series have no multifunction-converter check, so a non-empty selection removes
            // them all.
            if (driveSeries.First() is AmpSeries)
            {
                return Enumerable.Empty<IDriveSeriesInfo>();
            }
            else
            {
                // Whether a drive stays is decided by its ContainsAvailableMultifunctionConverter
                // check against infos.
                return driveSeries.Cast<InvDriveSeries>().Select(ds => new InvDriveSeries(ds.SeriesName, ds.MultipleRating,
                    ds.PowerSupplyVoltage, ds.Altitude, ds.PriorityCollection, ds.InvDriveInfos.Where(drv => drv.ContainsAvailableMultifunctionConverter(infos))))
                    .Where(ds => ds.InvDriveInfos.Any());
            }
        }

        /// <summary>
        /// 制御方式でフィルタリングを行います。
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringControlMethod(this IDriveProductInfo driveSeries, IEnumerable<string> filter)
        {
            // Works on one product rather than on its series: all series are kept or none are, so
            // the call decides whether the product as a whole fits.
            if (!filter.Any()) { return driveSeries.SeriesList; }
            // The product is kept when any of its communication type names was selected.
            if (driveSeries.CommunicationType.Names.Any(com => filter.Contains(com)))
            {
                return driveSeries.SeriesList;
            }
            else
            {
                return Enumerable.Empty<IDriveSeriesInfo>();
            }
        }

        /// <summary>
        /// 耐水で絞り込みます
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringWaterproof(this IEnumerable<IDriveSeriesInfo> driveSeries, int filter)
        {

            // Zero means no requirement; any other level keeps drives rated at or above it.
            if (filter == 0 || !driveSeries.Any()) { return driveSeries; }

            if (driveSeries.First() is AmpSeries)
            {
                return FilteringWaterproofSv(driveSeries.Cast<AmpSeries>(), filter);
            }
            else
            {
                return FilteringWaterproofInv(driveSeries.Cast<InvDriveSeries>(), filter);
            }

        }

        /// <summary>
        /// Example: filter 4 keeps servo drives with Waterproof 4 or 5 and drops one rated 3.
        /// </summary>
        private static IEnumerable<IDriveSeriesInfo> FilteringWaterproofSv(this IEnumerable<AmpSeries> ampSeries, int filter)
            => ampSeries.Select(ds => ds.UpdateAmpInfos(ds.AmpInfos.Where(drv => drv.Waterproof >= filter)))
            .Where(ds => ds.AmpInfos.Any());

        /// <summary>
        /// Inverter ratings are text. Null or empty values drop the drive, others go through
        /// int.Parse, and !(x &lt; filter) keeps x &gt;= filter, so a non-empty value must be
        /// integer text.
        /// </summary>
        private static IEnumerable<IDriveSeriesInfo> FilteringWaterproofInv(this IEnumerable<InvDriveSeries> invSeries, int filter)
            => invSeries.Select(ds => new InvDriveSeries(ds.SeriesName, ds.MultipleRating, ds.PowerSupplyVoltage, ds.Altitude, ds.PriorityCollection, ds.InvDriveInfos.Where(drv => !string.IsNullOrEmpty(drv.Waterproof) && !(int.Parse(drv.Waterproof) < filter))))
            .Where(ds => ds.InvDriveInfos.Any());

        /// <summary>
        /// 耐塵で絞り込みます
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringDustproof(this IEnumerable<IDriveSeriesInfo> driveSeries, int filter)
        {
            // Zero means no requirement, as in FilteringWaterproof, with the same type dispatch.
            if (filter == 0 || !driveSeries.Any()) { return driveSeries; }

            if (driveSeries.First() is AmpSeries)
            {
                return FilteringDustproofSv(driveSeries.Cast<AmpSeries>(), filter);
            }
            else
            {
                return FilteringDustproofInv(driveSeries.Cast<InvDriveSeries>(), filter);
            }
        }

        private static IEnumerable<IDriveSeriesInfo> FilteringDustproofSv(this IEnumerable<AmpSeries> ampSeries, int filter)
            => ampSeries.Select(ds => ds.UpdateAmpInfos(ds.AmpInfos.Where(drv => drv.Dustproof >= filter)))
            .Where(ds => ds.AmpInfos.Any());

        /// <summary>
        /// Same text handling as waterproof: a drive with a missing rating is dropped.
        /// </summary>
        private static IEnumerable<IDriveSeriesInfo> FilteringDustproofInv(this IEnumerable<InvDriveSeries> invSeries, int filter)
            => invSeries.Select(ds => new InvDriveSeries(ds.SeriesName, ds.MultipleRating, ds.PowerSupplyVoltage, ds.Altitude, ds.PriorityCollection, ds.InvDriveInfos.Where(drv => !string.IsNullOrEmpty(drv.Dustproof) && !(int.Parse(drv.Dustproof) < filter))))
            .Where(ds => ds.InvDriveInfos.Any());

        /// <summary>
        /// 使用温度でフィルタリングを行います。
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringTemperature(this IEnumerable<IDriveSeriesInfo> driveSeries, int? filter)
        {

            // Null means no temperature was chosen. Otherwise a drive stays when the value lies
            // inside its range, with both ends inclusive.
            if (!filter.HasValue || !driveSeries.Any()) { return driveSeries; }

            if (driveSeries.First() is AmpSeries)
            {
                return FilteringTemperatureSv(driveSeries.Cast<AmpSeries>(), filter);
            }
            else
            {
                return FilteringTemperatureInv(driveSeries.Cast<InvDriveSeries>(), filter);

            }
        }
        /// <summary>
        /// With filter 55, a drive rated -10 to 55 stays and one rated 0 to 50 goes. Filter always
        /// has a value here because the caller checked HasValue.
        /// </summary>
        private static IEnumerable<IDriveSeriesInfo> FilteringTemperatureSv(this IEnumerable<AmpSeries> ampSeries, int? filter)
            => ampSeries.Select(ds => ds.UpdateAmpInfos(ds.AmpInfos.Where(drv => drv.Temperature.LowerValue <= filter && drv.Temperature.UpperValue >= filter)))
            .Where(ds => ds.AmpInfos.Any());

        /// <summary>
        /// Drives without a Temperature object are dropped rather than treated as unlimited.
        /// </summary>
        private static IEnumerable<IDriveSeriesInfo> FilteringTemperatureInv(this IEnumerable<InvDriveSeries> invSeries, int? filter)
            => invSeries.Select(ds => new InvDriveSeries(ds.SeriesName, ds.MultipleRating, ds.PowerSupplyVoltage, ds.Altitude, ds.PriorityCollection, ds.InvDriveInfos.Where(drv => (drv.Temperature != null && drv.Temperature.LowerValue <= filter && drv.Temperature.UpperValue >= filter))))
            .Where(ds => ds.InvDriveInfos.Any());


        /// <summary>
        /// 使用標高でフィルタリングを行います。
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringAltitude(this IEnumerable<IDriveSeriesInfo> driveSeries, int? filter)
        {

            // Null means no altitude was chosen; otherwise a drive or series stays when its
            // altitude is at least the chosen value.
            if (!filter.HasValue || !driveSeries.Any()) { return driveSeries; }

            if (driveSeries.First() is AmpSeries)
            {
                return FilteringAltitudeSv(driveSeries.Cast<AmpSeries>(), filter);
            }
            else
            {
                return FilteringAltitudeInv(driveSeries.Cast<InvDriveSeries>(), filter);
            }
        }

        /// <summary>
        /// Example: filter 1000 keeps servo drives rated 1000 or 2000 and drops one rated 500.
        /// </summary>
        private static IEnumerable<IDriveSeriesInfo> FilteringAltitudeSv(this IEnumerable<AmpSeries> ampSeries, int? filter)
            => ampSeries.Select(ds => ds.UpdateAmpInfos(ds.AmpInfos.Where(drv => drv.Altitude >= filter)))
            .Where(ds => ds.AmpInfos.Any());

        /// <summary>
        /// Inverter altitude sits on the series, not on drives, so series are kept or dropped whole
        /// and not rebuilt. An empty altitude string drops the series.
        /// </summary>
        private static IEnumerable<IDriveSeriesInfo> FilteringAltitudeInv(this IEnumerable<InvDriveSeries> invSeries, int? filter)
            => invSeries.Where(ds => !string.IsNullOrEmpty(ds.Altitude) && (int.Parse(ds.Altitude) >= filter));


        /// <summary>
        /// 複次定格タイプで絞り込みます
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringMultipleRating(this IEnumerable<IDriveSeriesInfo> driveSeries, IEnumerable<string> filter)
        {
            // No emptiness check on driveSeries is needed, since Cast and Where yield nothing for
            // an empty input. Every element must be an InvDriveSeries, matched by the ToString of
            // its MultipleRating.
            if (!filter.Any()) { return driveSeries; }
            return driveSeries.Cast<InvDriveSeries>().Where(ds => filter.Contains(ds.MultipleRating.ToString()));
        }

        /// <summary>
        /// Series overload: each inverter drive is kept when any of its ControlMethods prints as a
        /// selected name, so selection strings must match the ToString form.
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringControlMethod(this IEnumerable<IDriveSeriesInfo> driveSeries, IEnumerable<string> filter)
        {
            if (!filter.Any()) { return driveSeries; }

            return driveSeries.Cast<InvDriveSeries>()
                .Select(ds => new InvDriveSeries(ds.SeriesName, ds.MultipleRating,
                        ds.PowerSupplyVoltage, ds.Altitude, ds.PriorityCollection,
                        ds.InvDriveInfos.Where(drv => drv.ControlMethods.Any(cm => filter.Contains(cm.ToString())))))
                      .Where(ds => ds.InvDriveInfos.Any());
        }

        /// <summary>
        /// Keeps inverter drives that list any selected PMTrqBoosts value; the input must hold
        /// inverter series.
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringPMTrqBoost(this IEnumerable<IDriveSeriesInfo> driveSeries, IEnumerable<int> filter)
        {
            if (!filter.Any()) { return driveSeries; }

            return driveSeries.Cast<InvDriveSeries>()
                .Select(ds => new InvDriveSeries(ds.SeriesName, ds.MultipleRating,
                        ds.PowerSupplyVoltage, ds.Altitude, ds.PriorityCollection,
                        ds.InvDriveInfos.Where(drv => drv.PMTrqBoosts.Any(tb => filter.Contains(tb)))))
                      .Where(ds => ds.InvDriveInfos.Any());
        }

        /// <summary>
        /// Rejects two fixed combinations outright: any series name containing MR-J5 with
        /// temperature 60 and altitude 2000, or containing MR-JET with 55 and 2000. Because
        /// &amp;&amp; binds tighter than ||, each trio is its own alternative. A match empties the
        /// whole result, including series with other names.
        /// </summary>
        public static IEnumerable<IDriveSeriesInfo> FilteringTemperatureAndAltitude(this IEnumerable<IDriveSeriesInfo> driveSeries, int? temperature, int? altitude)
        {
            if (driveSeries.Any(a => a.SeriesName.Contains("MR-J5")) && temperature.HasValue && temperature.Value == 60 && altitude.HasValue && altitude.Value == 2000 ||
                driveSeries.Any(a => a.SeriesName.Contains("MR-JET")) && temperature.HasValue && temperature.Value == 55 && altitude.HasValue && altitude.Value == 2000)
            {
                return Enumerable.Empty<IDriveSeriesInfo>();
            }
            else
            {
                return driveSeries;
            }
        }

        /// <summary>
        /// ユーザ情報にて
        /// サポートされているドライブ情報のアクセサ
        /// </summary>
        public static IEnumerable<T> GetSupportedDrives<T>(this IEnumerable<T> products, string mechanismName, CultureInfo locale, Project.GroupCategory category) where T : IDriveProductInfo
            => products.FilteringSupportedMechanism(mechanismName).FilteringSupportedLocale(locale.Name).FilteringAxisGroupType(category, mechanismName);

        /// <summary>
        /// ログインユーザの情報からシークレットで使用できるものを取得します。
        /// </summary>
        public static IEnumerable<T> GetValidatedSecretDrives<T>(this IEnumerable<T> products, IEnumerable<T> supported, string mechanismName, CultureInfo locale, Project.GroupCategory category, IEnumerable<string> validModels) where T : IDriveProductInfo
          => products.FilteringSupportedMechanism(mechanismName).FilteringUnsupportedLocale(locale.Name).FilteringAxisGroupType(category, mechanismName).Where(mc => !supported.Any(a => a.Series == mc.Series))
          .Where(mc => validModels.Contains(mc.Series));

        /// <summary>
        /// ログインユーザの情報からシークレットで使用できないものを取得します。
        /// </summary>
        public static IEnumerable<T> GetInvalidatedSecretDrives<T>(this IEnumerable<T> products, CultureInfo locale, IEnumerable<string> validModels) where T : IDriveProductInfo
        {
            // Products whose PrivateLocale lacks the locale. Left deferred, so it is re-run for
            // every candidate checked below.
            var supported = products.FilteringSupportedLocale(locale.Name);
            // Result: products private to the locale whose series no non-private product shares
            // and whose series is not in validModels. Mechanism and axis type are not checked
            // here, while GetValidatedSecretDrives keeps the validModels ones instead.
            return products.FilteringUnsupportedLocale(locale.Name).Where(mc => !supported.Any(a => a.Series == mc.Series))
                .Where(mc => !validModels.Contains(mc.Series));
        }

        /// <summary>
        /// Drops products that list mechanismName among their unsupported mechanisms.
        /// </summary>
        private static IEnumerable<T> FilteringSupportedMechanism<T>(this IEnumerable<T> products, string mechanismName) where T : IDriveProductInfo
          => products.Where(p => !p.UnsupportedLoadMechanism.Contains(mechanismName));

        /// <summary>
        /// Exact complement of FilteringUnsupportedLocale: for a given culture name, every product
        /// lands in exactly one of the two.
        /// </summary>
        private static IEnumerable<T> FilteringSupportedLocale<T>(this IEnumerable<T> products, string cultureName) where T : IDriveProductInfo
          => products.Where(p => !p.PrivateLocale.Contains(cultureName));

        /// <summary>
        /// Keeps only products whose PrivateLocale contains the culture name.
        /// </summary>
        private static IEnumerable<T> FilteringUnsupportedLocale<T>(this IEnumerable<T> products, string cultureName) where T : IDriveProductInfo
          => products.Where(p => p.PrivateLocale.Contains(cultureName));

        /// <summary>
        /// Maps the group's axis type to the selectability flags a product must carry; unknown
        /// types fall to default and keep every product.
        /// </summary>
        private static IEnumerable<T> FilteringAxisGroupType<T>(this IEnumerable<T> products, Project.GroupCategory category, string mechanismName) where T : IDriveProductInfo
        {
            switch (category.Type)
            {
                case Project.MultiAxisType.MultiAxisServoAmp:
                    // Multi-axis servo products are narrowed further according to the parent
                    // converter type.
                    var base1 = products.Where(p => p.IsSelectableMultiAxisServoAmplifier);
                    if (category.ParentType == Project.ParentType.SimpleConverter)
                    {
                        return base1.Where(p => p.IsSelectableSimpleConverter);
                    }
                    else if (category.ParentType == Project.ParentType.BoostTypeSimpleConverter)
                    {
                        // The comparison uses the enum's ToString name, so mechanismName must use
                        // that exact spelling; for LinearServo nothing is returned.
                        if (mechanismName == Mechanism.MechanismType.LinearServo.ToString())
                        {
                            return Enumerable.Empty<T>();
                        }
                        return base1.Where(p => p.IsSelectableBoostTypeSimpleConverter);
                    }
                    else
                    {
                        return base1;
                    }
                case Project.MultiAxisType.MultiAxisDriveUnit:
                    // Drive units need both flags, while the J5 converter case below takes
                    // products with the J5 flag but without the drive-unit flag, so the two cases
                    // never share a product.
                    return products
                        .Where(p => p.IsSelectableRegenerationConverterJ5)
                        .Where(p => p.IsSelectableMultiAxisDriveUnit);
                case Project.MultiAxisType.PowerRegenerationConverterJ5:
                    return products
                        .Where(p => p.IsSelectableRegenerationConverterJ5)
                        .Where(p => !p.IsSelectableMultiAxisDriveUnit);
                case Project.MultiAxisType.PowerRegenerationCommonConverter:
                    return products.Where(p => p.IsSelectableRegenerationConverter);
                case Project.MultiAxisType.None:
                case Project.MultiAxisType.NotCommonBus:
                    // Single-axis and non-common-bus groups both require the single-axis flag.
                    return products.Where(p => p.IsSelectableSingleAxis);
                case Project.MultiAxisType.SimpleConverter:
                    // Excludes products also selectable as multi-axis servo amps; those are
                    // reached through the MultiAxisServoAmp case with a SimpleConverter parent
                    // instead.
                    return products.Where(p => p.IsSelectableSimpleConverter)
                        .Where(p => !p.IsSelectableMultiAxisServoAmplifier);
                case Project.MultiAxisType.BoostTypeSimpleConverter:
                    // Same LinearServo exclusion as the multi-axis branch.
                    if (mechanismName == Mechanism.MechanismType.LinearServo.ToString())
                    {
                        return Enumerable.Empty<T>();
                    }
                    return products.Where(p => p.IsSelectableBoostTypeSimpleConverter)
                        .Where(p => !p.IsSelectableMultiAxisServoAmplifier);
                case Project.MultiAxisType.MultifunctionConverter:
                    return products.Where(p => p.IsSelectableMultifunctionConverter);
                default:
                    return products;
            }
        }

        /// <summary>
        /// 通信タイプをドライブ名に反映させたシリーズ名を取得します
        /// </summary>
        public static string GetDriveSeriesNameWithCommunication(string seriesName, string communicationType)
        {
            // Example: "A-B-C" with "X" becomes "A-BX-C", and "A-B" with "X" becomes "A-BX". A
            // name with no hyphen or with more than two yields an empty string.
            string[] list = seriesName.Split('-');
            if (list.Length == 3)
            {
                //マルチ系
                return list[0] + "-" + list[1] + communicationType + "-" + list[2];
            }
            else if (list.Length == 2)
            {
                //現状、MDSのみ
                return seriesName + communicationType;

            }
            else { return string.Empty; }
        }
        /// <summary>
        /// 通信タイプをドライブ名から除外したシリーズ名を取得します
        /// </summary>
        public static string GetDriveSeriesNameWithoutCommunication(string seriesName, string communicationType)
        {
            string[] list = seriesName.Split('-');
            // An empty communicationType returns the name untouched. Otherwise, whole hyphen
            // segments equal to communicationType without its leading hyphens are removed, so
            // "A-B-X" with "-X" gives "A-B", while a suffix glued to a segment, as in "A-BX",
            // stays.
            return communicationType.Length == 0 ? seriesName : string.Join("-", list.Where(splitType => splitType != communicationType.TrimStart('-')));
        }

        public static string GetSpecialTypeOfModelType(string driveTypeName)
        {
            // Example: "A-B-C" gives "-C"; a two-part name or any other shape gives an empty
            // string.
            string[] list = driveTypeName.Split('-');
            if (list.Length == 3)
            {
                return "-" + list[2];
            }
            else if (list.Length == 2)
            {
                return string.Empty;
            }
            else { return string.Empty; }
        }
    }
}
