/*
 * Builds and saves a text report of a calculation: a table of used symbols, then the calculation
 * steps grouped on three levels. Expressions and Symbols read the lazily loaded history on first
 * access and cache their result in private fields. The headline and symbol-order tables chosen by
 * MechanismType decide which history elements appear and in what order. SaveCalculationProcess
 * asks for a target path, renders both parts through CreateFileContent and writes them with
 * SaveFile, reporting failures as a WrongCollection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SyneRia;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.Localization;
using ModelService.Exceptions;
using M = global::Calculation.History;


namespace ModelService.Component.Result
{
	public class HierarchicalCalculationProcess
	{
		static readonly string Separator = "--------------------------------------------------------------------------------------------------------------";

		/// <summary>
		/// Cached result of Expressions. It holds a deferred LINQ query, so each enumeration
		/// regroups the history and builds fresh rows.
		/// </summary>
		IEnumerable<HierarchicalCalculationItem> _expressions;

		/// <summary>
		/// Cached result of Symbols, filled on first read.
		/// </summary>
		IEnumerable<UsedSymbol> _symbols;

		public HierarchicalCalculationProcess
		(
			Lazy<M.CalcHistory>       calcHistory,
			Mechanism.MechanismType  mechanismType, 
			Option<int>              pole,
            bool                     canShowCaculationProcess
		)
		{
			CalcHistory = calcHistory;
			MechanismType = mechanismType;
			Pole = pole;
			CanShowCalculationProcess = canShowCaculationProcess;
		}


		private Lazy<M.CalcHistory> CalcHistory { get; }

		private Mechanism.MechanismType MechanismType { get; }

		private Option<int> Pole { get; }

		/// <summary>
		/// Reading this forces the lazy history to load.
		/// </summary>
		public bool HasBeenOutOfMemory => CalcHistory.Value.HasBeenOutOfMemory;

		public bool CanShowCalculationProcess { get; }

		public IEnumerable<HierarchicalCalculationItem> Expressions
		{
			get { return _expressions ?? (_expressions = CreateExpressions(CalcHistory.Value.Calc, MechanismType, Pole)); }
		}

		public IEnumerable<UsedSymbol> Symbols
		{
			get { return _symbols ?? (_symbols = CreateSymbols(CalcHistory.Value, MechanismType)); }
		}

		public Either<WrongCollection, bool> SaveCalculationProcess(object token, string calculationProcessTitle, string notes)
		{
			// The file dialog runs first, and the content and the write are chained onto its
			// result through query syntax. The last dialog argument supplies a FileSavePathTooLong
			// error for the helper.
			return
				from filePath     in BrareTra.Win32.FileDialogHelper.SelectFilePath(true, "CalculationProcess", "*.txt", string.Empty, token, () => new WrongCollection(new Wrong(new AlertException(AlertNo.FileSavePathTooLong))))
				from fileContent  in CreateFileContent(calculationProcessTitle, notes)
				from saveRes      in SaveFile(filePath, fileContent)
				select saveRes;
		}


		Either<WrongCollection, string> CreateFileContent(string calculationProcessTitle, string notes)
		{

			// Header captions and symbol cells use the same keys, so one padding scheme serves
			// both the header row and each symbol row.
			var dicOfItemNames = new Dictionary<string, string>
			{
				{ "Symbol",   Translater.Translate("Symbol") },
				{ "Content",  Translater.Translate("Content") },
				{ "Data" ,    Translater.Translate("Data") },
				{ "Unit",     Translater.Translate("Unit") } 
			};
			// This is a deferred query. It is enumerated by each of the three width calculations
			// and again by the row loop, and it translates the captions on every pass.
			var dicOfUsedSymbols = Symbols.Select(symbol => new Dictionary<string, string>
			{
				{ "Symbol",   symbol.Symbol.ToString() },
				{ "Content",  Translater.Translate(symbol.Caption) },
				{ "Data",     symbol.Value },
				{ "Unit",     symbol.Unit }
			});

			// Each column is as wide as its widest cell by LengthB, header included, and with no
			// symbols MaxOrDefault leaves the header width. Unit is the last column and is not
			// padded. Columns are joined by two spaces.
			var maxSymbolLengthB   = Math.Max(dicOfItemNames["Symbol"].LengthB(),  dicOfUsedSymbols.MaxOrDefault(usedSymbol => usedSymbol["Symbol"].LengthB()));
			var maxContentLengthB  = Math.Max(dicOfItemNames["Content"].LengthB(), dicOfUsedSymbols.MaxOrDefault(usedSymbol => usedSymbol["Content"].LengthB()));
			var maxDataLengthB     = Math.Max(dicOfItemNames["Data"].LengthB(),    dicOfUsedSymbols.MaxOrDefault(usedSymbol => usedSymbol["Data"].LengthB()));

			var builder = new StringBuilder();
			if (!string.IsNullOrEmpty(calculationProcessTitle))
			{
				builder.AppendLine(Translater.Translate(calculationProcessTitle));
			}

			builder.AppendLine(Translater.Translate(notes));
			builder.AppendLine(Separator);
			builder.AppendLine(dicOfItemNames["Symbol"].PadRightB(maxSymbolLengthB) + "  " + dicOfItemNames["Content"].PadRightB(maxContentLengthB) + "  " + dicOfItemNames["Data"].PadRightB(maxDataLengthB) + "  " + dicOfItemNames["Unit"]);
			builder.AppendLine(Separator);

			foreach (var usedSymbol in dicOfUsedSymbols)
			{
				builder.AppendLine(usedSymbol["Symbol"].PadRightB(maxSymbolLengthB) + "  " + usedSymbol["Content"].PadRightB(maxContentLengthB) + "  " + usedSymbol["Data"].PadRightB(maxDataLengthB) + "  " + usedSymbol["Unit"]);
			}

			builder.AppendLine(Separator);

			// Primary and secondary headings are wrapped in << >>, followed by the numbered items.
			// Each row prints as symbol = formula, then = substituted formula, then = value
			// [unit], plus the translated result when it is not None. Optional r/min and Hz lines
			// come last.
			foreach (var item1 in Expressions)
			{
				builder.AppendLine("<<" + item1.Number + "." + Translater.Translate(item1.Caption) + ">>");

				foreach (var item2 in item1.Children)
				{
					builder.AppendLine("\t<<" + item2.Number + "." + Translater.Translate(item2.Caption) + ">>");

					foreach (var item3 in item2.Children)
					{
						builder.AppendLine($"\t\t{item3.Number,2}.{Translater.Translate(item3.Caption)}");
						foreach (var item4 in item3.Expressions)
						{
							builder.AppendLine(("\t\t\t" + item4.Symbol + " = " + item4.Expression).ToString());
							builder.AppendLine(("\t\t\t\t = " + item4.AssignedExpression).ToString());
							if (item4.Result != Result.None)
							{
								builder.AppendLine("\t\t\t\t = " + item4.Value + " [" + item4.Unit + "]  ..... <" + Translater.Translate(item4.Result.ToString()) + ">");
							}
							else
							{
								builder.AppendLine("\t\t\t\t = " + item4.Value + " [" + item4.Unit + "]");
							}

							if (!string.IsNullOrEmpty(item4.RpmValue))
							{
								builder.AppendLine("\t\t\t\t = " + item4.RpmValue);
							}

							if (!string.IsNullOrEmpty(item4.HzValue))
							{
								builder.AppendLine("\t\t\t\t = " + item4.HzValue);
							}
						}
					}

					// A blank line closes each secondary group.
					builder.AppendLine(string.Empty);
				}
			}

			return Either<WrongCollection>.Right(builder.ToString());
		}

		/// <summary>
		/// Only exceptions that MustCatchException accepts become alerts, and others propagate.
		/// Path-too-long and access-denied get their own alert numbers, and every other caught
		/// exception gets the unknown-error one.
		/// </summary>
		static Either<WrongCollection, bool> SaveFile(string filePath, string fileContent)
		{
			try
			{
				File.WriteAllText(filePath, fileContent);
				return Either<WrongCollection>.Right(true);
			}
			catch (Exception ex) when (CalculationProcess.MustCatchException(ex))
			{
				var alertNo =
					(ex is PathTooLongException)        ? AlertNo.FileSavePathTooLong :
					(ex is UnauthorizedAccessException) ? AlertNo.FileSaveUnauthorizedAccess :
					AlertNo.FileSaveUnknownError;

				return Either<bool>.Left(new WrongCollection(new Wrong(new AlertException(ex, alertNo))));
			}
		}

		/// <summary>
		/// Yields pairs in headline-definition order. A definition with no element of matching
		/// Caption is skipped, and when several elements share a caption only the first is paired.
		/// </summary>
		private static IEnumerable<Tuple<HeadlineDefinition, M.IHistoricalElement>> Combine(IEnumerable<HeadlineDefinition> headlineDefinitions, IEnumerable<M.IHistoricalElement> calcHistoryElements)
		{
			foreach (var headlineDefinition in headlineDefinitions)
			{
				var calcHistoryElement = calcHistoryElements.FirstOrDefault(calcHistroy => calcHistroy.Caption == headlineDefinition.ItemName);
				if (calcHistoryElement != null)
				{
					yield return Tuple.Create(headlineDefinition, calcHistoryElement);
				}
			}
		}

		/// <summary>
		/// Groups pairs by primary category in first-seen order and numbers the groups from 1. That
		/// number is passed down, so child numbers read like 2-1 and 2-1-3.
		/// </summary>
		private static IEnumerable<HierarchicalCalculationItem> CreateExpressions(IEnumerable<M.IHistoricalElement> calcHistoryElements, Mechanism.MechanismType mechanismType, Option<int> pole)
		{
			return
				Combine(ApplicationInfo.HeadlineDefinisions[mechanismType], calcHistoryElements)
				.GroupBy(tuple => tuple.Item1.PrimaryCategory)
				.Select((tuple, i) =>
				new HierarchicalCalculationItem(
					number		: $"{i + 1}",
					caption     : tuple.Key,
					expressions : Enumerable.Empty<CalculationExpression>(),
					children    : CreateExpressions(tuple, i + 1, pole)));
		}

		/// <summary>
		/// Groups by secondary category within one primary group. For primary number 2, the second
		/// secondary group is "2-2" and its third item is "2-2-3".
		/// </summary>
		private static IEnumerable<HierarchicalCalculationItem> CreateExpressions(IEnumerable<Tuple<HeadlineDefinition, M.IHistoricalElement>> tuples, int number, Option<int> pole)
		{
			return
				tuples
				.GroupBy(tuple => tuple.Item1.SecondaryCategory)
				.Select((grp, index) =>
				new HierarchicalCalculationItem(
					number      : $"{number}-{index + 1}",
					caption     : grp.Key,
					expressions : Enumerable.Empty<CalculationExpression>(),
					children    : grp.Select((tuple, i) => CreateExpressions(tuple, $"{number}-{index + 1}-{i+1}", pole))));
		}

		/// <summary>
		/// Wraps the single history element in an array to reuse CalculationItem, then flattens its
		/// items into one list of rows. Items at this level are leaves with no children.
		/// </summary>
		private static HierarchicalCalculationItem CreateExpressions(Tuple<HeadlineDefinition, M.IHistoricalElement> tuple, string number, Option<int> pole)
		{
			return new HierarchicalCalculationItem(number, 
				tuple.Item1.ItemName, 
				CalculationItem.CreateCalculationItems(new[]{tuple.Item2}, tuple.Item1.IsVelocityCalculation, tuple.Item1.IsVelocityResult, pole).SelectMany(e => e.Expressions),
				Enumerable.Empty<HierarchicalCalculationItem>());
		}

		/// <summary>
		/// Symbols come from the history's symbol list. When the calculation list holds an element
		/// with symbol TMGloss that is a HistoricalValue, that element is also added with Cons.
		/// </summary>
		private static IEnumerable<UsedSymbol> CreateSymbols(M.CalcHistory calcHistory, Mechanism.MechanismType mechanismType)
		{
			var calcHistoryElements = calcHistory.Symbols;

			var TMGlossCalcElement = calcHistory.Calc.FirstOrDefault(his => his.Symbol == ((MString)"TMGloss"));
			if (TMGlossCalcElement is M.HistoricalValue)
			{
				var calcValues = (M.HistoricalValue)TMGlossCalcElement;
				calcHistoryElements = calcHistoryElements.Cons(calcValues);
			}

			return UsedSymbol.CreateSymbols(OrderByDefinitions(calcHistoryElements, mechanismType));
		}

		/// <summary>
		/// The symbol-order table sets both order and membership: elements whose caption is not
		/// listed are dropped, and for a repeated caption only the first element is taken.
		/// </summary>
		private static IEnumerable<M.IHistoricalElement> OrderByDefinitions(IEnumerable<M.IHistoricalElement> historicalElements, Mechanism.MechanismType mechanismType)
		{
			foreach (var order in ApplicationInfo.SymbolOrderDefinisions[mechanismType])
			{
				var ret = historicalElements.FirstOrDefault(his => his.Caption == order);
				if (ret != null)
				{
					yield return ConvertToRpm(ret);
				}
			}
		}

		/// <summary>
		/// A single value in rad/s is replaced by a new value with the same symbol and caption,
		/// converted to r/min and rounded down. Other elements pass through unchanged.
		/// </summary>
		private static M.IHistoricalElement ConvertToRpm(M.IHistoricalElement historicalElement)
		{
			if (historicalElement.Unit == "rad/s" && historicalElement is M.HistoricalValue)
			{
				var historicalValue = (M.HistoricalValue)historicalElement;
				var rpmValue        = SyneRia.Math.UnitConvert.ConvertRadsToRpm(historicalValue.ToDecimal()).Round(DecimalExtensions.RoundType.RoundDown);
				var calcValues      = new M.HistoricalValue(rpmValue);
				return new M.HistoricalValue(calcValues, historicalElement.Symbol, historicalElement.Caption, "r/min");
			}

			return historicalElement;
		}
	}
}
