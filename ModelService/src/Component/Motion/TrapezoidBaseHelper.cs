/*
 * Turns a section's calculation inputs into one or more sign-adjusted candidates, and turns
 * calculated results back into unsigned values for display. ConvertToCalcSign chooses which
 * candidates to build from the input type, using the private AppendSignInversion and
 * ChangeAccelSignFromSpeed steps. The sequence overloads of those steps flatten each item's
 * candidates with a nested query. ConvertToDisplaySign works on a clone, so the caller's result
 * keeps its signs.
 */
using ModelService.Calculation.Motion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Component.Motion
{
    public static class TrapezoidBaseHelper
    {
        /// <summary>
        /// The number of candidates depends on the input type. FeedSpeed gives one or two: v as
        /// given, then v sign-changed if present, each with accelerations signed from speed.
        /// FeedTime gives up to four: every combination of asa and asd sign changes. SpeedTime and
        /// any other type give exactly one.
        /// </summary>
        public static IEnumerable<CalcValues> ConvertToCalcSign(this CalcValues args, TrapezoidSectionInputType inputType)
        {
            switch (inputType)
            {
                case TrapezoidSectionInputType.FeedSpeed:
                    var r1 = args.AppendSignInversion(CalcSymbol.v);
                    return r1.ChangeAccelSignFromSpeed();
                case TrapezoidSectionInputType.FeedTime:
                    var r2 = args.AppendSignInversion(CalcSymbol.asa);
                    return r2.AppendSignInversion(CalcSymbol.asd);
                case TrapezoidSectionInputType.SpeedTime:
                    return args.ChangeAccelSignFromSpeed();
                default:
                    return args.ChangeAccelSignFromSpeed();
            }
        }

        /// <summary>
        /// With SpeedTime input, l is made absolute; with any other input, v is. asa and asd are
        /// always made absolute.
        /// </summary>
        public static CalcValues ConvertToDisplaySign(this CalcValues result, TrapezoidSectionInputType inputType)
        {
            var postDisplayResult = result.Clone();

            if (inputType == TrapezoidSectionInputType.SpeedTime)
            {
                postDisplayResult.ChangeToAbs(CalcSymbol.l);
            }
            else
            {
                postDisplayResult.ChangeToAbs(CalcSymbol.v);
            }

            postDisplayResult.ChangeToAbs(CalcSymbol.asa);
            postDisplayResult.ChangeToAbs(CalcSymbol.asd);

            return postDisplayResult;
        }

        #region private
        /// <summary>
        /// Yields an unchanged clone first. Only if the symbol is present does it then yield a
        /// clone with ChangeSign forced for that symbol. Evaluation is lazy.
        /// </summary>
        private static IEnumerable<CalcValues> AppendSignInversion(this CalcValues args, CalcSymbol item)
        {
            yield return args.Clone();

            if (args.Contains(item))
            {
                CalcValues clone = args.Clone();
                clone.ChangeSign(item, () => true);

                yield return clone;
            }
        }

        private static IEnumerable<CalcValues> AppendSignInversion(this IEnumerable<CalcValues> argsList, CalcSymbol item)
        {
            return (from a in argsList from s in a.AppendSignInversion(item) select s);
        }

        private static IEnumerable<CalcValues> ChangeAccelSignFromSpeed(this CalcValues args)
        {
            var res = args.Clone();

            // asa changes sign only when asa, v and v0 are all present and v < v0. For example, v0
            // = 100 with v = 40 triggers it, while v = 150 does not.
            if (res.Contains(CalcSymbol.asa) && res.Contains(CalcSymbol.v) && res.Contains(CalcSymbol.v0))
            {
                StandardValue v = res[CalcSymbol.v];
                StandardValue v0 = res[CalcSymbol.v0];

                res.ChangeSign(CalcSymbol.asa, () => v < v0);
            }

            // asd depends only on v. For example, v = -20 triggers the change, while v = 0 or
            // above does not.
            if (res.Contains(CalcSymbol.asd) && res.Contains(CalcSymbol.v))
            {
                StandardValue v = res[CalcSymbol.v];

                res.ChangeSign(CalcSymbol.asd, () => v < 0);
            }

            yield return res;
        }

        private static IEnumerable<CalcValues> ChangeAccelSignFromSpeed(this IEnumerable<CalcValues> argsList)
        {
            return (from args in argsList from a in args.ChangeAccelSignFromSpeed() select a);
        }
        #endregion
    }
}
