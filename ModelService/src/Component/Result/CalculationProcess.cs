/*
 * Turns one lazily loaded calculation history into a text report of the symbols it used and its
 * numbered calculation steps, and writes that report to a file the user picks. Items and Symbols
 * convert the history on first read and keep the result. CreateFileContent lays out a padded
 * symbol table followed by each step's expressions. SaveFile writes the text and turns the
 * exception types MustCatchException accepts into a WrongCollection. SaveCalculationProcess chains
 * path selection, content building and writing as Either steps, while CalculationProcessForUITest
 * builds the same text with no title.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using Calculation;
using Calculation.History;
using GalaSoft.MvvmLight;
using SyneRia;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.Localization;
using BrareTra.Win32;
using ModelService.Exceptions;
using BrareTraService.MMvvmLight;

namespace ModelService.Component.Result
{
    /// <summary>
    /// 計算過程を表すクラス。
    /// </summary>
    public class CalculationProcess : ObservableObject
    {
        /// <summary>
        /// 計算過程を作る時に使う区切り文字列。
        /// </summary>
        public static readonly string Separator = "--------------------------------------------------------------------------------------------------------------";
        /// <summary>
        /// The history is not read until a member below needs it; the first access to Value builds
        /// it, and every later member shares that one instance.
        /// </summary>
        Lazy<CalcHistory> calcHistory;
        /// <summary>
        /// Caches for Items and Symbols; null means the value has not been built yet.
        /// </summary>
        IEnumerable<CalculationItem> _item;
        IEnumerable<UsedSymbol> _usedSymbols;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public CalculationProcess(Lazy<CalcHistory> calcHistory, bool canShow)
        {
            this.calcHistory = calcHistory;
            this.CanShowCalculationProcess = canShow;
        }

        /// <summary>
        /// メモリ不足、非管理領域の干渉のいずれか一方、もしくは両方が生じたか。
        /// </summary>
        public bool HasBeenOutOfMemory
        {
            get
            {
                // Reading this property forces the lazy history to load if it has not loaded
                // already.
                return this.calcHistory.Value.HasBeenOutOfMemory;
            }
        }

        /// <summary>
        /// 計算過程を表示できるか。
        /// </summary>
        public bool CanShowCalculationProcess { get; }

        /// <summary>
        /// 計算過程の項目を取得する。
        /// </summary>
        public IEnumerable<CalculationItem> Items
        {
            get
            {
                // CreateCalculationItems runs only on the first read; later reads return the
                // stored sequence.
                return this._item ?? (this._item = CalculationItem.CreateCalculationItems(this.calcHistory.Value.Calc));
            }
        }

        /// <summary>
        /// 計算で使用した変数の情報を取得する。
        /// </summary>
        public IEnumerable<UsedSymbol> Symbols
        {
            get
            {
                // Same caching as Items: CreateSymbols runs once and its list is reused.
                return this._usedSymbols ?? (this._usedSymbols = UsedSymbol.CreateSymbols(this.calcHistory.Value.Symbols));
            }
        }

        /// <summary>
        /// UI Testで使用する計算過程ファイルの内容。
        /// </summary>
        public string CalculationProcessForUITest
        {
            get
            {
                // An empty title makes CreateFileContent skip the title line, so the text starts
                // at the first separator; a Left result becomes an empty string rather than an
                // exception.
                var fileContent = CreateFileContent(this.Symbols, this.Items, string.Empty);
                return fileContent.Fold(wrong => "", res => res);
            }
        }

        /// <summary>
        /// 計算過程を保存する。
        /// </summary>
        public Either<WrongCollection, bool> SaveCalculationProcess(object token, string calculationProcessTitle)
        {
            // Asks for a .txt save path; the final argument builds the FileSavePathTooLong error
            // the helper can return instead of a path.
            var maybeFilePath = FileDialogHelper.SelectFilePath(
                true,
                "CalculationProcess",
                "*.txt",
                string.Empty,
                token,
                () => new WrongCollection(new Wrong(new AlertException(AlertNo.FileSavePathTooLong))));

            // Each SelectMany runs its step only with the previous step's Right value, so a Left
            // from path selection skips content creation and writing and becomes the result.
            var result = maybeFilePath
                .SelectMany(filePath => CreateFileContent(this.Symbols, this.Items, calculationProcessTitle), (filePath, fileContent) => new { filePath, fileContent })
                .SelectMany(a => SaveFile(a.filePath, a.fileContent), (a, saveRes) => saveRes);
            return result;
        }

        /// <summary>
        /// 計算で使用した変数と計算過程を使って、ファイルの中身を作成する。
        /// </summary>
        static Either<WrongCollection, string> CreateFileContent(IEnumerable<UsedSymbol> symbols, IEnumerable<CalculationItem> items, string calculationProcessTitle)
        {
            // Header captions use the same four keys as each symbol row, so widths are measured
            // the same way for both.
            var headerDictionary = new Dictionary<string, string>()
            {
                { "Symbol", Translater.Translate("Symbol", false) },
                { "Content", Translater.Translate("Content", false) },
                { "Data", Translater.Translate("Data", false) },
                { "Unit", Translater.Translate("Unit", false) },
            };

            var symbolsDictionaryCollection = symbols
                .Select(symbol => new Dictionary<string, string>()
                {
                    { "Symbol", symbol.Symbol.ToString() },
                    { "Content", Translater.Translate(symbol.Caption, false) },
                    { "Data", symbol.Value },
                    { "Unit", symbol.Unit },
                });

            // Each of the first three columns is as wide, by LengthB, as its header or its widest
            // entry; for example a header measuring 6 and a widest symbol measuring 9 pad column
            // one to 9. Unit is the last column, so it is never padded.
            int maxLengthB1 = Math.Max(headerDictionary["Symbol"].LengthB(), symbolsDictionaryCollection.MaxOrDefault(usedSymbol => usedSymbol["Symbol"].LengthB()));
            int maxLengthB2 = Math.Max(headerDictionary["Content"].LengthB(), symbolsDictionaryCollection.MaxOrDefault(usedSymbol => usedSymbol["Content"].LengthB()));
            int maxLengthB3 = Math.Max(headerDictionary["Data"].LengthB(), symbolsDictionaryCollection.MaxOrDefault(usedSymbol => usedSymbol["Data"].LengthB()));

            var builder = new StringBuilder();

            if (!string.IsNullOrEmpty(calculationProcessTitle))
            {
                // The title is translated and printed first only when it is non-empty;
                // SaveCalculationProcess passes the caller's title, the UI test property an empty
                // one.
                builder.AppendLine(Translater.Translate(calculationProcessTitle, false));
            }

            builder.AppendLine(Separator);
            // Columns are joined by two spaces; padding with PadRightB makes every row's later
            // columns start at the same position as the header's.
            builder.AppendLine(headerDictionary["Symbol"].PadRightB(maxLengthB1) + "  " + headerDictionary["Content"].PadRightB(maxLengthB2) + "  " + headerDictionary["Data"].PadRightB(maxLengthB3) + "  " + headerDictionary["Unit"]);
            builder.AppendLine(Separator);

            foreach (var symbolsDictionary in symbolsDictionaryCollection)
            {
                builder.AppendLine(symbolsDictionary["Symbol"].PadRightB(maxLengthB1) + "  " + symbolsDictionary["Content"].PadRightB(maxLengthB2) + "  " + symbolsDictionary["Data"].PadRightB(maxLengthB3) + "  " + symbolsDictionary["Unit"]);
            }

            // Each step starts after a separator with its number right-aligned in two characters
            // and its translated caption, e.g. Number 3 gives " 3." and Number 12 gives "12.".
            foreach (var item in items)
            {
                builder.AppendLine(Separator);
                builder.AppendLine(string.Format("{0,2}.{1}", item.Number, Translater.Translate(item.Caption, false)));
                foreach (var expression in item.Expressions)
                {
                    // A run of blanks as wide as the symbol by LengthB, so the = on the two
                    // continuation lines sits under the first line's =; a symbol measuring 2
                    // yields two spaces.
                    var spaceByWidthOfExpression = new string(' ', expression.Symbol.ToString().LengthB());
                    // Each expression prints three lines: the symbol with its formula, the formula
                    // with values substituted, then the value with its unit.
                    builder.AppendLine(("    " + expression.Symbol + " = " + expression.Expression).ToString());
                    builder.AppendLine(("    " + spaceByWidthOfExpression + " = " + expression.AssignedExpression).ToString());
                    // A judged result gets its translated name added after the unit; plain values
                    // end at the unit.
                    if (expression.Result != Result.None)
                    {
                        builder.AppendLine("    " + spaceByWidthOfExpression + " = " + expression.Value + " [" + expression.Unit + "]  ..... <" + Translater.Translate(expression.Result.ToString(), false) + ">");
                    }
                    else
                    {
                        builder.AppendLine("    " + spaceByWidthOfExpression + " = " + expression.Value + " [" + expression.Unit + "]");
                    }
                }
            }

            // Building the text has no failing path here, so the content is always a Right.
            var fileContent = Either<WrongCollection>.Right(builder.ToString());
            return fileContent;
        }

        /// <summary>
        /// 計算過程をファイルに保存する。
        /// </summary>
        static Either<WrongCollection, bool> SaveFile(string filePath, string fileContent)
        {
            // WriteAllText creates the file or overwrites an existing one, writing UTF-8.
            try
            {
                File.WriteAllText(filePath, fileContent);
                return Either<WrongCollection>.Right(true);
            }
            catch (Exception exception)
                when (MustCatchException(exception))
            {
                // Only exceptions accepted by MustCatchException reach this block; any other
                // exception propagates out of this method.
                AlertNo alertNo;
                // PathTooLongException is tested before the fallback because it is also an
                // IOException; every other caught type maps to FileSaveUnknownError.
                if (exception is PathTooLongException)
                {
                    alertNo = AlertNo.FileSavePathTooLong;
                }
                else if (exception is UnauthorizedAccessException)
                {
                    alertNo = AlertNo.FileSaveUnauthorizedAccess;
                }
                else
                {
                    alertNo = AlertNo.FileSaveUnknownError;
                }

                // The caught exception is kept inside the AlertException together with the chosen
                // alert number.
                return Either<bool>.Left(new WrongCollection(new Wrong(new AlertException(exception, alertNo))));
            }
        }

        /// <summary>
        /// catchするべき例外を表すならtrue。
        /// </summary>
        /// <remarks>
        /// https://msdn.microsoft.com/ja-jp/library/dd997415(v=vs.100).aspx を参照。
        /// </remarks>
        public static bool MustCatchException(Exception ex)
        {
            // True for argument errors, path and I/O failures, access denial,
            // NotSupportedException and SecurityException; SaveFile uses it as its exception
            // filter.
            return ex is ArgumentException
                || ex is ArgumentNullException
                || ex is PathTooLongException
                || ex is DirectoryNotFoundException
                || ex is IOException
                || ex is UnauthorizedAccessException
                || ex is NotSupportedException
                || ex is SecurityException;
        }
    }
}
