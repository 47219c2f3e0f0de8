/*
 * Pairs a converter name with an error message. Both values are set only by the constructor and
 * are read-only afterwards.
 */
using Calculation;
using Calculation.History;
using ModelService.Component.MModel;
using ModelService.Component.Result;
using SyneRia.Core;

namespace ModelService.Calculation.Results {
	internal struct ConverterResultsForSingleAxis {
		internal ConverterResultsForSingleAxis(string converterName, string errMessage) {
			ConverterName = converterName;
			ErrorMessage = errMessage;
		}

		internal string ConverterName { get; }

		internal string ErrorMessage { get; }
	}
}
