/*
 * Builds the display result for a drive candidate from speed, inertia, torque, power and optional
 * regenerative and converter results, passing them in the fixed positional order of the
 * CalculationResult base constructor. Compared with the Inv variant, it takes no thermal results
 * and leaves those three bars null. Instead it fills the effective torque load rate, the torque at
 * stop and its rate, the inertia or weight ratio and the motor output rate.
 */
using System;
using System.Collections.Generic;
using ModelService.Component;
using ModelService.Component.MModel;
using ModelService.Component.Mechanism;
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
  public class CalculationResultSsv<V, VA, A, AA, M, MA> : CalculationResult
    where VA : IValueAdapter<V>, new()
    where A : IList<CalcValue<V, VA>>
    where AA : IArrayAdapter<V, VA, A>, new()
    where M : IList<CalcArray<V, VA, A, AA>>
    where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
  {
    /// <summary>
    /// Speed is reported only as the maximum speed in angular-speed units with its rate bar. The
    /// rpm- and Hz-specific minimum and converted speed slots are null, so MotorRatedType does not
    /// change the speed output here. MotorKind, the "AC{Volt}V" label and the regenerative
    /// fallbacks (regenerative results, then converter results, then null) follow the same rules as
    /// the Inv constructor. The converter unit and DC reactor names are passed as empty strings
    /// rather than derived from the regenerative option. Converter function and derating still fall
    /// back to None, and the reactor accessory to null, when no converter info is given.
    /// </summary>
    internal CalculationResultSsv(
      MotorizeKeyInverter candidate,
      SpeedResults<V, VA, A, AA> speed,
      InertiaResults<V, VA, A, AA> inertia,
      TorqueResults<V, VA, A, AA> trq,
      PowerResults<V, VA, A, AA> power,
      Option<RegenerativeResultsInv<V, VA, A, AA>> regenerative,
      Option<RegenerativeOption> option,
      Option<MultifunctionConverterResults<V, VA, A, AA, M, MA>> converter,
      Option<MultifunctionConverterInfo> converterInfo,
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
          trq.TorqueOrThrustEffectiveLoadRateWithResult.CreateDataBarInfo(string.Empty, string.Empty),
          trq.PeakTorqueOrThrust.CreateNumericInfo(UnitUtility.UnitType.Torque),
          trq.PeakTorqueOrThrustRateWithResult.CreateDataBarInfo(string.Empty, trq.GetPeakTrqOrThrustRateMessageOption(candidate)),
          trq.EffectiveLoadTorqueAtStop.CreateNumericInfo(UnitUtility.UnitType.Torque),
          trq.EffectiveLoadTorqueRateAtStopWithResult.CreateDataBarInfo(string.Empty, string.Empty),
          null,
          speed.MaxSpeed.CreateNumericInfo(UnitUtility.UnitType.AngularSpeed),
          speed.MaxSpeedRateWithResult.CreateDataBarInfo(),
          null,
          null,
          null,
          null,
          null,
          null,
          inertia.MaxLoadInertiaOrWeight.CreateNumericInfo(UnitUtility.UnitType.InertiaMoment),
          inertia.InertiaOrWeightRatioWithResult.CreateDataBarInfo(string.Empty, string.Empty),
          regenerative.Return(r => r.Power.CreateNumericInfo(UnitUtility.UnitType.Power), converter.Return(r => r.RegenerativePower.CreateNumericInfo(UnitUtility.UnitType.Power), (NumericInfo)null)),
          regenerative.Return(r => r.LoadRateWithResult.CreateDataBarInfo(string.Empty, string.Empty), converter.Return(r => r.RegenerativePowerLoadRate.CreateDataBarInfo(string.Empty, string.Empty), (DataBarInfo)null)),
          power.AveragePower.CreateNumericInfo(UnitUtility.UnitType.Power),
          power.MotorOutputRateWithResult.CreateDataBarInfo(string.Empty, string.Empty),
          null,
          null,
          null,
          converter.Return(r => r.CreatePeakPowerRunningCurrentInfo(converterInfo), (NumericInfo)null),
          converter.Return(r => r.CreatePowerRunningLoadRateInfo(converterInfo), (DataBarInfo)null),
          converter.Return(r => r.PeakRegenerationCurrent.CreateNumericInfo(UnitUtility.UnitType.Current), (NumericInfo)null),
          converter.Return(r => r.PeakRegenerationLoadRateWithResult.CreateDataBarInfo("ConverterRegenerationLoadRate"), (DataBarInfo)null),
          converter.Return(r => r.ElectricThermalLoadRateWithResult.CreateDataBarInfo("ConverterThermalLoadRate"), (DataBarInfo)null),
          converter.Return(r => candidate.RegenerativeName, option.Return(r => r.DisplayRegenerativeOptiopnName, (string)null)),
          converterInfo.Return(r => r.SelectionCondition.Function, ConverterFunction.None),
          converterInfo.Return(r => r.SelectionCondition.TemperatureDerating, TemperatureDerating.None),
          converterInfo.Return(r => r.Accessories[AccessoryType.Reactor], (string)null),
          string.Empty,
          string.Empty,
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
