/*
 * Holds the full specification of one rotary servo motor as a data-contract record layered on
 * MotorInfoAbs, which keeps the shared electrical and environmental values. UpdateReducerSeries
 * produces a changed copy by passing every value back through the constructor. Two computed
 * properties, InertiaWithBrake and HasReducer, are not serialized and are recomputed on each read.
 * GetRecommendedInertiaRatio chooses between the general and the drive-unit inertia limits by
 * drive type name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia.Core;
using SyneRia.Extensions;

namespace ModelService.Component.MModel
{
	/// <summary>
	/// Members are numbered from 1 in this class. The data-contract serializer writes base-class
	/// members first, so these orders only rank members within this type.
	/// </summary>
	[DataContract(Namespace = "")]
	public class RotateMotorInfo : MotorInfoAbs
	{
		[DataMember(Order = 1)]
		public decimal MaxTorque { get; private set; }

		[DataMember(Order = 2)]
		public decimal MaximumRatedTorque { get; private set; }

		[DataMember(Order = 3)]
		public decimal MaximumMaxTorque { get; private set; }

		[DataMember(Order = 4)]
		public decimal TorqueBendingSpeed { get; private set; }

		[DataMember(Order = 5)]
		public IEnumerable<decimal> ShortBendingPointSpeed { get; private set; }

		[DataMember(Order = 6)]
		public IEnumerable<decimal> ShortBendingPointMaxTorque { get; private set; }

		[DataMember(Order = 7)]
		public decimal DAxisMaxTorqueMaxSpeed { get; private set; }

		[DataMember(Order = 8)]
		public decimal DAxisTorqueMaxSpeed { get; private set; }

		[DataMember(Order = 9)]
		public decimal TorqueMaximizationCoefficient { get; private set; }

		[DataMember(Order = 10)]
		public decimal RecommendedMaxInertiaRatio { get; private set; }

		/// <summary>
		/// The reducer series offered for this motor. HasReducer reads this list, and
		/// UpdateReducerSeries is the way to replace it.
		/// </summary>
		[DataMember(Order = 11)]
		public IEnumerable<ReducerSeries> ReducerSerieses { get; private set; }

		[DataMember(Order = 12)]
		public decimal Mass { get; private set; }

		[DataMember(Order = 13)]
		public decimal MassWithBrake { get; private set; }

		[DataMember(Order = 14)]
		public int EncoderResolution { get; private set; }

		[DataMember(Order = 15)]
		public decimal BrakeInertia { get; private set; }

		[DataMember(Order = 16)]
		public int SquareSize { get; private set; }

		[DataMember(Order = 17)]
		public decimal LSize { get; private set; }

		/// <summary>
		/// Total inertia when a brake is fitted: MotorInertia 0.5 and BrakeInertia 0.1 give 0.6. It
		/// has no DataMember and is recomputed on each read.
		/// </summary>
		public decimal InertiaWithBrake
		{
			get { return this.MotorInertia + this.BrakeInertia; }
		}

		/// <summary>
		/// True when ReducerSerieses holds at least one series, as judged by the IsNullOrEmpty
		/// extension. It is not serialized.
		/// </summary>
		public bool HasReducer
		{
			get { return !this.ReducerSerieses.IsNullOrEmpty(); }
		}

		/// <summary>
		/// GearReducer, OilSeal and StructureSpec are stored as given and copied unchanged by
		/// UpdateReducerSeries.
		/// </summary>
		[DataMember(Order = 18)]
		public GearReducer GearReducer { get; private set; }

		[DataMember(Order = 19)]
		public OilSeal OilSeal { get; private set; }

		[DataMember(Order = 20)]
		public StructureSpec StructureSpec { get; private set; }

		/// <summary>
		/// Unlike most members, this property and MaxSpeedSpecial have protected setters, so
		/// derived types can change them after construction.
		/// </summary>
		[DataMember(Order = 21)]
		public decimal RatedSpeedForFiltering { get; protected set; }

		[DataMember(Order = 22)]
		public string AxisDirection { get; private set; }

		[DataMember(Order = 23)]
		public string Installation { get; private set; }

		[DataMember(Order = 24)]
		public bool AbsoluteEncoder { get; private set; }

		[DataMember(Order = 25)]
		public IEnumerable<string> AxisTypes { get; private set; }

		[DataMember(Order = 26)]
		public MaxSpeedSpecial MaxSpeedSpecial { get; protected set; }

		/// <summary>
		/// Used in place of RecommendedMaxInertiaRatio when GetRecommendedInertiaRatio receives a
		/// drive-unit model name.
		/// </summary>
		[DataMember(Order = 27)]
		public decimal RecommendedMaxInertiaRatioForDriveUnit { get; private set; }

		[DataMember(Order = 28)]
		public Option<IEnumerable<OtherInertiaRatioOrMassRatio>> OtherRecommendedInertiaRatios { get; private set; }

		[DataMember(Order = 29)]
		public Option<IEnumerable<OtherInertiaRatioOrMassRatio>> OtherRecommendedInertiaRatiosForDriveUnit { get; private set; }

		/// <summary>
		/// The arguments are split between the base and this class. The shared ratings go to
		/// MotorInfoAbs: name, currents, speeds, rated torque, motor inertia, brake flag,
		/// applicable amplifier and drive-unit models, protection, temperature, altitude, current
		/// calculation and torque flags. This class stores the remaining values itself.
		/// </summary>
		public RotateMotorInfo(string name,
								decimal output,
								decimal ratedCurrent,
								decimal maxCurrent,
								decimal ratedSpeed,
								decimal maxSpeed,
								decimal ratedTorque,
								decimal maxTorque,
								decimal maximumRatedTorque,
								decimal maximumMaxTorque,
								decimal torqueBendingSpeed,
								IEnumerable<decimal> shortBendingPointSpeed,
								IEnumerable<decimal> shortBendingPointMaxTorque,
								bool isTorqueMaximization,
								CurrentCalculationType currentCalculationType,
								Option<CurrentCalculationInfo> currentCalculationInfo,
								decimal dAxisMaxTorqueMaxSpeed,
								decimal dAxisTorqueMaxSpeed,
								decimal torqueMaximizationCoefficient,
								decimal motorInertia,
								Option<IEnumerable<OtherInertiaRatioOrMassRatio>> otherRecommendedInertiaRatios,
								decimal recommendedMaxInertiaRatio,
								Option<IEnumerable<OtherInertiaRatioOrMassRatio>> otherRecommendedInertiaRatiosForDriveUnit,
								decimal recommendedMaxInertiaRatioForDriveUnit,
								decimal brakeInertia,
								int squareSize,
								decimal lSize,
								decimal reverseMotorEfficiency,
								IEnumerable<ReducerSeries> reducerSerieses,
								IEnumerable<string> applicableAmpModels,
								IEnumerable<string> applicableDriveUnitsModels,
								decimal mass,
								decimal massWithBrake,
								int waterproof,
								int dustproof,
								int encoderResolution,
								bool hasBrake,
								bool hasSpecRestrictionByCable,
								GearReducer gearReducer,
								OilSeal oilSeal,
								StructureSpec structureSpec,
								bool hasMultiCombiAmp,
								ReduceRatingRatioInfoAbs reduceRatingRatioInfo,
								decimal ratedSpeedForFiltering,
								string axisDirection,
								string installation,
								Temperature temperature,
								int altitude,
								bool absoluteEncoder,
								IEnumerable<string> axisTypes,
								MaxSpeedSpecial maxSpeedSpecial,
								bool isTorqUp)
			: base(
					name,
					output,
					ratedCurrent,
					maxCurrent,
					ratedSpeed,
					maxSpeed,
					ratedTorque,
					motorInertia,
					hasBrake,
					reverseMotorEfficiency,
					applicableAmpModels,
					waterproof,
					dustproof,
					hasSpecRestrictionByCable,
					hasMultiCombiAmp,
					reduceRatingRatioInfo,
					temperature,
					altitude,
					applicableDriveUnitsModels,
					currentCalculationType,
					currentCalculationInfo,
					isTorqUp,
					isTorqueMaximization)
		{
			// Each remaining argument is stored as given. Sequences are kept by reference, so
			// later changes to a passed collection's elements are visible here.
			this.MaxTorque = maxTorque;
			this.MaximumRatedTorque = maximumRatedTorque;
			this.MaximumMaxTorque = maximumMaxTorque;
			this.TorqueBendingSpeed = torqueBendingSpeed;
			this.ShortBendingPointSpeed = shortBendingPointSpeed;
			this.ShortBendingPointMaxTorque = shortBendingPointMaxTorque;
			this.DAxisMaxTorqueMaxSpeed = dAxisMaxTorqueMaxSpeed;
			this.DAxisTorqueMaxSpeed = dAxisTorqueMaxSpeed;
			this.TorqueMaximizationCoefficient = torqueMaximizationCoefficient;
			this.OtherRecommendedInertiaRatios = otherRecommendedInertiaRatios;
			this.RecommendedMaxInertiaRatio = recommendedMaxInertiaRatio;
			this.OtherRecommendedInertiaRatiosForDriveUnit = otherRecommendedInertiaRatiosForDriveUnit;
			this.RecommendedMaxInertiaRatioForDriveUnit = recommendedMaxInertiaRatioForDriveUnit;
			this.BrakeInertia = brakeInertia;
			this.SquareSize = squareSize;
			this.LSize = lSize;
			this.ReducerSerieses = reducerSerieses;
			this.Mass = mass;
			this.MassWithBrake = massWithBrake;
			this.EncoderResolution = encoderResolution;
			this.GearReducer = gearReducer;
			this.OilSeal = oilSeal;
			this.StructureSpec = structureSpec;
			this.RatedSpeedForFiltering = ratedSpeedForFiltering;
			this.AxisDirection = axisDirection;
			this.Installation = installation;
			this.AbsoluteEncoder = absoluteEncoder;
			this.AxisTypes = axisTypes;
			this.MaxSpeedSpecial = maxSpeedSpecial;
		}

		/// <summary>
		/// Returns a new instance identical to this one except for the reducer series list; this
		/// instance is left unchanged. The arguments are positional and must follow the
		/// constructor's parameter order exactly. Adding, removing or reordering a constructor
		/// parameter requires changing this call too. Adjacent values of the same type, such as the
		/// decimal torques and speeds, would swap silently if misordered.
		/// </summary>
		public RotateMotorInfo UpdateReducerSeries(IEnumerable<ReducerSeries> reducers)
		{
			return new RotateMotorInfo(
				this.Name, this.Output, this.RatedCurrent, this.MaxCurrent, this.RatedSpeed, this.MaxSpeed, this.RatedTorque, this.MaxTorque, this.MaximumRatedTorque, this.MaximumMaxTorque, this.TorqueBendingSpeed,
				this.ShortBendingPointSpeed, this.ShortBendingPointMaxTorque, this.IsTorqueMaximization, this.CurrentCalculationType, this.CurrentCalculationInfo, this.DAxisMaxTorqueMaxSpeed, this.DAxisTorqueMaxSpeed,
				this.TorqueMaximizationCoefficient, this.MotorInertia, this.OtherRecommendedInertiaRatios, this.RecommendedMaxInertiaRatio, this.OtherRecommendedInertiaRatiosForDriveUnit, this.RecommendedMaxInertiaRatioForDriveUnit, this.BrakeInertia,
				this.SquareSize, this.LSize, this.ReverseMotorEfficiency,
				reducers, this.ApplicableAmpModels, this.ApplicableDriveUnitModels, this.Mass, this.MassWithBrake, this.Waterproof, this.Dustproof,
				this.EncoderResolution, this.HasBrake, this.HasSpecRestrictionByCable, this.GearReducer, this.OilSeal, this.StructureSpec, this.HasMultiCombiAmp, this.ReduceRatingRatioInfo, this.RatedSpeedForFiltering, this.AxisDirection,
				this.Installation, this.Temperature, this.Altitude, this.AbsoluteEncoder, this.AxisTypes, this.MaxSpeedSpecial, this.IsTorqUp);
		}

		/// <summary>
		/// Chooses the inertia limit by drive type. If driveTypeName is among
		/// ApplicableDriveUnitModels, the drive-unit limit is returned; otherwise the general one
		/// is. With a drive-unit limit of 10 and a general limit of 15, a listed name yields 10 and
		/// any unlisted name yields 15.
		/// </summary>
		public decimal GetRecommendedInertiaRatio(string driveTypeName)
		{
			return this.ApplicableDriveUnitModels.Contains(driveTypeName)
				? this.RecommendedMaxInertiaRatioForDriveUnit
				: this.RecommendedMaxInertiaRatio;
		}
	}
}
