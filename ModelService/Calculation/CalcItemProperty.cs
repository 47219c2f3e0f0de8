using System.Linq;
using SyneRia;

namespace Calculation
{
    /// <summary>
    /// The identity of a named quantity of the calculation: its symbol, its caption (a resource
    /// key, also the item name in the headline and symbol-order definitions), its unit and the
    /// decimal places its value is shown with.
    /// </summary>
    public class CalcItemProperty
    {
        public CalcItemProperty(MString symbol, string caption, string unit, int decimalScale)
        {
            this.Symbol = symbol;
            this.Caption = caption;
            this.Unit = unit;
            this.DecimalScale = decimalScale;
        }

        public MString Symbol { get; }

        public string Caption { get; }

        public string Unit { get; }

        public int DecimalScale { get; }

        /// <summary>
        /// The same quantity for one entry of an array or matrix: the indices are added to the
        /// symbol's subscript, e.g. ωM with 3 gives ωM3, P with 2 and 1 gives P2,1.
        /// </summary>
        public CalcItemProperty Indexed(params int[] indices)
        {
            if (MString.IsNullOrEmpty(this.Symbol))
            {
                return this;
            }
            var text = this.Symbol.ToString();
            var index = string.Join(",", indices.Select(i => i.ToString()));
            // A single subscript running to the end is extended; otherwise the index becomes the subscript.
            var subscriptStart = (this.Symbol.Suffix.Length > 0 && this.Symbol.SubscriptInfos.Count() == 1)
                ? this.Symbol.MainSymbol.Length
                : text.Length;
            return new CalcItemProperty(new MString(text + index, subscriptStart), this.Caption, this.Unit, this.DecimalScale);
        }
    }
}
