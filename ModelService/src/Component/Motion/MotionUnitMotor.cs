/*
 * Two r/min speed units, one for speed and one for angle speed, that report the MotorEnd caption.
 * Each takes its StandardFactor as the load-side speed of 1 through distance per revolution. The
 * value is used only when both distance and pole are set.
 */
using System;
using System.Runtime.Serialization;

namespace ModelService.Component.Motion
{
    [DataContract(Namespace = "")]
    public class SpeedMotorSideRperMIN : MotionUnitBase
    {
        public override String Text { get { return MotionUnitBase.UnitTextRPerMin; } }

        public override String CaptionDetail { get { return MotionUnitBase.UnitCategoryTextRPerMin; } }

        public override decimal StandardFactor
        {
            get
            {
                // The pole must be present but is not used in the formula; distance 6 gives 1 × 6
                // / 60 = 0.1. Without both values, the base factor is used.
                decimal factor = MotionUnitBaseHelper.CalcStandardFactor(DistancePerRevolution, Pole, ((d, p) => MotionUnitHelper.ToLoadSideSpeed(new StandardValue(1), d).Value), () => base.StandardFactor);
                if (factor == 0)
                {
                    factor = SyneRia.Extensions.DecimalExtensions.Epsilon; // 速度を0に指示すると、角加速度計算で0除算しエラーになるようなので回避（0.0000000000000000000000000001から）
                }
                return factor;
            }
        }     
    }

    [DataContract(Namespace = "")]
    public class AngleSpeedMotorSideRperMIN : MotionUnitBase
    {
       
        public override String Text { get { return MotionUnitBase.UnitTextRPerMin; } }

        public override String CaptionDetail { get { return MotionUnitBase.UnitCategoryTextRPerMin; } }

        public override decimal StandardFactor
        {
            get
            {
                // Same factor as SpeedMotorSideRperMIN, but a zero result is returned unchanged.
                return MotionUnitBaseHelper.CalcStandardFactor(DistancePerRevolution, Pole, ((d, p) => MotionUnitHelper.ToLoadSideSpeed(new StandardValue(1), d).Value), () => base.StandardFactor);
            }
        }
        
    }
}
