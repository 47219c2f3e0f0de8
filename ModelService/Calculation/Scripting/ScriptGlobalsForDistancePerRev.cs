using Calculation.Data;
using Calculation.History;

namespace Calculation.Scripting
{
    /// <summary>
    /// What a mechanism's calculator needs to work out the distance the load moves per motor
    /// revolution: the mechanism's values, the transmission stages and the selected gear ratio.
    /// </summary>
    public class ScriptGlobalsForDistancePerRev
    {
        public ScriptGlobalsForDistancePerRev(HistoricalArray mech, Transmissions transmissions, decimal selectedGearRatio)
        {
            this.Mech = mech;
            this.Transmissions = transmissions;
            this.SelectedGearRatio = selectedGearRatio;
        }

        /// <summary>The mechanism's element values, looked up by symbol.</summary>
        public HistoricalArray Mech { get; }

        public Transmissions Transmissions { get; }

        /// <summary>The reduction ratio of the selected gear head (1 without one).</summary>
        public decimal SelectedGearRatio { get; }
    }
}
