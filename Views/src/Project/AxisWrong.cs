/*
 * Carries an axis number alongside the exception and message id passed to the Wrong base class.
 */
using System;
using SyneRia.Core;

namespace Views.Project
{
    public class AxisWrong : Wrong 
    {

        public AxisWrong(Exception exception, int messageId, int axisNo)
            : base(exception, messageId)
        {
            AxisNo = axisNo;
        }

        public int AxisNo { get; private set; }
    }
}
