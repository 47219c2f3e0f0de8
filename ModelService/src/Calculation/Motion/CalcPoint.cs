/*
 * Two IMotionCalcValue carriers: one wraps a sequence of StandardValuePoint, and the other stands
 * for a series without points and holds a single constant value, which is zero when it is built
 * with no argument.
 */
namespace ModelService.Calculation.Motion
{
    using System.Collections.Generic;
    using M = ModelService.Component;

    public class CalcPoints : IMotionCalcValue
    {
        public CalcPoints(IEnumerable<M.StandardValuePoint> points)
        {
            Points = points;
        }

        public IEnumerable<M.StandardValuePoint> Points { get; }
    }

    public class CalcPointsEmpty : IMotionCalcValue
    {
        public CalcPointsEmpty(M.StandardValue value)
        {
            ConstantValue = value;
        }

        public CalcPointsEmpty()
        {
            ConstantValue = new M.StandardValue(0);
        }

        public M.StandardValue ConstantValue { get; }
    }
}
