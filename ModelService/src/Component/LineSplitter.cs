/*
 * Splits the vertical distance between two points into whole interval steps plus a leftover; for
 * example, a Y gap of 7 with interval 2 gives Count 3 and Remainder 1.
 */
using System;
using SyneRia.Extensions;

namespace ModelService.Component
{
    internal struct LineSplitter
    {
        internal LineSplitter(StandardValuePoint p1, StandardValuePoint p2, decimal interval)
        {
            var abs = Math.Abs((p1.Y - p2.Y).Value);
            // Decimal % throws DivideByZeroException when interval is zero, so callers must pass a
            // nonzero interval.
            Remainder = abs % interval;
            Count = ((abs - Remainder) / interval).Round(DecimalExtensions.RoundType.Round, 0);
        }

        internal decimal Count { get; }
        internal decimal Remainder { get; }
    }
}
