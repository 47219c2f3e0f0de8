/*
 * Converts per-axis results from a script run into transmission-side values, all in the
 * constructor. It applies each transmission's reduction ratios, inertias, loss torques and
 * efficiencies through MachineryDynamicsCalc. Velocities, accelerations and load inertias are
 * computed first, because the torque step takes the average velocities and accelerations as
 * inputs. When a calculation history is supplied, it records the inputs and every computed matrix,
 * including the first torque matrix, which is not kept as a property.
 */
namespace ModelService.Calculation.Results
{
    using global::Calculation;
    using global::Calculation.Data;
    using global::Calculation.History;
    using global::Calculation.Scripting;

    using global::SyneRia.Core;

    /// <summary>
    /// The type parameters are the value, array and matrix types, each with an adapter that must
    /// have a parameterless constructor.
    /// </summary>
    internal class TransmissionSideResults<V, VA, A, AA, M, MA> where VA : IValueAdapter<V>, new() where A : System.Collections.Generic.IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new() where M : System.Collections.Generic.IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
    {
        internal TransmissionSideResults(Transmissions transmissions, ScriptResult<V, VA, A, AA> scriptResult, Option<CalcHistory> calcHistory)
        {
            BeginningVelocities = MachineryDynamicsCalc.TransmissionSideBeginningVelocities<V, VA, A, AA, M, MA>(transmissions.ReductionRatios, scriptResult.BeginningRotationVelocities);
            EndVelocities = MachineryDynamicsCalc.TransmissionSideEndVelocities<V, VA, A, AA, M, MA>(transmissions.ReductionRatios, scriptResult.EndRotationVelocities);
            AverageVelocities = MachineryDynamicsCalc.TransmissionSideAverageVelocities<V, VA, A, AA, M, MA>(transmissions.ReductionRatios, scriptResult.AverageRotationVelocities);
            Accelerations = MachineryDynamicsCalc.TransmissionSideAccelerations<V, VA, A, AA, M, MA>(transmissions.ReductionRatios, scriptResult.Accelerations);
            LoadInertias = MachineryDynamicsCalc.TransmissionSideLoadInertias<V, VA, A, AA, M, MA>(
                transmissions.Inertias,
                transmissions.ReductionRatios,
                scriptResult.TotalInertias
            );
            // Needs AverageVelocities and Accelerations already set. Returns a pair: Item1 is only
            // written to the history, and Item2 becomes TorquesWithEfficiency.
            var torques =
                MachineryDynamicsCalc.TransmissionSideTorques<V, VA, A, AA, M, MA>(
                    transmissions.Inertias,
                    transmissions.ReductionRatios,
                    transmissions.LossTorques,
                    transmissions.Efficiencies,
                    scriptResult.Torques,
                    AverageVelocities,
                    Accelerations
                );
            TorquesWithEfficiency = torques.Item2;
            var reductionRatios = transmissions.ReductionRatios;
            var inertias = transmissions.Inertias;
            var efficiencies = transmissions.Efficiencies;
            var lossTorques = transmissions.LossTorques;
            // Runs only when calcHistory holds a value; without one, no history is written and the
            // properties are still set.
            Option.Do(calcHistory, (history) =>
            {
                history.AddSymbols(reductionRatios, inertias, efficiencies, lossTorques);
                history.AddCalcs(
                    BeginningVelocities,
                    EndVelocities,
                    AverageVelocities,
                    Accelerations,
                    LoadInertias,
                    torques.Item1,
                    TorquesWithEfficiency
                );
            });
        }

        internal CalcMatrix<V, VA, A, AA, M, MA> BeginningVelocities { get; }
        internal CalcMatrix<V, VA, A, AA, M, MA> EndVelocities { get; }
        internal CalcMatrix<V, VA, A, AA, M, MA> AverageVelocities { get; }
        internal CalcMatrix<V, VA, A, AA, M, MA> Accelerations { get; }
        internal CalcMatrix<V, VA, A, AA, M, MA> LoadInertias { get; }
        internal CalcMatrix<V, VA, A, AA, M, MA> TorquesWithEfficiency { get; }
    }
}
