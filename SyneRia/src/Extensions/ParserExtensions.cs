/*
 * Turns a Sprache parser of strings into a parser of T: ConstructWithArgs builds a T from the
 * strings, and MTransformer.Trans receives it with the current input.
 */
using System.Collections.Generic;
using SyneRia.Parser;
using Sprache;

namespace SyneRia.Extensions
{
    public static class ParserExtensions
    {
        public static Parser<T> Me<T>(this Parser<IEnumerable<string>> parse)
        {
            return parse.Bind(s => ParseConstruct<T>(s));
        }

        private static Parser<T> ParseConstruct<T>(IEnumerable<string> xs)
        {
            return new Parser<T>(input => MTransformer.Trans<T>(typeof(T).ConstructWithArgs<T>(xs),input)); 
        }
    }
}
