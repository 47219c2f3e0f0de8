namespace SyneRia.Parser
{
    using System.Collections.Generic;
    using System.Linq;

    using global::Sprache;

    using SyneRia.Extensions;

    /// <summary>
    /// Parsers of comma-separated records, one record a line. A field may be quoted with double
    /// quotes, in which a doubled quote stands for one quote.
    /// </summary>
    public static class CsvParser
    {
        private static readonly Parser<char> Separator = Parse.Char(',');

        private static readonly Parser<string> QuotedField =
            from open in Parse.Char('"')
            from content in Parse.String("\"\"").Return('"').Or(Parse.CharExcept('"')).Many().Text()
            from close in Parse.Char('"')
            select content;

        private static readonly Parser<string> PlainField =
            Parse.CharExcept(",\r\n").Many().Text();

        private static readonly Parser<string> Field = QuotedField.Or(PlainField);

        /// <summary>
        /// One record: the fields of one line, up to and including its line end.
        /// </summary>
        public static Parser<IEnumerable<string>> Record { get; } =
            from first in Field
            from rest in Separator.Then(_ => Field).Many()
            from end in Parse.LineTerminator
            select new[] { first }.Concat(rest).ToArray();

        /// <summary>
        /// One record whose fields are handed, in order, to the constructor of T marked with
        /// [ParseTarget] that takes as many parameters.
        /// </summary>
        public static Parser<T> RecordParser<T>()
        {
            return input =>
            {
                var record = Record(input);
                if (!record.WasSuccessful)
                {
                    return Result.Failure<T>(record.Remainder, record.Message, record.Expectations);
                }
                return typeof(T).ConstructWithArgs<T>(record.Value).Trans(record.Remainder);
            };
        }
    }
}
