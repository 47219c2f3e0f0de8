/*
 * Builds an InputValuePair from a value and a Sprache input, in that argument order.
 */
using Sprache;

namespace SyneRia.Sprache
{
    public static class SpracheHelper
    {
        public static InputValuePair<TVal> InputValuePair<TVal>(TVal value, IInput input)
            => new InputValuePair<TVal>(value, input);
    }
}
