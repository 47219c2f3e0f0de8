/*
 * Models one element record that holds a value as text plus a unit selection state, and turns that
 * text into a StandardValue on request.
 */
using System;
using SyneRia.Extensions;
using ModelService.Component;
using Sprache;

namespace Views.Project.Converter.Sw2SelSsv
{
    public class ElementSetting
    {
        [ParseTarget]
        public ElementSetting(string value, int unitSelectionState)
        {
            Value = value;
            UnitSelectionState = unitSelectionState;
        }

        public static Parser<ElementSetting> ElementDataParser
            => SyneRia.Parser.CsvParser.RecordParser<ElementSetting>();

        public string Value { get; }

        public int UnitSelectionState { get; }

        /// <summary>
        /// Parses Value afresh on each read using NumberStyles.Number, so a new StandardValue is
        /// built every time.
        /// </summary>
        public StandardValue StandardValue
            => new StandardValue(Value.ParseToInvariantDecimal(System.Globalization.NumberStyles.Number));
    }
}
