using System.Collections.Generic;
using Calculation.History;
using SyneRia.Core;

namespace Calculation.Scripting
{
    /// <summary>
    /// The load side of a mechanism, one entry per speed segment, as its calculator in
    /// <c>Calculation.LoadMechanism</c> gives it. It is computed once and used for every candidate.
    /// The motor-side extras come from user input and are always in history form.
    /// </summary>
    public class ScriptResult<V, VA, A, AA>
        where VA : IValueAdapter<V>, new()
        where A : IList<CalcValue<V, VA>>
        where AA : IArrayAdapter<V, VA, A>, new()
    {
        public ScriptResult(
            CalcArray<V, VA, A, AA> times,
            CalcValue<V, VA> totalTime,
            CalcArray<V, VA, A, AA> beginningRotationVelocities,
            CalcArray<V, VA, A, AA> endRotationVelocities,
            CalcArray<V, VA, A, AA> averageRotationVelocities,
            CalcArray<V, VA, A, AA> accelerations,
            CalcArray<V, VA, A, AA> totalInertias,
            CalcArray<V, VA, A, AA> torques,
            IReadOnlyList<bool> isConstant,
            Option<CalcValue<HistoricalValue, HistoricalValueAdapter>> motorSideBeginingTrq,
            Option<CalcValue<HistoricalValue, HistoricalValueAdapter>> motorSideOtherInertia,
            Option<CalcValue<HistoricalValue, HistoricalValueAdapter>> motorSideCounterTorque,
            Option<CalcValue<HistoricalValue, HistoricalValueAdapter>> frictionCoef)
        {
            this.Times = times;
            this.TotalTime = totalTime;
            this.BeginningRotationVelocities = beginningRotationVelocities;
            this.EndRotationVelocities = endRotationVelocities;
            this.AverageRotationVelocities = averageRotationVelocities;
            this.Accelerations = accelerations;
            this.TotalInertias = totalInertias;
            this.Torques = torques;
            this.IsConstant = isConstant;
            this.MotorSideBeginingTrq = motorSideBeginingTrq;
            this.MotorSideOtherInertia = motorSideOtherInertia;
            this.MotorSideCounterTorque = motorSideCounterTorque;
            this.FrictionCoef = frictionCoef;
        }

        /// <summary>Duration of each segment [s].</summary>
        public CalcArray<V, VA, A, AA> Times { get; }

        /// <summary>Cycle time [s].</summary>
        public CalcValue<V, VA> TotalTime { get; }

        /// <summary>Load-side rotation velocity at the start of each segment [rad/s].</summary>
        public CalcArray<V, VA, A, AA> BeginningRotationVelocities { get; }

        /// <summary>Load-side rotation velocity at the end of each segment [rad/s].</summary>
        public CalcArray<V, VA, A, AA> EndRotationVelocities { get; }

        /// <summary>Load-side average rotation velocity of each segment [rad/s].</summary>
        public CalcArray<V, VA, A, AA> AverageRotationVelocities { get; }

        /// <summary>Load-side angular acceleration of each segment [rad/s²].</summary>
        public CalcArray<V, VA, A, AA> Accelerations { get; }

        /// <summary>Load inertia of each segment [kg·m²] (mass [kg] for a linear motor).</summary>
        public CalcArray<V, VA, A, AA> TotalInertias { get; }

        /// <summary>Load torque of each segment without acceleration [N·m] (thrust [N] for a linear motor).</summary>
        public CalcArray<V, VA, A, AA> Torques { get; }

        /// <summary>Whether each segment runs at constant speed.</summary>
        public IReadOnlyList<bool> IsConstant { get; }

        /// <summary>Motor-side torque at the start of pressing (servo press).</summary>
        public Option<CalcValue<HistoricalValue, HistoricalValueAdapter>> MotorSideBeginingTrq { get; }

        /// <summary>Other inertia on the motor side.</summary>
        public Option<CalcValue<HistoricalValue, HistoricalValueAdapter>> MotorSideOtherInertia { get; }

        /// <summary>Counter torque on the motor side.</summary>
        public Option<CalcValue<HistoricalValue, HistoricalValueAdapter>> MotorSideCounterTorque { get; }

        /// <summary>Friction coefficient (linear motor).</summary>
        public Option<CalcValue<HistoricalValue, HistoricalValueAdapter>> FrictionCoef { get; }
    }
}
