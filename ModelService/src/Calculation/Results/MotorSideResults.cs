/*
 * Converts per-segment velocities, accelerations and loads into motor-side arrays and derives the
 * motor output torque or thrust for each segment. Linear drives keep the given motion arrays and
 * compute thrust from a friction force built from the friction coefficient, magnetic attractive
 * force and motor inertia. Rotary drives scale everything through the reducer ratio and add brake,
 * reducer and other inertias. InertiaResults and PowerResults read the resulting arrays, and
 * MinVelocity gives the smallest nonzero start or end velocity.
 */
using System.Collections.Generic;
using System.Linq;
using SyneRia.Extensions;
using Calculation;
using Calculation.History;
using SyneRia.Core;

namespace ModelService.Calculation.Results
{
    internal class MotorSideResults<V, VA, A, AA>
        where VA : IValueAdapter<V>, new()
        where A : IList<CalcValue<V, VA>>
        where AA : IArrayAdapter<V, VA, A>, new()
    {
        internal MotorSideResults(IDriveData<V, VA> drive, CalcArray<V, VA, A, AA> beginningVelocities, CalcArray<V, VA, A, AA> endVelocities,
            CalcArray<V, VA, A, AA> averageVelocities, CalcArray<V, VA, A, AA> accelerations, CalcArray<V, VA, A, AA> loadInertiasOrWeights,
            CalcArray<V, VA, A, AA> torquesOrThrusts, Option<CalcValue<HistoricalValue, HistoricalValueAdapter>> motorSideOtherInertiaOrFrictionCoef,
            Option<CalcValue<HistoricalValue, HistoricalValueAdapter>> motorSideCounterTorque, Option<CalcHistory> calcHistory
            )
           
        {
            if (drive.IsLinear)
            {
                // The linear path requires a ServoData drive. Any other IDriveData throws
                // InvalidCastException here.
                var servoData = (ServoData<V, VA>)drive;
                BeginningVelocities = beginningVelocities;
                EndVelocities = endVelocities;
                AverageVelocities = averageVelocities;
                Accelerations = accelerations;
                // On this path the optional parameter acts as a friction coefficient, defaulting
                // to 0M. On the rotary path the same parameter is added as inertia.
                var motorFrictionForce = MachineryDynamicsCalc.MotorFrictionForce<V, VA>(motorSideOtherInertiaOrFrictionCoef.GetOr(() => 0M), servoData.MagneticAttractiveForce, servoData.MotorInertia);
                var motorLoadForces = MachineryDynamicsCalc
                    .MotorLoadForces<V, VA, A, AA>(motorFrictionForce, averageVelocities);

                LoadInertiasOrWeights = loadInertiasOrWeights;
                // Thrust comes from motor inertia times acceleration plus the friction-based load
                // forces and the load-side torquesOrThrusts.
                OutputTorquesOrThrusts = MachineryDynamicsCalc
                    .MotorOutputThrusts<V, VA, A, AA>(drive.MotorInertia, Accelerations, motorLoadForces, torquesOrThrusts);

                calcHistory.Do(history =>
                {
                    history.AddSymbols(servoData.MotorInertia
                        , servoData.MagneticAttractiveForce);
                    history.AddCalcs(motorFrictionForce);
                    history.AddCalcs(motorLoadForces);
                    history.AddCalcs(OutputTorquesOrThrusts);
                });
            }
            else
            {
                // Each motion array is rescaled by ReducerRatio to get motor-side values.
                BeginningVelocities = MachineryDynamicsCalc.MotorSideBeginningVelocities<V, VA, A, AA>(
                    drive.ReducerRatio, beginningVelocities);
                EndVelocities = MachineryDynamicsCalc.MotorSideEndVelocities<V, VA, A, AA>(
                    drive.ReducerRatio, endVelocities);
                AverageVelocities = MachineryDynamicsCalc.MotorSideAverageVelocities<V, VA, A, AA>(
                    drive.ReducerRatio, averageVelocities);
                Accelerations = MachineryDynamicsCalc.MotorSideAccelerations<V, VA, A, AA>(
                    drive.ReducerRatio, accelerations);
                // Load inertias combine the load-side values with brake and optional reducer
                // inertia, the reducer ratio and the extra inertia, which defaults to 0M.
                LoadInertiasOrWeights = MachineryDynamicsCalc.MotorSideLoadInertias<V, VA, A, AA>(
                    drive.BrakeInertia, drive.ReducerInertia, drive.ReducerRatio
                    ,motorSideOtherInertiaOrFrictionCoef.GetOr(() => 0M), loadInertiasOrWeights);

                // This reads the motor-side AverageVelocities and Accelerations properties, so
                // they must be assigned before this call.
                OutputTorquesOrThrusts = MachineryDynamicsCalc
                    .MotorOutputTorques<V, VA, A, AA>(drive.MotorInertia, drive.BrakeInertia, drive.ReducerInertia
                    , drive.ReducerRatio, drive.ReducerLossTorque, motorSideOtherInertiaOrFrictionCoef.GetOr(() => 0M), motorSideCounterTorque, AverageVelocities
                    , Accelerations, torquesOrThrusts);

                calcHistory.Do(history =>
                {
                    // ReducerInertia is optional, so the symbol list includes it only when it is
                    // present.
                    drive.ReducerInertia.Match(
                        () =>
                        {
                            history.AddSymbols(drive.MotorInertia
                                , drive.BrakeInertia
                                , drive.ReducerEfficiency
                                , drive.ReducerRatio);
                        },
                        re =>
                        {
                            history.AddSymbols(drive.MotorInertia
                                , drive.BrakeInertia
                                , re
                                , drive.ReducerEfficiency
                                , drive.ReducerRatio);
                        });
                    history.AddCalcs(
                        BeginningVelocities
                        , EndVelocities
                        , AverageVelocities
                        , Accelerations
                        , LoadInertiasOrWeights
                        , drive.ReducerLossTorque
                        , OutputTorquesOrThrusts);
                });
            }
        }

        internal CalcArray<V, VA, A, AA> BeginningVelocities { get; }
        internal CalcArray<V, VA, A, AA> EndVelocities { get; }
        internal CalcArray<V, VA, A, AA> AverageVelocities { get; }
        internal CalcArray<V, VA, A, AA> Accelerations { get; }
        internal CalcArray<V, VA, A, AA> LoadInertiasOrWeights { get; }
        internal CalcArray<V, VA, A, AA> OutputTorquesOrThrusts { get; }
        /// <summary>
        /// Collects all start and end velocities, drops those equal to CalcValue Zero, and returns
        /// the smallest by CalcValue ordering without taking Abs. It is None when no nonzero
        /// velocity remains.
        /// </summary>
        internal Option<decimal> MinVelocity
        {
            get
            {
                var segments =
                           BeginningVelocities.Concat(EndVelocities)
                               .Where(v => v != CalcValue<V, VA>.Zero);

                // The query is lazy and is enumerated twice. Any guards Min, which throws on an
                // empty sequence.
                return segments.Any().AsOption(() => segments.Min().ToDecimal());
            }
        }
    }
}
