/*
 * Turns one calculation-history value into a display row of symbol, formula, substituted formula,
 * value, unit and result. The velocity-aware constructor fills the same fields, but it passes the
 * substituted formula through UnitConvertAssignedExpression. It then builds RpmValue and HzValue
 * text from the Value already set. The shorter constructor leaves those two properties null.
 */
using System.Linq;
using SyneRia;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.Localization;
using ModelService.Calculation;
using M = global::Calculation.History;

namespace ModelService.Component.Result
{
	public class CalculationExpression
	{
		/// <summary>
		/// Shown as Value when the history value has no display text.
		/// </summary>
		static readonly string NullValue = "-";

		public CalculationExpression(MString symbol, MString expression, MString assignedExpression, string value, string unit, Result result)
		{
			Symbol                 = symbol;
			Expression             = expression;
			AssignedExpression     = assignedExpression;
			Value                  = value;
			Unit                   = unit;
			Result                 = result;
		}

		public CalculationExpression(M.IHistoricalValue value) : this(
			symbol             : value.Symbol,
			expression         : value.Expression,
			assignedExpression : value.AssignedExpression,
			value              : value.ValueForDisplay ?? NullValue,
			unit               : value.Unit,
			result             : value.GetResult<M.HistoricalValue, M.HistoricalValueAdapter>())
		{
		}

		public CalculationExpression(M.IHistoricalValue value, bool isVelocityCalculation, bool isVelocityResult, Option<int> pole) : this(
			symbol             : value.Symbol,
			expression         : value.Expression,
			assignedExpression : UnitConvertAssignedExpression(value.AssignedExpression, isVelocityResult),
			value              : value.ValueForDisplay ?? NullValue,
			unit               : value.Unit,
			result             : value.GetResult<M.HistoricalValue, M.HistoricalValueAdapter>())
		{
			// These run after the chained constructor, so Value already holds the display text or
			// NullValue. When their flag is set, both conversions parse Value with decimal.Parse,
			// so it must be decimal text.
			RpmValue = ConvertRpmValue(Value, isVelocityCalculation);
			HzValue = ConvertHzValue(Value, isVelocityCalculation, pole);
		}

		public MString Symbol { get; }

		public MString Expression { get; }

		public MString AssignedExpression { get; }

		public string Value { get; }

		public string Unit { get; }

		public string RpmValue { get; }

		public string HzValue { get; }

		public Result Result { get; }


		static MString UnitConvertAssignedExpression(MString assignedExpression, bool isVelocityResult)
		{
			// Only a velocity result whose main symbol holds a ratio is rewritten. For MainSymbol
			// "10/20*100", left is the converted 10 and right is the converted 20, cut at '*' and
			// passed through Round. The result is "left / right * 100", with six decimals on each
			// side. Any text after a second '/' is not used.
			if (isVelocityResult && assignedExpression.MainSymbol.Contains('/'))
			{
				var splitValues	= assignedExpression.MainSymbol.Split('/');
				var left        = SyneRia.Math.UnitConvert.ConvertRadsToRpm(decimal.Parse(splitValues[0])).ToString("F6");
				var right       = SyneRia.Math.UnitConvert.ConvertRadsToRpm(decimal.Parse(splitValues[1].Split('*')[0])).Round().ToString("F6");
				return (MString)$"{left} / {right} * 100";
			}
			else
			{
				return assignedExpression;
			}
		}

		/// <summary>
		/// Returns an empty string when the flag is off, and the file writer then prints no extra
		/// line. Otherwise the text shows the formula and the converted value with six decimals.
		/// </summary>
		static string ConvertRpmValue(string value, bool isVelocityResult)
		{
			if (isVelocityResult)
			{
				var rpmValue = SyneRia.Math.UnitConvert.ConvertRadsToRpm(decimal.Parse(value)).ToString("F6");
				return $"{value} * 60 / (2 * π) = {rpmValue} [r/min]";
			}
			else
			{
				return string.Empty;
			}
		}

		static string ConvertHzValue(string value, bool isVelocityResult, Option<int> pole)
		{
			if (isVelocityResult)
			{
				// With no pole number the Hz text is empty, so it is skipped just like the
				// non-velocity case. The pole count goes both into the conversion and into the
				// printed formula.
				return pole.Return(p => 
				{
					var hzValue = SyneRia.Math.UnitConvert.ConvertRadsToHz(decimal.Parse(value), p).ToString("F6");
					return $"{value} * 60 / (2 * π) / (120 / {p}Pole) = {hzValue} [Hz]";
				}, string.Empty);
			}
			else
			{
				return string.Empty;
			}
		}
	}
}
