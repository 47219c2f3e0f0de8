using System;
using System.Linq;
using SyneRia.Core;

namespace ModelService.Component.Motion
{
    public static class MotionUnitBaseHelper
    {
        /// <summary>
        /// Calls calc only when both distance and pole are present, for example d = 10, p = 4 gives
        /// calc(10, 4); if either is None, the result comes from notMatchValue.
        /// </summary>
        public static decimal CalcStandardFactor(Option<decimal> distancePerRevolution, Option<int> pole, Func<decimal, int, decimal> calc, Func<decimal> notMatchValue)
        {
            var r = distancePerRevolution.SelectMany(d => pole, (d, p) => calc(d, p));
            
            return r.GetOr(notMatchValue);
        }
    }
}
