/*
 * Builds the display result for an inverter or sensorless-servo drive candidate. It maps the
 * speed, inertia, torque, power and thermal results, and the optional regenerative and converter
 * results, onto the long positional argument list of the CalculationResult base. The class adds no
 * members of its own. Its only work is choosing which value fills each slot, so the argument order
 * must match the base constructor exactly. Slots with no value for this drive are passed as null.
 * Unlike the Ssv variant, it fills the three thermal load-rate bars and chooses between the rpm
 * and Hz speed slots from the motor's rated type.
 */
using System;
using System.Collections.Generic;
using ModelService.Component;
using ModelService.Component.Mechanism;
using ModelService.Component.MModel;
using ModelService.Component.Unit;
using ModelService.Component.Result;
using Calculation;
using SyneRia.Core;
using Calculation.History;
using ModelService.Calculation.Results;

namespace ModelService.Calculation
{
  /// <summary>
  /// ドライブ計算結果
  /// </summary>
  public class CalculationResultInv<V, VA, A, AA, M, MA> : CalculationResult
    where VA : IValueAdapter<V>, new()
    where A : IList<CalcValue<V, VA>>
    where AA : IArrayAdapter<V, VA, A>, new()
    where M : IList<CalcArray<V, VA, A, AA>>
    where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
  {
    /// <summary>
    /// MotorKind is Servo only for MotorType.SensorlessServo and Inverter otherwise, and a Volt of
    /// 200 gives the label "AC200V". Each speed slot is passed with a MotorRatedType condition. Rpm
    /// feeds the max and min speeds in angular-speed units, while Hz feeds the same speeds
    /// converted by ConvertMotorRatedTypeSpeed with no unit. Regenerative power and load rate come
    /// from the regenerative results, else from the converter results, else null. The regenerative
    /// name takes candidate.RegenerativeName when converter results exist, else the option's
    /// display name. Converter unit and DC reactor names are derived from the option's series.
    /// </summary>
    internal CalculationResultInv(
      MotorizeKeyInverter candidate,
      SpeedResults<V, VA, A, AA> speed,
      InertiaResults<V, VA, A, AA> inertia,
      TorqueResults<V, VA, A, AA> trq,
      PowerResults<V, VA, A, AA> power,
      Option<RegenerativeResultsInv<V, VA, A, AA>> regenerative,
      Option<RegenerativeOption> option,
      Option<MultifunctionConverterResults<V, VA, A, AA, M, MA>> converter,
      Option<MultifunctionConverterInfo> converterInfo,
      ThermalResults<V, VA, A, AA> thermal,
      Result result,
      IEnumerable<string> warningMessages,
      IEnumerable<string> infoMessages,
      Lazy<StandardValuePointsMap<SpecificationType>> plotDatas,
      MechanismType mechanismType,
      Lazy<CalcHistory> calcHistory,
      MultiAxisCalculationSource multiAxisCalcSource)
      : base(
          candidate,
          result,
          candidate.MotorType != MotorType.SensorlessServo ? MotorKind.Inverter : MotorKind.Servo,
          $"AC{candidate.Volt}V",
          candidate.MotorDisplayName,
          SingleAxisCalculation.GetMotorCapacity(candidate).CreateNumericInfo(UnitUtility.UnitType.None),
          candidate.MotorCapacityUnit,
          candidate.DriveDisplayName,
          SingleAxisCalculation.GetDriveCapacity(candidate).CreateNumericInfo(UnitUtility.UnitType.None),
          candidate.DriveCapacityUnit,
          trq.EffectiveTorqueOrThrust.CreateNumericInfo(UnitUtility.UnitType.Torque),
          (DataBarInfo)null,
          trq.PeakTorqueOrThrust.CreateNumericInfo(UnitUtility.UnitType.Torque),
          trq.PeakTorqueOrThrustRateWithResult.CreateDataBarInfo(string.Empty, trq.GetPeakTrqOrThrustRateMessageOption(candidate)),
          null,
          null,
          null,
          CalcValueHelper.CreateNumericInfoOrNull(candidate.MotorRatedType == MotorRatedType.Rpm, speed.MaxSpeed, UnitUtility.UnitType.AngularSpeed),
          CalcValueWithResultHelper.CreateDataBarInfoOrNull(candidate.MotorRatedType == MotorRatedType.Rpm, speed.MaxSpeedRateWithResult, string.Empty),
          CalcValueHelper.CreateNumericInfoOrNull(candidate.MotorRatedType == MotorRatedType.Rpm, speed.MinSpeedResult, UnitUtility.UnitType.AngularSpeed),
          CalcValueWithResultHelper.CreateDataBarInfoOrNull(candidate.MotorRatedType == MotorRatedType.Rpm, speed.MinSpeedRateWithResult, string.Empty),
          CalcValueHelper.CreateNumericInfoOrNull(candidate.MotorRatedType == MotorRatedType.Hz, candidate.ConvertMotorRatedTypeSpeed(speed.MaxSpeed.ToDecimal()), UnitUtility.UnitType.None),
          CalcValueWithResultHelper.CreateDataBarInfoOrNull(candidate.MotorRatedType == MotorRatedType.Hz, speed.MaxSpeedRateWithResult, string.Empty),
          CalcValueHelper.CreateNumericInfoOrNull(candidate.MotorRatedType == MotorRatedType.Hz, candidate.ConvertMotorRatedTypeSpeed(speed.MinSpeedResult.ToDecimal()), UnitUtility.UnitType.None),
          CalcValueWithResultHelper.CreateDataBarInfoOrNull(candidate.MotorRatedType == MotorRatedType.Hz, speed.MinSpeedRateWithResult, string.Empty),
          inertia.MaxLoadInertiaOrWeight.CreateNumericInfo(UnitUtility.UnitType.InertiaMoment),
          null,
          regenerative.Return(r => r.Power.CreateNumericInfo(UnitUtility.UnitType.Power), converter.Return(r => r.RegenerativePower.CreateNumericInfo(UnitUtility.UnitType.Power), (NumericInfo)null)),
          regenerative.Return(r => r.LoadRateWithResult.CreateDataBarInfo(string.Empty, string.Empty), converter.Return(r => r.RegenerativePowerLoadRate.CreateDataBarInfo(string.Empty, string.Empty), (DataBarInfo)null)),
          power.AveragePower.CreateNumericInfo(UnitUtility.UnitType.Power),
          null,
          thermal.MotorEquivalentCurrentWithResult.CreateDataBarInfo(),
          thermal.ElectricThermalWithResult.CreateDataBarInfo(),
          thermal.TransistorProtectedThermalWithResult.CreateDataBarInfo(),
          converter.Return(r => r.CreatePeakPowerRunningCurrentInfo(converterInfo), (NumericInfo)null),
          converter.Return(r => r.CreatePowerRunningLoadRateInfo(converterInfo), (DataBarInfo)null),
          converter.Return(r => r.PeakRegenerationCurrent.CreateNumericInfo(UnitUtility.UnitType.Current), (NumericInfo)null),
          converter.Return(r => r.PeakRegenerationLoadRateWithResult.CreateDataBarInfo("ConverterRegenerationLoadRate"), (DataBarInfo)null),
          converter.Return(r => r.ElectricThermalLoadRateWithResult.CreateDataBarInfo("ConverterThermalLoadRate"), (DataBarInfo)null),
          converter.Return(r => candidate.RegenerativeName, option.Return(r => r.DisplayRegenerativeOptiopnName, (string)null)),
          converterInfo.Return(r => r.SelectionCondition.Function, ConverterFunction.None),
          converterInfo.Return(r => r.SelectionCondition.TemperatureDerating, TemperatureDerating.None),
          converterInfo.Return(r => r.Accessories[AccessoryType.Reactor], (string)null),
          option.Return(r => candidate.GetConverterUnitName(r.RegenerativeOptionSeries), (string)null),
          option.Return(r => candidate.GetDcReactorName(r.RegenerativeOptionSeries), (string)null),
          null,
          candidate.MotorSeries.RatedSpeed.CreateNumericInfo(UnitUtility.UnitType.None),
          candidate.ToPoleResultNumericInfo(),
          candidate.ToMultipleRatingName(),
          candidate.ControlMethodName,
          candidate.UseBrake.ToOptionName(),
          null,
          null,
          candidate.ToDisplayRatioResult(),
          candidate.ToActualRatioResult(),
          null,
          warningMessages,
          infoMessages,
          plotDatas,
          mechanismType,
          calcHistory,
          multiAxisCalcSource)
    {
      // Nothing
    }
  }
}
