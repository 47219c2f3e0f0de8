/*
 * Flattens a sequence of calculation-history elements into numbered items, each holding the
 * display rows built from one element. Both public overloads delegate to the private builder. They
 * differ only in which CalculationExpression constructor the passed delegate calls, so velocity
 * handling is chosen per call.
 */
using System.Collections.Generic;
using System.Linq;
using SyneRia;
using SyneRia.Core;
using SyneRia.Extensions;
using M = global::Calculation.History;


namespace ModelService.Component.Result
{
	public class CalculationItem
	{
		public CalculationItem(int number, string caption, IEnumerable<CalculationExpression> expressions)
		{
			Number      = number;
			Caption     = caption;
			Expressions = expressions;
		}

		public int Number { get; }

		public string Caption { get; }

		public IEnumerable<CalculationExpression> Expressions { get; }


		public static IEnumerable<CalculationItem> CreateCalculationItems(IEnumerable<M.IHistoricalElement> calcHistoryElements)
		{
			return CreateCalculationItems(calcHistoryElements,
				                          historicalValue => new CalculationExpression(historicalValue));
		}

		public static IEnumerable<CalculationItem> CreateCalculationItems(IEnumerable<M.IHistoricalElement> calcHistoryElements, bool isVelocityCalculation, bool isVelocityResult, Option<int> pole)
		{
			return CreateCalculationItems(calcHistoryElements, 
				                          historicalValue => new CalculationExpression(historicalValue, isVelocityCalculation, isVelocityResult, pole));
		}

		/// <summary>
		/// The list is filled eagerly, so every CalculationExpression is built before this returns.
		/// </summary>
		private static IEnumerable<CalculationItem> CreateCalculationItems(IEnumerable<M.IHistoricalElement> calcHistoryElements, System.Func<M.IHistoricalValue, CalculationExpression> expressionCreator)
		{
			var calculationItems = new List<CalculationItem>();

			// Numbering starts at 1 and advances once per element, whatever its shape, so an
			// element that yields no rows still uses up a number.
			var i = 1;
			foreach (var historicalElemente in calcHistoryElements)
			{
				var calculationExpressions = new List<CalculationExpression>();

				var historicalValue = historicalElemente as M.IHistoricalValue;
				if (historicalValue != null)
				{
					calculationExpressions.Add(expressionCreator(historicalValue));
				}
				else
				{
					var historicalArray = historicalElemente as M.HistoricalArray;
					if (historicalArray != null)
					{
						calculationExpressions.AddRange(historicalArray.Select(historicalItem => expressionCreator(historicalItem)));
					}
					else
					{
						// Any element that is neither a single value nor an array is cast to a
						// matrix, and a different type makes the cast throw InvalidCastException.
						// A matrix is flattened row by row into one list of rows.
						var calcMatrix = (M.HistoricalMatrix)historicalElemente;
						foreach (var calcArray in calcMatrix)
						{
							calculationExpressions.AddRange(calcArray.Select(historicalItem => expressionCreator(historicalItem)));
						}
					}
				}

				calculationItems.Add(new CalculationItem(i++, historicalElemente.Caption, calculationExpressions));
			}

			return calculationItems;
		}
	}
}
