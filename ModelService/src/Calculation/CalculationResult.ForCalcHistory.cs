/*
 * Wraps a lazily built CalcHistory as an ICalculationResult, so a calculation history can be
 * passed where a result is expected without being built until its Value is read.
 */
using System;
using ModelService.Component.MModel;
using ModelService.Component.Mechanism;
using Calculation.History;
using Calculation;
using SyneRia.Core;
using ModelService.Component;
using ModelService.Component.Result;
using ModelService.Component.Unit;
using ModelService.Calculation.Results;

namespace ModelService.Calculation
{
  internal class CalculationResultForCalcHistory : ICalculationResult
  {
    internal CalculationResultForCalcHistory(Lazy<CalcHistory> calcHistory)
    {
      CalcHistory = calcHistory;
    }
    public Lazy<CalcHistory> CalcHistory { get; }
  }
}
