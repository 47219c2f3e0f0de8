/*
 * Holds a multifunction converter's ratings and its electronic thermal data as CalcValue items of
 * the caller's numeric type V, each tagged with its CalcItemProperties entry. The ratings are
 * capacity, connectable capacitance, power factors and rated currents for power running and
 * regeneration, and converter and reactor losses. All values are converted once in the constructor
 * except the thermal coefficient, which is looked up by load rate when called.
 */
using System;
using System.Linq;
using Calculation;
using ModelService.Component.MModel;

namespace ModelService.Calculation
{
  /// <summary>
  /// マルチファンクションコンバータ選定で使用するデータ
  /// </summary>
  internal struct MultifunctionConverterData<V, VA>
    where VA : IValueAdapter<V>, new()
  {
    /// <summary>
    /// Every value except the thermal coefficient is converted here and stored, so later reads
    /// return the same CalcValue. Capacity and losses are read from their watt-unit properties.
    /// </summary>
    internal MultifunctionConverterData(MultifunctionConverterInfo converterInfo, ElectronicThermalCoefficient thermalCoefInfo)
    {
      RatedCapacity = converterInfo.CapacityWattUnit.ToCalcValue<V, VA>(CalcItemProperties.ConverterCapacity);
      // Single throws InvalidOperationException unless ConnectableCapacitance holds exactly one
      // entry, so construction fails for converter info with none or several.
      ConnectableCapacitance = converterInfo.ConnectableCapacitance.Single().Value.ToCalcValue<V, VA>(CalcItemProperties.ConnectableCapacitance);
      PowerFactorPowerRunning = converterInfo.PowerFactor.PowerRunning.ToCalcValue<V, VA>(CalcItemProperties.PowerFactorPowerRunning);
      PowerFactorRegeneration = converterInfo.PowerFactor.Regeneration.ToCalcValue<V, VA>(CalcItemProperties.PowerFactorRegeneration);
      RatedCurrentPowerRunning = converterInfo.RatedCurrent.PowerRunning.ToCalcValue<V, VA>(CalcItemProperties.RatedCurrentPowerRunning);
      RatedCurrentRegeneration = converterInfo.RatedCurrent.Regeneration.ToCalcValue<V, VA>(CalcItemProperties.RatedCurrentRegeneration);
      ConverterLoss = converterInfo.Loss.ConverterWattUnit.ToCalcValue<V, VA>(CalcItemProperties.ConverterLoss);
      ReactorLoss = converterInfo.Loss.ReactorWattUnit.ToCalcValue<V, VA>(CalcItemProperties.ReactorLoss);
      AccumulationReferenceTime = thermalCoefInfo.AccumulationReferenceTime.ToCalcValue<V, VA>(CalcItemProperties.AccumlationReferenceTime);
      // The lambda captures thermalCoefInfo and indexes AccumulationTimePerLoadCurrents by the
      // given load rate on each call. Whatever that indexer does for a given load rate therefore
      // happens when the function is invoked, not at construction.
      ElectronicThermalCoefficient = (decimal loadRate) => thermalCoefInfo.AccumulationTimePerLoadCurrents[loadRate].ToCalcValue<V, VA>(CalcItemProperties.ThermalCoefficientPerCurrent);
    }
    /// <summary>
    /// 定格容量
    /// </summary>
    internal CalcValue<V, VA> RatedCapacity { get; }
    /// <summary>
    /// 連結可能容量
    /// </summary>
    internal CalcValue<V, VA> ConnectableCapacitance { get; }
    /// <summary>
    /// 力行運転時の力率
    /// </summary>
    internal CalcValue<V, VA> PowerFactorPowerRunning { get; }
    /// <summary>
    /// 回生運転時の力率
    /// </summary>
    internal CalcValue<V, VA> PowerFactorRegeneration { get; }
    /// <summary>
    /// 力行運転時の定格電流
    /// </summary>
    internal CalcValue<V, VA> RatedCurrentPowerRunning { get; }
    /// <summary>
    /// 回生運転時の定格電流
    /// </summary>
    internal CalcValue<V, VA> RatedCurrentRegeneration { get; }
    /// <summary>
    /// コンバータ損失
    /// </summary>
    internal CalcValue<V, VA> ConverterLoss { get; }
    /// <summary>
    /// リアクトル損失
    /// </summary>
    internal CalcValue<V, VA> ReactorLoss { get; }
    /// <summary>
    /// 蓄積基準時間
    /// </summary>
    internal CalcValue<V, VA> AccumulationReferenceTime { get; }
    /// <summary>
    /// 負荷率に対する電子サーマル係数
    /// </summary>
    internal Func<decimal, CalcValue<V, VA>> ElectronicThermalCoefficient { get; }
  }
}
