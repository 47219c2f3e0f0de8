/*
 * Converts model elements into calculation values and wraps decimals or calculation values into
 * NumericInfo objects tagged with a unit type. ToCalcValue reads the element's standard value,
 * symbol, caption and display decimal scale, and labels the result with the unit text that
 * GetStandardUnitText finds. The CreateNumericInfo overloads accept a plain decimal, a CalcValue
 * converted through ToDecimal, or an optional CalcValue that yields null when empty. The OrNull
 * variants return null whenever the predicate is false.
 */
using System.Linq;
using Calculation;
using Calculation.History;
using SyneRia;
using SyneRia.Core;
using ModelService.Component;
using ModelService.Component.Unit;

namespace ModelService.Calculation
{
    public static class CalcValueHelper
    {
        public static CalcValue<HistoricalValue, HistoricalValueAdapter> ToCalcValue(this Element element)
        {
            var symbol = MString.ToMString(element.Symbol);
            var decimalScale = element.ValueProvider.DisplayDecimalScale;
            var unitType = UnitUtility.GetUnitType(element.UnitTypeProvider.UnitType);
            // The symbol string fills two positions, and the HistoricalValue is returned through
            // its conversion to the CalcValue return type.
            return new HistoricalValue(
                element.StandardValue.Value,
                symbol,
                element.Caption,
                symbol,
                MString.Empty,
                decimalScale,
                GetStandardUnitText(unitType));
        }

        public static string GetStandardUnitText(UnitTypeAbs unitType)
        {
            // Default unit types are labelled with a dash without searching their units.
            if (unitType is UnitTypeDefault)
            {
                return "-";
            }
            else
            {
                // Picks the unit whose StandardFactor is exactly 1, preferring a common unit over
                // an SI unit and falling back to a dash; SingleOrDefault throws if two units of
                // the same kind both have factor 1.
                return unitType
                           .Units
                           .Select(u => new { unit = u, commonUnit = u as CommonUnitBaseAbs })
                           .Where(a => a.commonUnit != null && a.commonUnit.StandardFactor == 1m)
                           .Select(a => a.commonUnit.Text)
                           .SingleOrDefault() ?? unitType
                           .Units
                           .Select(u => new { unit = u, siUnit = u as SIUnitBaseAbs })
                           .Where(a => a.siUnit != null && a.siUnit.StandardFactor == 1m)
                           .Select(a => a.siUnit.Text)
                           .SingleOrDefault() ?? "-";
            }
        }

        internal static NumericInfo CreateNumericInfo(this decimal value, UnitUtility.UnitType unitType)
            => new NumericInfo(value, unitType);
        internal static NumericInfo CreateNumericInfo<V, VA>(this CalcValue<V, VA> value, UnitUtility.UnitType unitType)
            where VA : IValueAdapter<V>, new()
            => new NumericInfo(value.ToDecimal(), unitType);
        /// <summary>
        /// An empty option gives null rather than a NumericInfo, matching the OrNull helpers below.
        /// </summary>
        internal static NumericInfo CreateNumericInfo<V, VA>(this Option<CalcValue<V, VA>> value, UnitUtility.UnitType unitType)
            where VA : IValueAdapter<V>, new()
            => value.Match(
                () => null,
                (v) => new NumericInfo(v.ToDecimal(), unitType)
                );
        internal static NumericInfo CreateNumericInfoOrNull(bool predicate, decimal value, UnitUtility.UnitType unitType)
        {
            if (predicate)
            {
                return CreateNumericInfo(value, unitType);
            }
            else
            {
                return null;
            }
        }
        internal static NumericInfo CreateNumericInfoOrNull<V, VA>(bool predicate, CalcValue<V, VA> value, UnitUtility.UnitType unitType)
            where VA : IValueAdapter<V>, new()
        {
            if (predicate)
            {
                return CreateNumericInfo(value, unitType);
            }
            else
            {
                return null;
            }
        }
    }
}
