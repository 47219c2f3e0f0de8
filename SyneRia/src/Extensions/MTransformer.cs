/*
 * Converts an Either from the Core namespace into a Sprache parse result, so code that returns
 * Either can be used inside a parser.
 */
using SyneRia.Core;
using SyneRia.Parser;
using Sprache;
using System.Linq;

namespace SyneRia.Extensions
{
    public static class MTransformer
    {
        public static IResult<T> Trans<T>(this Core.Either<string, T> self, IInput input)
        {
            // A Left value becomes a failure at the given input with no expectations, and a Right
            // value is passed to Success with the same input.
            return self.Fold<IResult<T>>(e => Result.Failure<T>(input, e, Enumerable.Empty<string>()),
                                         s => s.Success(input));
        }
    }
}
