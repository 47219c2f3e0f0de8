using System.Collections.Generic;
using ModelService.Component.Mechanism;

namespace Views.Result.ViewModel
{
    public partial class ResultDetailViewModel
    {
        /// <summary>
        /// グラフの縦軸に表示する項目
        /// The motor-end speed and torque (thrust for linear servos), the two items whose captions
        /// and points this class converts.
        /// </summary>
        protected override IEnumerable<SpecificationType> YItems
        {
            get
            {
                if (_yItems == null)
                {
                    _yItems = new[] { SpecificationType.MotorEndSpeed, SpecificationType.Torque };
                }

                return _yItems;
            }
        }
    }
}
