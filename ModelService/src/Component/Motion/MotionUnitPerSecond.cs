/*
 * Two Hz speed units that report the OperatingFrequency caption. Their StandardFactor is 2 / pole
 * × distance per revolution when both values are set, and the base factor otherwise.
 */
using System;
using System.Runtime.Serialization;

namespace ModelService.Component.Motion
{
    [DataContract(Namespace = "")]
    public class SpeedHz : MotionUnitBase
    {

        public override String Text { get { return MotionUnitBase.UnitTextHz; } }

        public override String CaptionDetail { get { return MotionUnitBase.UnitCategoryTextHz; } }

        public override decimal StandardFactor
        {
            get
            {
                // Pole 4 and distance 10 give a factor of 5.
                return MotionUnitBaseHelper.CalcStandardFactor(DistancePerRevolution, Pole, ((d, p) => MotionUnitHelper.ConversionFactorHz(d, p)), () => base.StandardFactor);
            }
        }

    }
    [DataContract(Namespace = "")]
    public class AngleSpeedHz : MotionUnitBase
    {
        
        public override String Text { get { return MotionUnitBase.UnitTextHz; } }

        public override String CaptionDetail { get { return MotionUnitBase.UnitCategoryTextHz; } }

        public override decimal StandardFactor
        {
            get
            {
                return MotionUnitBaseHelper.CalcStandardFactor(DistancePerRevolution, Pole, ((d, p) => MotionUnitHelper.ConversionFactorHz(d, p)), () => base.StandardFactor);
            }
        }
    }
}
