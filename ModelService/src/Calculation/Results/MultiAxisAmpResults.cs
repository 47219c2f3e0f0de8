/*
 * Reduces a multi-axis amplifier candidate to a single Result, computed once in the constructor
 * and then read-only.
 */
using System.Collections.Generic;
using Calculation;
using ModelService.Component;
using ModelService.Component.MModel;
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.Result;
using SyneRia.Core;

namespace ModelService.Calculation.Results {
	internal class MultiAxisAmpResults <V, VA, A, AA>
		where VA : IValueAdapter<V>, new()
		where A : IList<CalcValue<V, VA>>
		where AA : IArrayAdapter<V, VA, A>, new()
	{

		internal MultiAxisAmpResults(MotorizeKeyMultiAxisAmp candidate, IEnumerable<ConditionGroupList> axisConditionList, Option<RegenerativeResultsSv<V, VA, A, AA>> regenerativeResults) {
			// Four inputs go to JudgeResult: drive model name sameness, waterproof and dustproof
			// sameness across the axis conditions, and the regenerative result, which is taken as
			// Ok when absent.
			EntireResult = ResultHelper.JudgeResult(
				candidate.GetResultSameDriveModelName(),
				axisConditionList.GetResultSameWaterproof(),
				axisConditionList.GetResultSameDustproof(),
				regenerativeResults.Return(reg => reg.EntireResult, Result.Ok)
				);
		}

		public Result EntireResult { get; }
	}
}
