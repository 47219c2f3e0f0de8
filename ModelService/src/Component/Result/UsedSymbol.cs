/*
 * Flattens calculation history elements into display records of symbol, caption, value text and
 * unit, which CreateFileContent prints as the symbol table.
 */
using System.Collections.Generic;
using SyneRia;
using Calculation.History;
using Calculation;

namespace ModelService.Component.Result
{
    /// <summary>
    /// 計算で使用した変数に関する情報を表すクラス。
    /// </summary>
    public class UsedSymbol
    {
        /// <summary>
        /// データがない場合の表示
        /// </summary>
        public static readonly string NullValue = "-";

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public UsedSymbol(MString symbol, string caption, string value, string unit)
        {
            Symbol = symbol;
            Caption = caption;
            Value = value;
            Unit = unit;
        }

        /// <summary>
        /// 変数名。
        /// </summary>
        public MString Symbol { get; }

        /// <summary>
        /// 項目名。
        /// </summary>
        public string Caption { get; }

        /// <summary>
        /// 値。
        /// </summary>
        public string Value { get; }

        /// <summary>
        /// 変数に対応する値の単位。
        /// </summary>
        public string Unit { get; }

        /// <summary>
        /// 過去の計算履歴群から、使用した変数群の情報を作る。
        /// </summary>
        public static IEnumerable<UsedSymbol> CreateSymbols(IEnumerable<IHistoricalElement> calcHistoryElements)
        {
            // Built eagerly into a list, so the history is read once and the result keeps one
            // entry per element in input order.
            var usedSymbols = new List<UsedSymbol>();
            foreach (var calcHistoryElement in calcHistoryElements)
            {
                // Only CalcValue<HistoricalValue, HistoricalValueAdapter> elements supply a value,
                // and a null ValueForDisplay still becomes "-"; captions stay untranslated until
                // the file content is built.
                if (calcHistoryElement is CalcValue<HistoricalValue, HistoricalValueAdapter> calcValue)
                {
                    usedSymbols.Add(new UsedSymbol(calcValue.Symbol, calcValue.Caption, calcValue.ValueForDisplay ?? NullValue, calcValue.Unit));
                }
                else
                {
                    // Other element kinds keep their symbol, caption and unit but always show "-"
                    // as the value.
                    usedSymbols.Add(new UsedSymbol(calcHistoryElement.Symbol, calcHistoryElement.Caption, NullValue, calcHistoryElement.Unit));
                }
            }

            return usedSymbols;
        }
    }
}
