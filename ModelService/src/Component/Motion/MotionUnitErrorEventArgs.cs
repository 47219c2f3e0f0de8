/*
 * Event data carrying one MotionUnitConvertError.
 */
using System;

namespace ModelService.Component.Motion
{
    public class MotionUnitErrorEventArgs : EventArgs
    {
        public MotionUnitErrorEventArgs(MotionUnitConvertError error)
        {

            this.Error = error;
        }

        public MotionUnitConvertError Error { get; }
    }
}
