/*
 * Converts speeds between the motor side and the load side using distance per revolution, and
 * computes the Hz conversion factor.
 */
using GalaSoft.MvvmLight.Command;
using ModelService;

namespace ModelService.Component.Motion
{
    public static class MotionUnitHelper
    {
        public static StandardValue ToMotorSideRotationSpeed(StandardValue value, decimal distancePerRev)
        {
            // Divides by distance per revolution and multiplies by 60; for example 100 with
            // distancePerRev 10 gives 100 / 10 × 60 = 600.
            return value / distancePerRev * 60;
            
        }
        public static StandardValue ToLoadSideSpeed(StandardValue value, decimal distancePerRev)
        {
            // Inverse of ToMotorSideRotationSpeed; for example 600 with distancePerRev 10 gives
            // 600 × 10 / 60 = 100.
            return value * distancePerRev / 60;
            
        }
        public static decimal ConversionFactorHz(decimal distancePerRev, decimal pole)
        {
            // For example pole 4 and distancePerRev 10 give 2 / 4 × 10 = 5.
            return 2 / pole * distancePerRev;
        }
    }
}
