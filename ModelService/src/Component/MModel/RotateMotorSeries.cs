/*
 * Data-contract record for a series of rotary motors. MotorSeriesAbs holds every value, and this
 * class only adds a way to swap the motor list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SyneRia.Collections;

namespace ModelService.Component.MModel
{
	[DataContract(Namespace = "")]
	public class RotateMotorSeries : MotorSeriesAbs
	{
		public RotateMotorSeries(string motorSeriesName,
									decimal ratedSpeed,
									MotorType motorType,
									int powerSupplyVoltage,
									bool isConnectedToBoostTypeSimpleconveter,
									int voltageCategory,
									bool isTorqUp,
									CadUrlLinkCollection cadUrlLinkCollection,
									PriorityCollection priorityCollection,
									IEnumerable<MotorInfoAbs> motorInfos)
			: base(motorSeriesName, ratedSpeed, motorType, powerSupplyVoltage, isConnectedToBoostTypeSimpleconveter, voltageCategory, isTorqUp, cadUrlLinkCollection, priorityCollection, motorInfos)
		{
		}

		/// <summary>
		/// Builds a new series with the same settings and the given motor list, leaving this one
		/// unchanged. As with RotateMotorInfo.UpdateReducerSeries, the arguments must follow the
		/// constructor's parameter order.
		/// </summary>
		public RotateMotorSeries UpdateMotorInfos(IEnumerable<MotorInfoAbs> motorInfos)
		{
			return new RotateMotorSeries(
				this.MotorSeriesName, this.RatedSpeed, this.MotorType, this.PowerSupplyVoltage, this.IsConnectedToBoostTypeSimpleconveter, this.VoltageCategory, this.IsTorqUp,
				this.CadUrlLinkCollection, this.PriorityCollection, motorInfos);
		}
	}
}
