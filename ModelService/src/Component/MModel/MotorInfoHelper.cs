/*
 * Looks up, lists, filters and formats motor catalog data through static extension methods over
 * motor series collections, series lists and motor product lists. The lookup methods find one
 * series or motor by exact field matches. The Get* methods flatten the catalog into distinct,
 * ascending option values. The Filtering* methods are meant to be chained: each one returns its
 * input unchanged when its filter is empty, zero or null. Otherwise it picks a rotary, linear or
 * inverter variant from the type of the first series, narrows each series' motor list, and drops
 * series that end up with no motors. All results are deferred LINQ queries, so every later Any,
 * First or loop runs the whole chain again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SyneRia;
using SyneRia.Extensions;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// Holds no state: every member is static and reads only its arguments. Many filters inspect
    /// only the first element to choose a branch, or cast every element to one concrete type, so a
    /// sequence passed to them should hold series of a single concrete kind.
    /// </summary>
    public static class MotorInfoHelper
    {
        // IMotorSeriesInfo
        public static bool IsServo(this IMotorSeriesInfo motorSeriesInfo)
        {
            // True for MotorSeriesAbs and any type derived from it; any other IMotorSeriesInfo
            // implementation gives false, and so does a null reference, because the is test fails
            // on null.
            return motorSeriesInfo is MotorSeriesAbs;
        }
        /// <summary>
        /// Returns the series that passes every exact match on name, supply voltage, voltage
        /// category, torque-up flag and boost-converter flag, also passes the cooling-method test,
        /// and lists a motor named typeName. Returns null when no series qualifies. SingleOrDefault
        /// throws InvalidOperationException when two such series both list that motor name.
        /// </summary>
        public static MotorSeriesAbs GetServoMotorSeries(this IEnumerable<MotorSeriesCollection> motorCollection, string seriesName, string typeName, int powerSupplyVoltage, 
            int voltageCategory, bool isTrqUp, string coolingMethod, bool isConnectedToBoostTypeSimpleconveter)
        {
            return motorCollection.SelectMany(msc => msc.MotorSerieses).Where(ms => ms.MotorSeriesName == seriesName && ms.PowerSupplyVoltage == powerSupplyVoltage
                && ms.VoltageCategory == voltageCategory && ms.IsTorqUp == isTrqUp && ms.IsConnectedToBoostTypeSimpleconveter == isConnectedToBoostTypeSimpleconveter)
                .Where(ms => ms.IsMatchCoolingMethod(coolingMethod)).SingleOrDefault(ms =>ms.MotorInfos.Any(m => m.Name == typeName));
        }
        /// <summary>
        /// Finds one motor across all collections without knowing its series, matching the series
        /// on voltage, category, torque-up and boost flags and the motor on name and drive model. A
        /// second, looser search runs only when the first finds nothing.
        /// </summary>
        public static MotorInfoAbs GetServoMotorInfo(this IEnumerable<MotorSeriesCollection> motorCollection, string typeName, int powerSupplyVoltage, int voltageCategory, 
            bool isTrqUp, string coolingMethod, string driveTypeName, bool isUseGear, bool isConnectedToBoostTypeSimpleconveter)
        {
            // The first pass also requires the cooling-method match and looks the drive name up in
            // ApplicableAmpModels. More than one matching motor makes SingleOrDefault throw
            // InvalidOperationException instead of returning null.
            MotorInfoAbs mia = motorCollection.SelectMany(msc => msc.MotorSerieses)
                .Where(ms => ms.PowerSupplyVoltage == powerSupplyVoltage && ms.VoltageCategory == voltageCategory && ms.IsTorqUp == isTrqUp && ms.IsConnectedToBoostTypeSimpleconveter == isConnectedToBoostTypeSimpleconveter)
                .Where(ms => ms.IsMatchCoolingMethod(coolingMethod))
                .SelectMany(ms => ms.MotorInfos)
                .SingleOrDefault(ms => ms.Name == typeName && ms.ApplicableAmpModels.Contains(driveTypeName));

            // The fallback needs all three: no match so far, a geared selection, and a type name
            // that fits the pattern (a fixed prefix, then K or S, then T, anything, and a final
            // W). Otherwise mia stays null.
            if (mia == null && isUseGear && Regex.IsMatch(typeName, @"^HK-(K|S)T.*W$"))
            {
                // Differs from the first pass in two ways: it skips the cooling-method test and it
                // searches AllApplicableAmpModels instead of ApplicableAmpModels. The same
                // single-match rule applies.
                mia = motorCollection.SelectMany(msc => msc.MotorSerieses)
                .Where(ms => ms.PowerSupplyVoltage == powerSupplyVoltage && ms.VoltageCategory == voltageCategory && ms.IsTorqUp == isTrqUp && ms.IsConnectedToBoostTypeSimpleconveter == isConnectedToBoostTypeSimpleconveter)
                .SelectMany(ms => ms.MotorInfos)
                .SingleOrDefault(ms => ms.Name == typeName && ms.AllApplicableAmpModels.Contains(driveTypeName));
            }

            return mia;
        }

        /// <summary>
        /// Gives each supply voltage once, in ascending order; series with 200, 100 and 200 yield
        /// 100, 200. An empty catalog yields an empty sequence.
        /// </summary>
        public static IEnumerable<int> GetPowerSupplyVoltages(this IEnumerable<MotorSeriesCollection> motorCollection)
        {
            return motorCollection.SelectMany(msc => msc.MotorSerieses).Select(ms => ms.PowerSupplyVoltage).Distinct().OrderBy(v => v);
        }
        /// <summary>
        /// Collects the Output of every motor in every series, drops repeats and sorts ascending,
        /// which makes the list of choices that FilteringOutput later matches with exact Contains.
        /// </summary>
        public static IEnumerable<decimal> GetOutputs(this IEnumerable<MotorSeriesCollection> motorCollection)
        {
            return motorCollection.SelectMany(msc => msc.MotorSerieses).SelectMany(ms => ms.MotorInfos).Select(m => m.Output).Distinct().OrderBy(v => v);
        }
        /// <summary>
        /// Same flattening for RatedTorque. The inverter torque filter compares against
        /// RatedDispTorque, so its choices do not come from this list.
        /// </summary>
        public static IEnumerable<decimal> GetRatedTorques(this IEnumerable<MotorSeriesCollection> motorCollection)
        {
            return motorCollection.SelectMany(msc => msc.MotorSerieses).SelectMany(ms => ms.MotorInfos).Select(m => m.RatedTorque).Distinct().OrderBy(v => v);
        }
        /// <summary>
        /// Same flattening for RatedCurrent; FilteringRatedCurrent keeps motors whose current
        /// equals one of these values exactly.
        /// </summary>
        public static IEnumerable<decimal> GetRatedCurrents(this IEnumerable<MotorSeriesCollection> motorCollection)
        {
            return motorCollection.SelectMany(msc => msc.MotorSerieses).SelectMany(ms => ms.MotorInfos).Select(m => m.RatedCurrent).Distinct().OrderBy(v => v);
        }
        /// <summary>
        /// OfType skips every motor that is not a LinearMotorInfo, so a catalog with only rotary
        /// motors yields an empty list.
        /// </summary>
        public static IEnumerable<decimal> GetRatedThrusts(this IEnumerable<MotorSeriesCollection> motorCollection)
        {
            return motorCollection.SelectMany(msc => msc.MotorSerieses).SelectMany(ms => ms.MotorInfos).OfType<LinearMotorInfo>().Select(m => m.RatedThrust).Distinct().OrderBy(v => v);
        }
        public static IEnumerable<int> GetTemperatures(this IEnumerable<MotorSeriesCollection> motorCollection)
        {
            // Both temperature bounds of each motor become choices. Ranges -10..40 and 0..40 yield
            // -10, 0, 40 once the two lists are joined.
            IEnumerable<int> uppers = motorCollection.SelectMany(msc => msc.MotorSerieses).SelectMany(ms => ms.MotorInfos).Select(m => m.Temperature.UpperValue);
            IEnumerable<int> lowers = motorCollection.SelectMany(msc => msc.MotorSerieses).SelectMany(ms => ms.MotorInfos).Select(m => m.Temperature.LowerValue);
            // Concat keeps duplicates across the two lists, so Distinct runs after the join; a
            // value that is an upper bound for one motor and a lower bound for another appears
            // once.
            return uppers.Concat(lowers).Distinct().OrderBy(v => v);
        }
        public static IEnumerable<int> GetAltitudes(this IEnumerable<MotorSeriesCollection> motorCollection)
        {
            // Distinct altitude values; FilteringAltitude keeps motors whose altitude is at least
            // the chosen one, so each value here works as a minimum.
            return motorCollection.SelectMany(msc => msc.MotorSerieses).SelectMany(ms => ms.MotorInfos).Select(m => m.Altitude).Distinct().OrderBy(v => v);
        }
        public static IEnumerable<decimal> GetRatedSpeedsForFiltering(this IEnumerable<MotorSeriesCollection> motorCollection)
        {
            // Only rotary motors add values, taken from RatedSpeedForFiltering. These match the
            // rotary branch of FilteringRatedSpeed.
            return motorCollection.SelectMany(msc => msc.MotorSerieses).SelectMany(ms => ms.MotorInfos).OfType<RotateMotorInfo>().Select(m => m.RatedSpeedForFiltering).Distinct().OrderBy(v => v);
        }
        public static IEnumerable<decimal> GetRatedSpeeds(this IEnumerable<MotorSeriesCollection> motorCollection)
        {
            // Reads RatedSpeed at series level and only from linear series. These match the
            // non-rotary branch of FilteringRatedSpeed, which compares the series' own RatedSpeed.
            return motorCollection.SelectMany(msc => msc.MotorSerieses).OfType<LinearMotorSeries>().Select(ms => ms.RatedSpeed).Distinct().OrderBy(v => v);
        }
        public static IEnumerable<string> GetDisplayRatios(this IEnumerable<MotorSeriesCollection> motorCollection)
        {
            // Walks rotary motors, then their reducer series, then each reducer, and collects
            // nominal ratios as strings. The sort is by text, not by value: "1/5", "1/10", "1/100"
            // come out as "1/10", "1/100", "1/5".
            return motorCollection.SelectMany(msc => msc.MotorSerieses).SelectMany(ms => ms.MotorInfos).OfType<RotateMotorInfo>().SelectMany(m => m.ReducerSerieses)
                .SelectMany(rs => rs.Reducers).Select(r => r.NominalGearRatio).Distinct().OrderBy(v => v);
        }
        public static IEnumerable<int> GetEncoderResolutions(this IEnumerable<MotorSeriesCollection> motorCollection)
        {
            // Distinct rotary encoder resolutions, ascending; FilteringEncoderResolution keeps
            // motors at or above the chosen value.
            return motorCollection.SelectMany(msc => msc.MotorSerieses).SelectMany(ms => ms.MotorInfos).OfType<RotateMotorInfo>().Select(m => m.EncoderResolution).Distinct().OrderBy(v => v);
        }

        /// <summary>
        /// Reports a clash when some other collection has the same Name as target, or lists any
        /// motor whose name also appears in target. Target itself is skipped by reference, so a
        /// copy of target that is a separate object does clash with it. modelNames is deferred and
        /// is recomputed for every motor tested.
        /// </summary>
        public static bool IsDuplicate(this IEnumerable<MotorSeriesCollection> motorCollection, MotorSeriesCollection target)
        {
            string seriesName = target.Name;
            IEnumerable<string> modelNames = target.MotorSerieses.SelectMany(ms => ms.MotorInfos).Select(m => m.Name).Distinct();
            return motorCollection.Where(msc => !ReferenceEquals(msc, target))
                .Any(msc => msc.Name == seriesName || msc.MotorSerieses.Any(ms => ms.MotorInfos.Any(m => modelNames.Contains(m.Name))));
        }

        public static InvMotorSeries GetInvMotorSeries(this IEnumerable<InvMotorSeriesCollection> motorCollection, string seriesName, int powerSupplyVoltage, int pole)
        {
            // A collection takes part when its Name is a substring of seriesName, so a collection
            // named "AB" covers series "AB-2". Inside those, exactly one entry may match name,
            // voltage and pole; none gives null and two make SingleOrDefault throw.
            return motorCollection.Where(imsc => seriesName.Contains(imsc.Name)).SelectMany(imsc => imsc.InvMotorSeriesInfoList).SingleOrDefault(ims => ims.SeriesName == seriesName && ims.PowerSupplyVoltage == powerSupplyVoltage && ims.Pole == pole);
        }
        public static InvMotorInfo GetInvMotorInfo(this IEnumerable<InvMotorSeriesCollection> motorCollection, string typeName, decimal capacity, int powerSupplyVoltage, int pole)
        {
            // Searches every collection, ignoring collection and series names, and narrows by pole
            // and voltage, then by motor name and capacity. Two motors that share name and
            // capacity under the same pole and voltage make SingleOrDefault throw.
            return motorCollection.SelectMany(x => x.InvMotorSeriesInfoList).Where(x => x.Pole == pole && x.PowerSupplyVoltage == powerSupplyVoltage).SelectMany(x => x.InvMotorInfos).SingleOrDefault(x => x.Name == typeName && x.Capacity == capacity);
        }
        /// <summary>
        /// Maps spec strings to reducer types with exact, case-sensitive matches. The iterator is
        /// lazy and runs only when the result is enumerated.
        /// </summary>
        public static IEnumerable<ReducerTypeName> ToReduceType(this IEnumerable<string> specs)
        {
            foreach (var spec in specs)
            {
                switch (spec)
                {
                    case "GenIndMach":
                        yield return ReducerTypeName.GenIndMach;
                        break;
                    case "PrecisionWFlange":
                        yield return ReducerTypeName.PrecisionWFlange;
                        break;
                    case "PrecisionWShaft":
                        yield return ReducerTypeName.PrecisionWShaft;
                        break;
                    // Unrecognised strings yield nothing, so the output can be shorter than the
                    // input; {"GenIndMach", "x"} gives one value.
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Same mapping pattern for structure specs: exact matches yield the enum value, and any
        /// other string is dropped.
        /// </summary>
        public static IEnumerable<StructureSpec> ToStructureSpec(this IEnumerable<string> specs)
        {
            foreach (var spec in specs)
            {
                switch (spec)
                {
                    case "Standard":
                        yield return StructureSpec.Standard;
                        break;
                    case "Flat":
                        yield return StructureSpec.Flat;
                        break;
                    case "Long":
                        yield return StructureSpec.Long;
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Maps motor-kind strings to MotorType values. Unlike the two converters above it yields a
        /// value for every input.
        /// </summary>
        public static IEnumerable<MotorType> ToMotorType(this IEnumerable<string> specs)
        {
            foreach (var spec in specs)
            {
                switch (spec)
                {
                    case "InductionMotor":
                        yield return MotorType.InductionInv;
                        break;
                    case "PMSensorless":
                        yield return MotorType.SensorlessServo;
                        break;
                    case "IPMMotor":
                        yield return MotorType.IPMInv;
                        break;
                    case "SynRM":
                        yield return MotorType.SynRM;
                        break;
                    // Anything unrecognised becomes MotorType.Unknown, so the output has as many
                    // items as the input, and FilteringMotorType can still match Unknown if the
                    // filter holds it.
                    default:
                        yield return MotorType.Unknown;
                        break;
                }
            }
        }


        // Filter
        public static IEnumerable<IMotorSeriesInfo> FilteringVoltage(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<int> filter)
        {
            // Has no empty-filter shortcut: an empty filter removes every series. Series pass or
            // fail whole, and their motor lists are left as they are.
            return motorSeries.Where(ms => filter.Contains(ms.PowerSupplyVoltage));
        }
        public static IEnumerable<IMotorSeriesInfo> FilteringBoostPowerSupply(this IEnumerable<IMotorSeriesInfo> motorSeries, Project.GroupCategory groupCategory)
        {
            // Every element is cast to MotorSeriesAbs as it is enumerated. A series is kept when
            // its boost-converter flag equals the group category's flag, so exactly one of the two
            // kinds survives.
            return motorSeries.Where(ms => ((MotorSeriesAbs)ms).IsConnectedToBoostTypeSimpleconveter == groupCategory.IsBoostTypeSimpleConverter);
        }
        public static IEnumerable<IMotorSeriesInfo> FilteringIsTorqUp(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<bool> filter)
        {
            // The shortcut returns the input untouched when there is nothing to filter or nothing
            // to filter by. A filter of {true, false} keeps every series as well.
            if (!filter.Any() || !motorSeries.Any())
            {
                return motorSeries;
            }
            return motorSeries.Cast<MotorSeriesAbs>().Where(ms => filter.Contains(ms.IsTorqUp));
        }
        public static IEnumerable<IMotorSeriesInfo> FilteringCoolingMethod(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<string> filter)
        {
            if (!filter.Any() || !motorSeries.Any())
            {
                return motorSeries;
            }
            // Requires every element to be a LinearMotorSeries, since Cast throws at enumeration
            // for any other series. The comparison is exact string equality on CoolingMethod.
            return motorSeries.Cast<LinearMotorSeries>().Where(ms => filter.Contains(ms.CoolingMethod));
        }

        /// <summary>
        /// This method sets the pattern for most filters below: return the input on an empty filter
        /// or empty input, choose a variant from the first element's type, and narrow motors inside
        /// each series rather than whole series.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringOutput(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<decimal> filter)
        {
            if (!filter.Any() || !motorSeries.Any())
            {
                return motorSeries;
            }
            // The first element stands for the whole list. A list that mixes rotary and inverter
            // series fails in Cast once a later element is reached.
            if (motorSeries.First() is RotateMotorSeries)
            {
                return FilteringOutputRotateSv(motorSeries.Cast<RotateMotorSeries>(), filter);
            }
            if (motorSeries.First() is InvMotorSeries)
            {
                return FilteringOutputInv(motorSeries.Cast<InvMotorSeries>(), filter);
            }
            // Linear series take no branch here, so filtering linear series by output removes them
            // all.
            return Enumerable.Empty<IMotorSeriesInfo>();
        }
        /// <summary>
        /// Passes UpdateMotorInfos the motors whose Output is in the filter, then drops any series
        /// whose motor list is empty afterwards.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringOutputRotateSv(this IEnumerable<RotateMotorSeries> motorSeries, IEnumerable<decimal> filter)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Where(motor => filter.Contains(motor.Output))))
                .Where(ms => ms.MotorInfos.Any());
        /// <summary>
        /// Inverter series are rebuilt through the constructor with every series-level field copied
        /// over and only the motor list narrowed. This rebuild recurs in the inverter variants
        /// below.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringOutputInv(this IEnumerable<InvMotorSeries> motorSeries, IEnumerable<decimal> filter)
            => motorSeries.Select(ms => new InvMotorSeries(ms.SeriesName, ms.Pole, ms.PowerSupplyVoltage, ms.MotorType, ms.Installations,
                ms.AxisDirection, ms.ReducerType, ms.Altitude, ms.PriorityCollection, ms.InvMotorInfos.Where(motor => filter.Contains(motor.Output))))
                .Where(ms => ms.InvMotorInfos.Any());

        /// <summary>
        /// Same dispatch as FilteringOutput. Linear series fall through to an empty result.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringRatedTorque(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<decimal> filter)
        {
            if (!filter.Any() || !motorSeries.Any())
            {
                return motorSeries;
            }
            if (motorSeries.First() is RotateMotorSeries)
            {
                return FilteringRatedTorqueRotateSv(motorSeries.Cast<RotateMotorSeries>(), filter);
            }
            if (motorSeries.First() is InvMotorSeries)
            {
                return FilteringRatedTorqueInv(motorSeries.Cast<InvMotorSeries>(), filter);
            }
            return Enumerable.Empty<IMotorSeriesInfo>();
        }

        private static IEnumerable<IMotorSeriesInfo> FilteringRatedTorqueRotateSv(this IEnumerable<RotateMotorSeries> motorSeries, IEnumerable<decimal> filter)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Where(motor => filter.Contains(motor.RatedTorque))))
                .Where(ms => ms.MotorInfos.Any());
        /// <summary>
        /// Inverter motors are compared on RatedDispTorque, not RatedTorque, so the filter must
        /// hold values taken from that property.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringRatedTorqueInv(this IEnumerable<InvMotorSeries> motorSeries, IEnumerable<decimal> filter)
            => motorSeries.Select(ms => new InvMotorSeries(ms.SeriesName, ms.Pole, ms.PowerSupplyVoltage, ms.MotorType, ms.Installations,
                ms.AxisDirection, ms.ReducerType, ms.Altitude, ms.PriorityCollection, ms.InvMotorInfos.Where(motor => filter.Contains(motor.RatedDispTorque))))
                .Where(ms => ms.InvMotorInfos.Any());

        /// <summary>
        /// Same dispatch as FilteringOutput, comparing rated current for rotary and inverter
        /// series; linear series give an empty result.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringRatedCurrent(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<decimal> filter)
        {
            if (!filter.Any() || !motorSeries.Any())
            {
                return motorSeries;
            }
            if (motorSeries.First() is RotateMotorSeries)
            {
                return FilteringRatedCurrentRotateSv(motorSeries.Cast<RotateMotorSeries>(), filter);
            }
            if (motorSeries.First() is InvMotorSeries)
            {
                return FilteringRatedCurrentInv(motorSeries.Cast<InvMotorSeries>(), filter);
            }
            return Enumerable.Empty<IMotorSeriesInfo>();
        }

        /// <summary>
        /// Casts each motor to RotateMotorInfo before comparing, so every motor in a rotary series
        /// must be of that type.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringRatedCurrentRotateSv(this IEnumerable<RotateMotorSeries> motorSeries, IEnumerable<decimal> filter)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Cast<RotateMotorInfo>().Where(motor => filter.Contains(motor.RatedCurrent))))
                .Where(ms => ms.MotorInfos.Any());
        private static IEnumerable<IMotorSeriesInfo> FilteringRatedCurrentInv(this IEnumerable<InvMotorSeries> motorSeries, IEnumerable<decimal> filter)
            => motorSeries.Select(ms => new InvMotorSeries(ms.SeriesName, ms.Pole, ms.PowerSupplyVoltage, ms.MotorType, ms.Installations,
                ms.AxisDirection, ms.ReducerType, ms.Altitude, ms.PriorityCollection, ms.InvMotorInfos.Where(motor => filter.Contains(motor.RatedCurrent))))
                .Where(ms => ms.InvMotorInfos.Any());

        /// <summary>
        /// Linear-only: every series and every motor must be linear for the casts to succeed.
        /// Motors are kept by exact thrust match, and series left without motors are dropped.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringRatedThrust(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<decimal> filter)
        {
            if (!filter.Any() || !motorSeries.Any())
            {
                return motorSeries;
            }
            return motorSeries.Cast<LinearMotorSeries>().Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Cast<LinearMotorInfo>().Where(motor => filter.Contains(motor.RatedThrust))))
                .Where(ms => ms.MotorInfos.Any());
        }

        /// <summary>
        /// A filter of 0 turns the filter off. Any other value is a minimum: with 65, ratings of 65
        /// and 67 pass and 54 does not.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringWaterproof(this IEnumerable<IMotorSeriesInfo> motorSeries, int filter, bool withGear = false)
        {
            if (filter == 0 || !motorSeries.Any())
            {
                return motorSeries;
            }
            if (motorSeries.First() is RotateMotorSeries)
            {
                return FilteringWaterproofRotateSv(motorSeries.Cast<RotateMotorSeries>(), filter, withGear);
            }
            if (motorSeries.First() is LinearMotorSeries)
            {
                return FilteringWaterproofLinearSv(motorSeries.Cast<LinearMotorSeries>(), filter);
            }
            if (motorSeries.First() is InvMotorSeries)
            {
                return FilteringWaterproofInv(motorSeries.Cast<InvMotorSeries>(), filter);
            }
            return Enumerable.Empty<IMotorSeriesInfo>();
        }

        /// <summary>
        /// With a gear, the motor's own rating is ignored and the motor stays if any of its reducer
        /// series reaches the minimum. Without a gear, only the motor's rating counts.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringWaterproofRotateSv(this IEnumerable<RotateMotorSeries> motorSeries, int filter, bool withGear)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(withGear ? ms.MotorInfos.Cast<RotateMotorInfo>()
                .Where(motor => motor.ReducerSerieses.Any(rs => rs.Waterproof >= filter)) : ms.MotorInfos.Where(motor => motor.Waterproof >= filter)))
                .Where(ms => ms.MotorInfos.Any());
        private static IEnumerable<IMotorSeriesInfo> FilteringWaterproofLinearSv(this IEnumerable<LinearMotorSeries> motorSeries, int filter)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Where(motor => motor.Waterproof >= filter)))
                .Where(ms => ms.MotorInfos.Any());
        /// <summary>
        /// Inverter ratings are strings. Null or empty values are excluded, and any other value
        /// must parse as an int, since int.Parse throws FormatException otherwise.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringWaterproofInv(this IEnumerable<InvMotorSeries> motorSeries, int filter)
            => motorSeries.Select(ms => new InvMotorSeries(ms.SeriesName, ms.Pole, ms.PowerSupplyVoltage, ms.MotorType, ms.Installations,
                ms.AxisDirection, ms.ReducerType, ms.Altitude, ms.PriorityCollection,
                    ms.InvMotorInfos.Where(motor => !string.IsNullOrEmpty(motor.Waterproof) && int.Parse(motor.Waterproof) >= filter))).Where(ms => ms.InvMotorInfos.Any());

        /// <summary>
        /// Mirrors FilteringWaterproof on the dustproof rating: 0 turns it off, and other values
        /// are minimums checked on motors or, with a gear, on reducer series.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringDustproof(this IEnumerable<IMotorSeriesInfo> motorSeries, int filter, bool withGear = false)
        {
            if (filter == 0 || !motorSeries.Any())
            {
                return motorSeries;
            }
            if (motorSeries.First() is RotateMotorSeries)
            {
                return FilteringDustproofRotateSv(motorSeries.Cast<RotateMotorSeries>(), filter, withGear);
            }
            if (motorSeries.First() is LinearMotorSeries)
            {
                return FilteringDustproofLinearSv(motorSeries.Cast<LinearMotorSeries>(), filter);
            }
            if (motorSeries.First() is InvMotorSeries)
            {
                return FilteringDustproofInv(motorSeries.Cast<InvMotorSeries>(), filter);
            }
            return Enumerable.Empty<IMotorSeriesInfo>();
        }
        private static IEnumerable<IMotorSeriesInfo> FilteringDustproofRotateSv(this IEnumerable<RotateMotorSeries> motorSeries, int filter, bool withGear)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(withGear ? ms.MotorInfos.Cast<RotateMotorInfo>()
                .Where(motor => motor.ReducerSerieses.Any(rs => rs.Dustproof >= filter)) : ms.MotorInfos.Where(motor => motor.Dustproof >= filter)))
                .Where(ms => ms.MotorInfos.Any());
        private static IEnumerable<IMotorSeriesInfo> FilteringDustproofLinearSv(this IEnumerable<LinearMotorSeries> motorSeries, int filter)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Where(motor => motor.Dustproof >= filter)))
                .Where(ms => ms.MotorInfos.Any());
        /// <summary>
        /// As in the waterproof variant, a null or empty inverter rating excludes the motor, and
        /// any other string must parse as an int.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringDustproofInv(this IEnumerable<InvMotorSeries> motorSeries, int filter)
            => motorSeries.Select(ms => new InvMotorSeries(ms.SeriesName, ms.Pole, ms.PowerSupplyVoltage, ms.MotorType, ms.Installations,
                ms.AxisDirection, ms.ReducerType, ms.Altitude, ms.PriorityCollection,
                    ms.InvMotorInfos.Where(motor => !string.IsNullOrEmpty(motor.Dustproof) && int.Parse(motor.Dustproof) >= filter))).Where(ms => ms.InvMotorInfos.Any());

        public static IEnumerable<IMotorSeriesInfo> FilteringHasBrake(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<bool> filter)
        {
            // Only a filter made solely of true values narrows anything. {true} keeps brake
            // motors, while {false} and {true, false} both return the input unchanged, because a
            // no-brake choice is not enforced.
            if (!filter.All(f => f) || !filter.Any() || !motorSeries.Any())
            {
                return motorSeries;
            }
            if (motorSeries.First() is RotateMotorSeries)
            {
                return FilteringHasBrakeRotateSv(motorSeries.Cast<RotateMotorSeries>(), filter);
            }
            if (motorSeries.First() is InvMotorSeries)
            {
                return FilteringHasBrakeInv(motorSeries.Cast<InvMotorSeries>(), filter);
            }
            return Enumerable.Empty<IMotorSeriesInfo>();
        }
        /// <summary>
        /// At this point the filter holds only true, so Contains keeps exactly the motors that have
        /// a brake.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringHasBrakeRotateSv(this IEnumerable<RotateMotorSeries> motorSeries, IEnumerable<bool> filter)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Where(motor => filter.Contains(motor.HasBrake))))
                .Where(ms => ms.MotorInfos.Any());
        private static IEnumerable<IMotorSeriesInfo> FilteringHasBrakeInv(this IEnumerable<InvMotorSeries> motorSeries, IEnumerable<bool> filter)
            => motorSeries.Select(ms => new InvMotorSeries(ms.SeriesName, ms.Pole, ms.PowerSupplyVoltage, ms.MotorType, ms.Installations,
                ms.AxisDirection, ms.ReducerType, ms.Altitude, ms.PriorityCollection, ms.InvMotorInfos.Where(motor => filter.Contains(motor.HasBrake))))
                .Where(ms => ms.InvMotorInfos.Any());

        /// <summary>
        /// Rotary series compare each motor's RatedSpeedForFiltering. Every other kind compares the
        /// series' own RatedSpeed and keeps or drops the series whole.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringRatedSpeed(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<decimal> filter)
        {
            if (!filter.Any() || !motorSeries.Any())
            {
                return motorSeries;
            }
            if (motorSeries.First() is RotateMotorSeries)
            {
                return FilteringRatedSpeedRotateSv(motorSeries.Cast<RotateMotorSeries>(), filter);
            }
            else
            {
                // Linear and inverter series both land here; no motor list is narrowed.
                return motorSeries.Where(ms => filter.Contains(ms.RatedSpeed));
            }
        }
        private static IEnumerable<IMotorSeriesInfo> FilteringRatedSpeedRotateSv(this IEnumerable<RotateMotorSeries> motorSeries, IEnumerable<decimal> filter)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Cast<RotateMotorInfo>().Where(motor => filter.Contains(motor.RatedSpeedForFiltering))))
                .Where(ms => ms.MotorInfos.Any());

        /// <summary>
        /// Only linear series are filtered, on each motor's MaxSpeed. Unlike most filters, any
        /// other kind is returned unchanged rather than emptied.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringMaxSpeed(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<decimal> filter)
        {
            if (!filter.Any() || !motorSeries.Any())
            {
                return motorSeries;
            }
            if (motorSeries.First() is LinearMotorSeries)
            {
                return FilteringMaxSpeedLinearSv(motorSeries.Cast<LinearMotorSeries>(), filter);
            }
            else
            {
                return motorSeries;
            }
        }
        private static IEnumerable<IMotorSeriesInfo> FilteringMaxSpeedLinearSv(this IEnumerable<LinearMotorSeries> motorSeries, IEnumerable<decimal> filter)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Cast<LinearMotorInfo>().Where(motor => filter.Contains(motor.MaxSpeed)))).Where(ms => ms.MotorInfos.Any());

        /// <summary>
        /// withGear has no shortcut here; it only chooses which installation data the rotary
        /// variant checks. Linear series give an empty result.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringInstallation(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<string> filter, bool withGear)
        {
            if (!filter.Any() || !motorSeries.Any())
            {
                return motorSeries;
            }
            if (motorSeries.First() is RotateMotorSeries)
            {
                return FilteringInstallationRotateSv(motorSeries.Cast<RotateMotorSeries>(), filter, withGear);
            }
            if (motorSeries.First() is InvMotorSeries)
            {
                return FilteringInstallationInv(motorSeries.Cast<InvMotorSeries>(), filter);
            }
            return Enumerable.Empty<IMotorSeriesInfo>();
        }
        /// <summary>
        /// With a gear, each motor's reducer series are pruned to those offering a wanted
        /// installation, and motors left with none are dropped. Without a gear, the motor's single
        /// Installation must be in the filter.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringInstallationRotateSv(this IEnumerable<RotateMotorSeries> motorSeries, IEnumerable<string> filter, bool withGear)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(withGear ? ms.MotorInfos.Cast<RotateMotorInfo>().Select(motor => motor.UpdateReducerSeries(motor.ReducerSerieses.Where(rs => rs.Installations.Any(inst => filter.Contains(inst))))).Where(motor => motor.ReducerSerieses.Any())
            : ms.MotorInfos.Cast<RotateMotorInfo>().Where(motor => filter.Contains(motor.Installation)))).Where(ms => ms.MotorInfos.Any());
        /// <summary>
        /// Inverter installations are checked at series level, so a series passes or fails whole
        /// and its motors are kept as they are.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringInstallationInv(this IEnumerable<InvMotorSeries> motorSeries, IEnumerable<string> filter)
            => motorSeries.Where(ms => ms.Installations.Any(inst => filter.Contains(inst)));

        public static IEnumerable<IMotorSeriesInfo> FilteringTemperature(this IEnumerable<IMotorSeriesInfo> motorSeries, int? filter, bool withGear = false)
        {
            // A null filter turns it off. Otherwise the value must lie inside a range with both
            // ends included: with -10..40, both 40 and -10 pass and 41 fails.
            if (filter == null || !motorSeries.Any())
            {
                return motorSeries;
            }
            if (motorSeries.First() is RotateMotorSeries)
            {
                return FilteringTemperatureRotateSv(motorSeries.Cast<RotateMotorSeries>(), filter, withGear);
            }
            if (motorSeries.First() is LinearMotorSeries)
            {
                return FilteringTemperatureLinearSv(motorSeries.Cast<LinearMotorSeries>(), filter);
            }
            if (motorSeries.First() is InvMotorSeries)
            {
                return FilteringTemperatureInv(motorSeries.Cast<InvMotorSeries>(), filter);
            }
            return Enumerable.Empty<IMotorSeriesInfo>();
        }
        /// <summary>
        /// With a gear, the range checked is each reducer series' temperature, and one matching
        /// reducer series keeps the motor; without a gear, the motor's own range is checked.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringTemperatureRotateSv(this IEnumerable<RotateMotorSeries> motorSeries, int? filter, bool withGear)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(withGear ? ms.MotorInfos.Cast<RotateMotorInfo>()
                .Where(motor => motor.ReducerSerieses.Any(rs => rs.Temperature.LowerValue <= filter && rs.Temperature.UpperValue >= filter)) :
                ms.MotorInfos.Where(motor => motor.Temperature.LowerValue <= filter && motor.Temperature.UpperValue >= filter))).Where(ms => ms.MotorInfos.Any());
        private static IEnumerable<IMotorSeriesInfo> FilteringTemperatureLinearSv(this IEnumerable<LinearMotorSeries> motorSeries, int? filter)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Where(motor => motor.Temperature.LowerValue <= filter && motor.Temperature.UpperValue >= filter)))
                .Where(ms => ms.MotorInfos.Any());
        /// <summary>
        /// Inverter motors with no Temperature object are excluded rather than read.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringTemperatureInv(this IEnumerable<InvMotorSeries> motorSeries, int? filter)
            => motorSeries.Select(ms => new InvMotorSeries(ms.SeriesName, ms.Pole, ms.PowerSupplyVoltage, ms.MotorType, ms.Installations,
                ms.AxisDirection, ms.ReducerType, ms.Altitude, ms.PriorityCollection,
                    ms.InvMotorInfos.Where(motor => motor.Temperature != null && motor.Temperature.LowerValue <= filter && motor.Temperature.UpperValue >= filter)))
                .Where(ms => ms.InvMotorInfos.Any());

        public static IEnumerable<IMotorSeriesInfo> FilteringAltitude(this IEnumerable<IMotorSeriesInfo> motorSeries, int? filter, bool withGear = false)
        {
            // A null filter turns it off; otherwise the value is a minimum altitude: filter 1000
            // keeps 1000 and 2000 and drops 500.
            if (filter == null || !motorSeries.Any())
            {
                return motorSeries;
            }
            if (motorSeries.First() is RotateMotorSeries)
            {
                return FilteringAltitudeRotateSv(motorSeries.Cast<RotateMotorSeries>(), filter, withGear);
            }
            if (motorSeries.First() is LinearMotorSeries)
            {
                return FilteringAltitudeLinearSv(motorSeries.Cast<LinearMotorSeries>(), filter);
            }
            if (motorSeries.First() is InvMotorSeries)
            {
                return FilteringAltitudeInv(motorSeries.Cast<InvMotorSeries>(), filter);
            }
            return Enumerable.Empty<IMotorSeriesInfo>();
        }
        /// <summary>
        /// With a gear, one reducer series meeting the altitude keeps the motor; without a gear,
        /// the motor's own Altitude decides.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringAltitudeRotateSv(this IEnumerable<RotateMotorSeries> motorSeries, int? filter, bool withGear)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(withGear ? ms.MotorInfos.Cast<RotateMotorInfo>().Where(motor => motor.ReducerSerieses.Any(rs => rs.Altitude >= filter))
                : ms.MotorInfos.Where(motor => motor.Altitude >= filter))).Where(ms => ms.MotorInfos.Any());
        private static IEnumerable<IMotorSeriesInfo> FilteringAltitudeLinearSv(this IEnumerable<LinearMotorSeries> motorSeries, int? filter)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Where(motor => motor.Altitude >= filter))).Where(ms => ms.MotorInfos.Any());
        /// <summary>
        /// Inverter altitude is a series-level string. An empty or null string drops the series,
        /// and any other string must parse as an int.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringAltitudeInv(this IEnumerable<InvMotorSeries> motorSeries, int? filter)
            => motorSeries.Where(ms => !string.IsNullOrEmpty(ms.Altitude) && int.Parse(ms.Altitude) >= filter);

        /// <summary>
        /// Runs even without a gear choice, because no gear is also a condition. Empty input is
        /// returned before the partner check. After that, choosing a partner gearbox removes every
        /// series, whatever withGear says.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringHasGear(this IEnumerable<IMotorSeriesInfo> motorSeries, bool withGear, bool isSelectedPartnerGearBox)
        {
            if (!motorSeries.Any())
            {
                return motorSeries;
            }
            if (isSelectedPartnerGearBox)
            {
                return Enumerable.Empty<IMotorSeriesInfo>();
            }
            if (motorSeries.First() is RotateMotorSeries)
            {
                return FilteringHasGearRotateSv(motorSeries.Cast<RotateMotorSeries>(), withGear);
            }
            if (motorSeries.First() is InvMotorSeries)
            {
                return FilteringHasGearInv(motorSeries.Cast<InvMotorSeries>(), withGear);
            }
            return Enumerable.Empty<IMotorSeriesInfo>();
        }
        private static IEnumerable<IMotorSeriesInfo> FilteringHasGearRotateSv(this IEnumerable<RotateMotorSeries> motorSeries, bool withGear)
        {
            if (!withGear )
            {
                // Without a gear, motors sold only in geared form are removed and every other
                // GearReducer value stays.
                return motorSeries.Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Cast<RotateMotorInfo>().Where(motor => motor.GearReducer != GearReducer.OnlyGeared))).Where(ms => ms.MotorInfos.Any());
            }
            else
            {
                // With a gear, only Option and OnlyGeared motors stay; any other GearReducer value
                // is removed.
                return motorSeries.Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Cast<RotateMotorInfo>().Where(motor => motor.GearReducer == GearReducer.Option || motor.GearReducer == GearReducer.OnlyGeared)))
                    .Where(ms => ms.MotorInfos.Any());
            }
        }
        /// <summary>
        /// An inverter motor counts as geared when any of its MassGears has a nominal ratio other
        /// than the string "1", and as gearless when any has exactly "1". A motor with both kinds
        /// passes either way.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringHasGearInv(this IEnumerable<InvMotorSeries> motorSeries, bool withGear)
            => motorSeries.Select(ms => new InvMotorSeries(ms.SeriesName, ms.Pole, ms.PowerSupplyVoltage, ms.MotorType, ms.Installations,
                ms.AxisDirection, ms.ReducerType, ms.Altitude, ms.PriorityCollection,
                    ms.InvMotorInfos.Where(motor => motor.MassGears.Any(mg => withGear ? mg.NominalGearRatio != "1" : mg.NominalGearRatio == "1"))))
                .Where(ms => ms.InvMotorInfos.Any());

        public static IEnumerable<IMotorSeriesInfo> FilteringGearType(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<ReducerTypeName> filter,
            bool withGear)
        {
            // Applies only when a gear is chosen; with withGear false the input is returned
            // whatever the filter holds.
            if (!filter.Any() || !motorSeries.Any() || !withGear)
            {
                return motorSeries;
            }
            if (motorSeries.First() is RotateMotorSeries)
            {
                return FilteringGearTypeRotateSv(motorSeries.Cast<RotateMotorSeries>(), filter);
            }
            if (motorSeries.First() is InvMotorSeries)
            {
                return FilteringGearTypeInv(motorSeries.Cast<InvMotorSeries>(), filter);
            }
            return Enumerable.Empty<IMotorSeriesInfo>();
        }
        /// <summary>
        /// Prunes each rotary motor's reducer series to the wanted reducer types, then drops motors
        /// with no reducer series left and series with no motors left.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringGearTypeRotateSv(this IEnumerable<RotateMotorSeries> motorSeries, IEnumerable<ReducerTypeName> filter)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Cast<RotateMotorInfo>().Select(motor => motor.UpdateReducerSeries(motor.ReducerSerieses.Where(m => filter.Contains(m.ReducerTypeName))))
                    .Where(motor => motor.ReducerSerieses.Any()))).Where(ms => ms.MotorInfos.Any());
        /// <summary>
        /// Inverter reducer type is a series-level value, so whole series are kept or dropped.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringGearTypeInv(this IEnumerable<InvMotorSeries> motorSeries, IEnumerable<ReducerTypeName> filter)
        => motorSeries.Where(ms => filter.Contains(ms.ReducerTypeName));

        public static IEnumerable<IMotorSeriesInfo> FilteringAxisDirection(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<string> filter, bool withGear)
        {
            // Like the gear-type filter, this one does nothing unless a gear is chosen.
            if (!filter.Any() || !motorSeries.Any() || !withGear)
            {
                return motorSeries;
            }
            if (motorSeries.First() is RotateMotorSeries)
            {
                return FilteringAxisDirectionRotateSv(motorSeries.Cast<RotateMotorSeries>(), filter);
            }
            if (motorSeries.First() is InvMotorSeries)
            {
                return FilteringAxisDirectionInv(motorSeries.Cast<InvMotorSeries>(), filter);
            }
            return Enumerable.Empty<IMotorSeriesInfo>();
        }
        /// <summary>
        /// Rotary motors are matched on their own AxisDirection string by exact equality.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringAxisDirectionRotateSv(this IEnumerable<RotateMotorSeries> motorSeries, IEnumerable<string> filter)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Cast<RotateMotorInfo>().Where(motor => filter.Contains(motor.AxisDirection)))).Where(ms => ms.MotorInfos.Any());
        /// <summary>
        /// Inverter axis direction is series-level, so whole series are kept or dropped.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringAxisDirectionInv(this IEnumerable<InvMotorSeries> motorSeries, IEnumerable<string> filter)
        => motorSeries.Where(ms => filter.Contains(ms.AxisDirection));

        public static IEnumerable<IMotorSeriesInfo> FilteringGearRatio(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<string> filter, bool withGear,
            IEnumerable<bool> brakeFilter)
        {
            // Ratios are compared as exact strings, so "1/5" does not match "1/5.0". brakeFilter
            // is used only by the inverter variant.
            if (!filter.Any() || !motorSeries.Any() || !withGear)
            {
                return motorSeries;
            }
            if (motorSeries.First() is RotateMotorSeries)
            {
                return FilteringGearRatioRotateSv(motorSeries.Cast<RotateMotorSeries>(), filter);
            }
            if (motorSeries.First() is InvMotorSeries)
            {
                return FilteringGearRatioInv(motorSeries.Cast<InvMotorSeries>(), filter, brakeFilter);
            }
            return Enumerable.Empty<IMotorSeriesInfo>();
        }
        /// <summary>
        /// Keeps a motor if any reducer in any of its reducer series has a listed ratio; reducer
        /// series are not pruned, unlike in the gear-type filter.
        /// </summary>
        private static IEnumerable<IMotorSeriesInfo> FilteringGearRatioRotateSv(this IEnumerable<RotateMotorSeries> motorSeries, IEnumerable<string> filter)
            => motorSeries.Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Cast<RotateMotorInfo>().Where(
                    motor => motor.ReducerSerieses.Any(rs => rs.Reducers.Any(r => filter.Contains(r.NominalGearRatio)))))).Where(ms => ms.MotorInfos.Any());
        private static IEnumerable<IMotorSeriesInfo> FilteringGearRatioInv(this IEnumerable<InvMotorSeries> motorSeries, IEnumerable<string> filter,
            IEnumerable<bool> brakeFilter)
        {
            // One motor, identified by the name literal and an output of 22.0, is excluded when
            // the ratio filter includes "1/45" and the brake filter passes IsSingle and contains
            // true. Every other motor passes when any of its MassGears has a listed ratio.
            Predicate<InvMotorInfo> predicate = motor =>
            {
                if (motor.Name == "GM-LJP" && motor.Output == 22.0M &&
                    filter.Any(f => f == "1/45") && brakeFilter.IsSingle() && brakeFilter.Any(f => f))
                {
                    return false;
                }
                return motor.MassGears.Any(mg => filter.Contains(mg.NominalGearRatio));
            };

            // Applies the predicate through the usual inverter rebuild, so series left without
            // motors are dropped.
            return motorSeries.Select(ms => new InvMotorSeries(ms.SeriesName, ms.Pole, ms.PowerSupplyVoltage, ms.MotorType, ms.Installations,
                ms.AxisDirection, ms.ReducerType, ms.Altitude, ms.PriorityCollection, ms.InvMotorInfos.Where(motor => predicate(motor))))
                .Where(ms => ms.InvMotorInfos.Any());
        }

        /// <summary>
        /// Has no empty-filter shortcut: an empty gearBoxes list drops every motor and therefore
        /// every series. All series must be rotary, with rotary motors, for the casts to succeed.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringCompatibleMotorByPartnerVendor(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<PartnerGearBox> gearBoxes)
        {
            if (!motorSeries.Any())
            {
                return motorSeries;
            }
            return motorSeries.Cast<RotateMotorSeries>().Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Cast<RotateMotorInfo>().Where(motor => gearBoxes.Any(gear => gear.IsAvailableMotor(motor.Name)))))
                    .Where(ms => ms.MotorInfos.Any());
        }

        /// <summary>
        /// Every series and motor is cast to its rotary type, so this filter must only be applied
        /// to rotary lists.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringOilSeal(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<bool> filter)
        {
            if (!filter.Any() || !motorSeries.Any())
            {
                return motorSeries;
            }
            // Choosing "with seal" keeps Standard, Standard2 and Option. Choosing "without" keeps
            // Unsupport and Option. Option motors therefore pass both choices.
            return motorSeries.Cast<RotateMotorSeries>().Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Cast<RotateMotorInfo>().Where(motor => filter.Any(
                b => b ? (motor.OilSeal == OilSeal.Standard || motor.OilSeal == OilSeal.Standard2 || motor.OilSeal == OilSeal.Option) 
                    : (motor.OilSeal == OilSeal.Unsupport || motor.OilSeal == OilSeal.Option)))))
                    .Where(ms => ms.MotorInfos.Any());
        }

        /// <summary>
        /// Exact StructureSpec match on rotary motors; strings mapped by ToStructureSpec give the
        /// filter values, and unknown strings never reach it.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringStructureSpec(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<StructureSpec> filter)
        {
            if (!filter.Any() || !motorSeries.Any())
            {
                return motorSeries;
            }
            return motorSeries.Cast<RotateMotorSeries>().Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Cast<RotateMotorInfo>().Where(motor => filter.Contains(motor.StructureSpec))))
                    .Where(ms => ms.MotorInfos.Any());
        }
        /// <summary>
        /// 0 turns it off. Any other value is a minimum resolution, so choosing a value from
        /// GetEncoderResolutions also keeps every higher one.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringEncoderResolution(this IEnumerable<IMotorSeriesInfo> motorSeries, int filter)
        {
            if (filter == 0 || !motorSeries.Any())
            {
                return motorSeries;
            }
            return motorSeries.Cast<RotateMotorSeries>().Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Cast<RotateMotorInfo>().Where(motor => motor.EncoderResolution >= filter)))
                    .Where(ms => ms.MotorInfos.Any());
        }
        /// <summary>
        /// Keeps rotary motors whose AbsoluteEncoder flag is in the filter; {true, false} keeps all
        /// of them.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringAbsoluteEncoder(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<bool> filter)
        {
            if (!filter.Any() || !motorSeries.Any())
            {
                return motorSeries;
            }
            return motorSeries.Cast<RotateMotorSeries>().Select(ms => ms.UpdateMotorInfos(ms.MotorInfos.Cast<RotateMotorInfo>().Where(motor => filter.Contains(motor.AbsoluteEncoder))))
                    .Where(ms => ms.MotorInfos.Any());
        }
        /// <summary>
        /// Inverter-only and series-level: a series stays when its MotorType is in the filter,
        /// which can include Unknown from ToMotorType.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringMotorType(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<MotorType> filter)
        {
            if (!filter.Any() || !motorSeries.Any())
            {
                return motorSeries;
            }
            return motorSeries.Cast<InvMotorSeries>().Where(ms => filter.Contains(ms.MotorType));
        }
        /// <summary>
        /// Pole is an int compared through its string form, so filter "4" matches pole 4 and "04"
        /// matches nothing.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringPole(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<string> filter)
        {
            if (!filter.Any() || !motorSeries.Any())
            {
                return motorSeries;
            }
            return motorSeries.Cast<InvMotorSeries>().Where(ms => filter.Contains(ms.Pole.ToString()));
        }
        /// <summary>
        /// Inverter motors are kept when their MotorEfficiency string is in the filter exactly,
        /// through the usual rebuild that drops emptied series.
        /// </summary>
        public static IEnumerable<IMotorSeriesInfo> FilteringMotorEfficiency(this IEnumerable<IMotorSeriesInfo> motorSeries, IEnumerable<string> filter)
        {
            if (!filter.Any() || !motorSeries.Any())
            {
                return motorSeries;
            }
            return motorSeries.Cast<InvMotorSeries>().Select(ms => new InvMotorSeries(ms.SeriesName, ms.Pole, ms.PowerSupplyVoltage, ms.MotorType, ms.Installations,
                ms.AxisDirection, ms.ReducerType, ms.Altitude, ms.PriorityCollection, ms.InvMotorInfos.Where(motor => filter.Contains(motor.MotorEfficiency))))
                .Where(ms => ms.InvMotorInfos.Any());
        }

        // ISupportedMotorProduct
        public static IEnumerable<T> GetSupportedMotors<T>(this IEnumerable<T> products, string mechanismName, System.Globalization.CultureInfo locale, ModelService.Component.Project.GroupCategory category) where T : IMotorProductInfo
        {
            // Keeps products usable with the mechanism, not private to the culture's locale name,
            // and selectable for the group category, in that order. Only the culture's Name, such
            // as "en-US", is compared.
            return products.FilteringSupportedMechanism(mechanismName)
                .FilteringSupportedLocale(locale.Name).FilteringAxisGroupType(category);
        }
        /// <summary>
        /// Picks products that are private to the locale but explicitly allowed: same mechanism and
        /// group checks, not already in supported by name, and listed in validModels.
        /// </summary>
        public static IEnumerable<T> GetValidatedSecretMotors<T>(this IEnumerable<T> products, IEnumerable<T> supported, string mechanismName, System.Globalization.CultureInfo locale, ModelService.Component.Project.GroupCategory category, IEnumerable<string> validModels) where T : IMotorProductInfo
        {
            return products.FilteringSupportedMechanism(mechanismName)
                .FilteringUnsupportedLocale(locale.Name).FilteringAxisGroupType(category)
                .Where(mc => !supported.Any(a => a.Name == mc.Name))
                .Where(mc => validModels.Contains(mc.Name));
        }
        public static IEnumerable<T> GetInvalidatedSecretMotors<T>(this IEnumerable<T> products, System.Globalization.CultureInfo locale, IEnumerable<string> validModels) where T : IMotorProductInfo
        {
            // Here supported holds products that are not private to the locale, the counterpart of
            // the list built below.
            var supported = products.FilteringSupportedLocale(locale.Name);
            // Returns locale-private products that are not allowed by validModels. The name check
            // against supported matters only when a private entry shares its name with a
            // non-private one. Mechanism and group type are not checked here.
            return products.FilteringUnsupportedLocale(locale.Name).Where(mc => !supported.Any(a => a.Name == mc.Name))
                .Where(mc => !validModels.Contains(mc.Name));
        }
        private static IEnumerable<T> FilteringSupportedMechanism<T>(this IEnumerable<T> products, string mechanismName) where T : IMotorProductInfo
        {
            // Drops products whose UnsupportLoadMechanism contains the mechanism name.
            return products.Where(p => !p.UnsupportLoadMechanism.Contains(mechanismName));
        }
        private static IEnumerable<T> FilteringSupportedLocale<T>(this IEnumerable<T> products, string cultureName) where T : IMotorProductInfo
        {
            // PrivateLocale lists cultures where a product is private, so absence from that list
            // means generally available.
            return products.Where(p => !p.PrivateLocale.Contains(cultureName));
        }
        private static IEnumerable<T> FilteringUnsupportedLocale<T>(this IEnumerable<T> products, string cultureName) where T : IMotorProductInfo
        {
            // The complement of the method above: only products private to this culture pass.
            return products.Where(p => p.PrivateLocale.Contains(cultureName));
        }
        private static IEnumerable<T> FilteringAxisGroupType<T>(this IEnumerable<T> products, ModelService.Component.Project.GroupCategory category) where T : IMotorProductInfo
        {
            switch (category.Type)
            {
                case ModelService.Component.Project.MultiAxisType.MultiAxisServoAmp:
                    // A multi-axis amplifier must first allow multi-axis use; the parent type then
                    // adds one further flag for simple or boost-type converters.
                    var response = products.Where(p => p.IsSelectableMultiAxisServoAmp);
                    if (category.ParentType == ModelService.Component.Project.ParentType.SimpleConverter)
                    {
                        return response.Where(p => p.IsSelectableSimpleConverter);
                    }
                    if (category.ParentType == ModelService.Component.Project.ParentType.BoostTypeSimpleConverter)
                    {
                        return response.Where(p => p.IsSelectableBoostTypeSimpleConverter);
                    }
                    // Any other parent type keeps every multi-axis-capable product.
                    return response;
                case ModelService.Component.Project.MultiAxisType.MultiAxisDriveUnit:
                    // Drive units need both the regeneration-converter flag and the drive-unit
                    // flag.
                    return products.Where(p => p.IsSelectableRegenerationConverterJ5).Where(p => p.IsSelectableMultiAxisDriveUnit);
                case ModelService.Component.Project.MultiAxisType.PowerRegenerationConverterJ5:
                    return products.Where(p => p.IsSelectableRegenerationConverterJ5);
                case ModelService.Component.Project.MultiAxisType.PowerRegenerationCommonConverter:
                    return products.Where(p => p.IsSelectableRegenerationConverter);
                case ModelService.Component.Project.MultiAxisType.None:
                case ModelService.Component.Project.MultiAxisType.NotCommonBus:
                    // Plain single-axis and not-common-bus groups share the single-axis flag.
                    return products.Where(p => p.IsSelectableSingleAxis);
                case ModelService.Component.Project.MultiAxisType.SimpleConverter:
                    return products.Where(p => p.IsSelectableSimpleConverter);
                case ModelService.Component.Project.MultiAxisType.BoostTypeSimpleConverter:
                    return products.Where(p => p.IsSelectableBoostTypeSimpleConverter);
                case ModelService.Component.Project.MultiAxisType.MultifunctionConverter:
                    return products.Where(p => p.IsSelectableMultifunctionConverter);
                // An unlisted axis type leaves the products unfiltered.
                default:
                    return products;
            }
        }
        
        public static string GetMaxSpeedSpecialSymbol(this IMotorSeriesInfo motorSeries)
        {
            // Returns "V" only when IsMaxSpeedUpMotor holds for the series, otherwise an empty
            // string.
            if (IsMaxSpeedUpMotor(motorSeries))
            {
                return "V";
            }
            return string.Empty;
        }
        public static string GetVoltageWideRangeSymbol(this IMotorSeriesInfo motorSeries)
        {
            // Returns "W" when the series name contains the prefix and at least one motor name
            // ends in "W"; both tests are case-sensitive.
            if (motorSeries.SeriesName.Contains("HK-"))
            {
                if (motorSeries.MotorList.Any(motorInfo => motorInfo.Name.EndsWith("W")))
                {
                    return "W";
                }
            }
            return string.Empty;
        }
        public static string GetDisplayRatedSpeed(this IMotorSeriesInfo motorSeries)
        {
            // Appends the unit with no space and uses decimal.ToString with the current culture,
            // so a linear speed of 2.5 shows as "2.5m/s" or "2,5m/s" depending on culture; 3000 on
            // a rotary series gives "3000r/min".
            string unit = motorSeries is LinearMotorSeries ? "m/s" : "r/min";
            return motorSeries.RatedSpeed.ToString() + unit;
        }
        public static string GetDisplayPowerSupplyVoltage(this IMotorSeriesInfo motorSeries)
        {
            int voltage = motorSeries.PowerSupplyVoltage;
            string type;
            // Supplies of 24 and 48 are labelled DC and every other voltage AC: 48 gives "DC48V",
            // 200 gives "AC200V".
            switch (voltage)
            {
                case 24:
                case 48:
                    type = "DC";
                    break;
                default:
                    type = "AC";
                    break;
            }
            return type + voltage.ToString() + "V";
        }

        public static bool ContainsBrakeMotor(IEnumerable<IMotorInfo> motorList)
        {
            // True when at least one motor has a brake; an empty list gives false.
            return motorList.Any(motor => motor.HasBrake);
        }
        public static bool ContainsInertiaForDriveUnit(IEnumerable<IEnumerable<RotateMotorInfo>> motorList)
        {
            // True only when some drive-unit model name contains the marker literal. Every other
            // case, including motors with other drive-unit models or none, returns false.
            if (motorList.Any(motors => motors.Any(motor => motor.ApplicableDriveUnitModels.Any(du => du.Contains("MR-J5D")))))
            {
                return true;
            }
            else if (motorList.Any(motors => motors.Any(motor => motor.ApplicableDriveUnitModels.Any())))
            {
                return false;
            }
            else
            {
                return false;
            }
        }

        public static string ValidDriveSeriesNames(IEnumerable<IEnumerable<MotorInfoAbs>> motorList)
        { 
            // Both lists are deferred. driveUnits is checked first, and drives is enumerated only
            // when the marker is absent.
            IEnumerable<string> drives = motorList.SelectMany(motors => motors).SelectMany(motor => motor.ApplicableDriveModels);
            IEnumerable<string> driveUnits = motorList.SelectMany(motors => motors).SelectMany(motor => motor.ApplicableDriveUnitModels);

            // Any drive-unit model containing the marker selects the series name; every other case
            // returns an empty string.
            if (driveUnits.Any(du => du.Contains("MR-J5D")))
            {
                return "MR-J5";
            }
            else if (drives.Any())
            {
                return string.Empty;
            }
            else
            {
                return string.Empty;
            }
        }

        public static string ValidDriveUnitSeriesNames(IEnumerable<IEnumerable<MotorInfoAbs>> motorList)
        {
            IEnumerable<string> driveUnits = motorList.SelectMany(motors => motors).SelectMany(motor => motor.ApplicableDriveUnitModels);

            // Same marker test as above but returns the drive-unit series name; any other case
            // gives an empty string.
            if (driveUnits.Any(du => du.Contains("MR-J5D")))
            {
                return "MR-J5D";
            }
            else if (driveUnits.Any())
            {
                return string.Empty;
            }
            else
            {
                return string.Empty;
            }
        }

        public static bool IsMaxSpeedUpMotor(this IMotorSeriesInfo series)
        {
            var rotate = series as RotateMotorSeries;
            if (rotate != null)
            {
                // All is true when a rotary series holds no RotateMotorInfo at all, so such a
                // series reports true. Any other series kind reports false.
                return rotate.MotorList.OfType<RotateMotorInfo>().All(motor => motor.MaxSpeedSpecial == MaxSpeedSpecial.MaxSpeedUpIncEncoder);
            }
            return false;
        }
        public static decimal GetRatedTorqueOrThrust(this IMotorInfo motorInfo)
        {
            // Linear motors report thrust and every other motor reports torque, so callers can
            // show one rating column for mixed lists.
            var linear = motorInfo as LinearMotorInfo;
            if (linear != null)
            {
                return linear.RatedThrust;
            }
            return motorInfo.RatedTorque;
        }
    }
}
