/*
 * Declares a result contract that exposes its CalcHistory through Lazy, built on first access.
 */
using Calculation.History;
using System;

namespace ModelService.Calculation
{
    public interface ICalculationResult 
    {
        /// <summary>
        /// 計算過程のヒストリ情報
        /// </summary>
        Lazy<CalcHistory> CalcHistory { get; }
    }
}
