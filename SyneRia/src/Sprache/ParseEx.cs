/*
 * Sprache combinators: a letter-run parser, and a parser that reports whether any characters
 * matched. There are fallbacks that yield a default or given value when a parser fails without
 * consuming input, and a parser that matches any of several literal strings, longest first.
 * InputValuePair holds a value together with its input position.
 */
using Sprache;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyneRia.Sprache
{
    public static class ParseEx
    {
        /// <summary>(現在のスコープで)アルファベットの並び</summary>
        public static Parser<string> Letters
            => Parse.Text(Parse.AtLeastOnce(Parse.Letter));


        /// <summary>
        /// Only maps the result; if the inner parser fails, this parser fails too.
        /// </summary>
        public static Parser<bool> BoolWhetherAny(this Parser<IEnumerable<char>> characters)
            => Parse.Select(characters, cs => cs.Any());


        /// <summary>パースした文字の並びが空文字ならdefaultを返す</summary>
        public static Parser<string> OrDefault(this Parser<IEnumerable<char>> characters)
            => Parse.Text(
                   Parse.XOr(
                       characters,
                       Parse.Return(string.Empty)
                   )
               );


        /// <summary>
        /// XOr tries the fallback only when the parser failed without consuming input, so a partial
        /// match still fails.
        /// </summary>
        public static Parser<T> OrDefault<T>(this Parser<T> parser)
            => Parse.XOr(
                   parser,
                   Parse.Return((T)default(T))
               );


        /// <summary>パースした文字の並びが空文字ならdafultValを返す</summary>
        public static Parser<string> Or(this Parser<IEnumerable<char>> parser, string dafultVal)
            => Parse.Text(
                   Parse.XOr(
                       parser,
                       Parse.Return(dafultVal)
                   )
               );


        public static Parser<T> Or<T>(this Parser<T> parser, T dafultVal)
            => Parse.XOr(
                   parser,
                   Parse.Return(dafultVal)
               );


        /// <summary>string.Join(args)の文字列のいずれかと一致するParserを作成する。</summary>
        public static Parser<IEnumerable<char>> AnyStringsParser(params string[] args)
            => new Parser<IEnumerable<char>> (input =>
                   {
                       // Longer strings are tried first, so given "<" and "<=", the input "<="
                       // matches the longer one.
                       foreach (var str in args.OrderByDescending(s => s.Length))
                       {
                           var result = Parse.String(str)(input);
                           if (result.WasSuccessful)
                               return Result.Success(result.Value, result.Remainder);
                       }
                       // All candidates failed, and the failure is reported at the original input.
                       return Result.Failure<IEnumerable<char>>(input, $"{nameof(AnyStringsParser)}: No match", Enumerable.Empty<string>());
                   }
               );
    }

    public struct InputValuePair<TVal>
    {
        public IInput Input { get; }

        public TVal Value { get; }

        public InputValuePair(TVal value, IInput input)
        {
            this.Input = input;
            this.Value = value;
        }
    }
}
