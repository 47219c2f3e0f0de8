/*
 * Groups the three unit types that the servo result uses for inertia or mass, torque or thrust,
 * and speed values; they are set once at construction and then only read.
 */
using ModelService.Component.Unit;
using UnitType = ModelService.Component.Unit.UnitUtility.UnitType;

namespace ModelService.Calculation
{
	internal struct CalculationResultSvUnits
	{
		internal CalculationResultSvUnits(
			UnitType inertiaOrMassUnit,
			UnitType torqueOrThrustUnit,
			UnitType speedUnit)
		{
			this.InertiaOrMassUnit = inertiaOrMassUnit;
			this.TorqueOrThrustUnit = torqueOrThrustUnit;
			this.SpeedUnit = speedUnit;
		}

		internal UnitType InertiaOrMassUnit { get; }
		internal UnitType TorqueOrThrustUnit { get; }
		internal UnitType SpeedUnit { get; }
	}
}
