/*
 * Bundles a section's speed-related, mass and thrust results and reports the speed at which the
 * section ends. EndSpeed reads the end speed from CalcValues when the speed value is one, and
 * otherwise from the last point of a CalcPoints curve.
 */
using System.Linq;
using ModelService.Component;

namespace ModelService.Calculation.Motion
{
    public class CalcSectionValue
    {
        public CalcSectionValue(IMotionCalcValue speedRelatedValue, IMotionCalcValue mass, IMotionCalcValue thrust)
        {
            this.SpeedRelatedValue = speedRelatedValue;
            this.MassValue = mass;
            this.ThrustValue = thrust;
        }
        public IMotionCalcValue SpeedRelatedValue { get; }
        public IMotionCalcValue MassValue { get; }
        public IMotionCalcValue ThrustValue { get; }
        public StandardValue EndSpeed
        {
            get
            {
                // Any other IMotionCalcValue type fails the CalcPoints cast, and an empty point
                // list throws from Last().
                if (this.SpeedRelatedValue is CalcValues)
                    return ((CalcValues)this.SpeedRelatedValue).EndSpeed;
                else
                    return ((CalcPoints)this.SpeedRelatedValue).Points.Last().Y;
            }
        }
    }
}
