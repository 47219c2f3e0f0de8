namespace Calculation.Data
{
    /// <summary>
    /// A regenerative resistor as the multi-axis calculation counts it.
    /// </summary>
    public class RegenerativeResistor
    {
        public RegenerativeResistor(decimal permissiblePower, decimal maxPower)
        {
            this.PermissiblePower = permissiblePower;
            this.MaxPower = maxPower;
        }

        /// <summary>Allowable continuous power [W].</summary>
        public decimal PermissiblePower { get; }

        /// <summary>Maximum (peak) power [W].</summary>
        public decimal MaxPower { get; }
    }
}
