/*
 * Sprache shortcuts: Success wraps a value as a successful result at a given input, and Bind
 * chains a parser to one chosen from its value through Parse.Then.
 */
using System;
using Sprache;

namespace SyneRia.Parser
{
    public static class SpracheHelper
    {
        public static IResult<T> Success<T>(this T self, IInput input)
        {
            return Result.Success(self, input);
        }

        public static Parser<TR> Bind<T, TR>(this Parser<T> parse, Func<T, Parser<TR>> f)
        {
            return global::Sprache.Parse.Then(parse, f);
        }
    }
}
