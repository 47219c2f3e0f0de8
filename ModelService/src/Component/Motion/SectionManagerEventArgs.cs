/*
 * Carries data for two section events: the kind of a failed section operation, and, after all
 * sections are updated, the motion pattern points together with the errors found in the sections.
 */
using ModelService.Component.Mechanism;
using ModelService.Component.Unit;
using SyneRia;
using BrareTraService.MMvvmLight;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GalaSoft.MvvmLight.Command;
using ModelService.Calculation.Motion;
using SyneRia.Extensions;

namespace ModelService.Component.Motion
{
    public class SectionOperationErrorEventArgs : EventArgs
    {
        public SectionOperationErrorEventArgs(SectionOperationErrorType type)
        {
            this.ErrorType = type;
        }

        public SectionOperationErrorType ErrorType { get; }
    }

    public class AllSectionUpdatedEventArgs : EventArgs
    {
        public AllSectionUpdatedEventArgs(
            MotionPatternPointsMap motionPatternPointsMap, 
            IEnumerable<SectionError> secionErrors)
        {
            // Both are stored as the given references, without copying, so the receiver sees the
            // same map and error sequence the raiser built.
            this.MotionPatternPointsMap = motionPatternPointsMap;
            this.SecionErrors = secionErrors;
        }
        public MotionPatternPointsMap MotionPatternPointsMap { get; }
        public IEnumerable<SectionError> SecionErrors { get; }
    }
}
