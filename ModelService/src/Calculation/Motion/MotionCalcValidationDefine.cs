/*
 * Static checks on motion calculation values: each method reads time t and, depending on the
 * check, tsa, tsd or the velocities v and v0 from a CalcValues, and returns either a
 * MotionCalcError or the same values unchanged. The methods can be registered with
 * MotionCalcValidations.Add and run in sequence. The Args variants report ErrorArgTime, the time
 * checks report ErrorTimeOutOfRange, and the velocity check reports ErrorCalcOverRun.
 */
using ModelService.Component;
using ModelService.Component.Motion;
using SyneRia.Core;
using SyneRia.Math;

namespace ModelService.Calculation.Motion
{
	public sealed class MotionCalcValidationDefine
	{
		/// <summary>
		/// Private, so the class is used only through its static methods.
		/// </summary>
		private MotionCalcValidationDefine()
		{

        }

		public static Either<MotionCalcError, CalcValues> ValidArgsTsaTsd(CalcValues result)
		{
			// 値の取り出し
			StandardValue time = result[CalcSymbol.t];
			StandardValue tsaValue = result[CalcSymbol.tsa];
			StandardValue tsdValue = result[CalcSymbol.tsd];

			// The condition lists the rejected cases: tsa or tsd is negative or within
			// CalcTolerance of zero, or t is shorter than tsa + tsd. For t = 5, tsa = 2 and tsd =
			// 4, the sum 6 exceeds 5 and ErrorArgTime is returned. With t = 6 the check passes,
			// since equality is not rejected.
			return (((tsaValue < 0.0m || CalcTolerance.ToleranceValueOrNot(tsaValue.Value, 0.0m)) ||
				(tsdValue < 0.0m || CalcTolerance.ToleranceValueOrNot(tsdValue.Value, 0.0m))) ||
				(time < (tsaValue + tsdValue)))
				.AsEither<MotionCalcError, CalcValues>(
					() => new MotionCalcError(MotionCalcErrorType.ErrorArgTime),
					() => result
				);
		}

		public static Either<MotionCalcError, CalcValues> ValidArgsTsa(CalcValues result)
		{
			// 値の取り出し
			StandardValue time = result[CalcSymbol.t];
			StandardValue tsaValue = result[CalcSymbol.tsa];

			// Same rule as ValidArgsTsaTsd with tsa alone: tsa must be clearly positive and t must
			// be at least tsa.
			return (((tsaValue < 0.0m || CalcTolerance.ToleranceValueOrNot(tsaValue.Value, 0.0m))) ||
				(time < (tsaValue)))
				.AsEither<MotionCalcError, CalcValues>(
					() => new MotionCalcError(MotionCalcErrorType.ErrorArgTime),
					() => result
				);
		}

		public static Either<MotionCalcError, CalcValues> ValidArgsTsd(CalcValues result)
		{
			// 値の取り出し
			StandardValue time = result[CalcSymbol.t];
			StandardValue tsdValue = result[CalcSymbol.tsd];

			return (((tsdValue < 0.0m || CalcTolerance.ToleranceValueOrNot(tsdValue.Value, 0.0m))) ||
				(time < (tsdValue)))
				.AsEither<MotionCalcError, CalcValues>(
					() => new MotionCalcError(MotionCalcErrorType.ErrorArgTime),
					() => result
				);
		}

		public static Either<MotionCalcError, CalcValues> ValidTime(CalcValues result)
		{
			// 値の取り出し
			StandardValue time = result[CalcSymbol.t];

			// t itself must be positive beyond tolerance, so zero or a negative value gives
			// ErrorTimeOutOfRange.
			return (time < 0.0m || CalcTolerance.ToleranceValueOrNot(time.Value, 0.0m))
				.AsEither<MotionCalcError, CalcValues>(
					() => new MotionCalcError(MotionCalcErrorType.ErrorTimeOutOfRange),
					() => result
				);
		}

		public static Either<MotionCalcError, CalcValues> ValidTsaTsd(CalcValues result)
		{
			// 値の取り出し
			StandardValue time = result[CalcSymbol.t];
			StandardValue tsaValue = result[CalcSymbol.tsa];
			StandardValue tsdValue = result[CalcSymbol.tsd];

			return (((tsaValue < 0.0m || CalcTolerance.ToleranceValueOrNot(tsaValue.Value, 0.0m)) ||
				(tsdValue < 0.0m || CalcTolerance.ToleranceValueOrNot(tsdValue.Value, 0.0m))) ||
				(time < (tsaValue + tsdValue)))
				.AsEither<MotionCalcError, CalcValues>(
					() => new MotionCalcError(MotionCalcErrorType.ErrorTimeOutOfRange),
					() => result
				);
		}

		public static Either<MotionCalcError, CalcValues> ValidOverRun(CalcValues result)
		{
			// 値の取り出し
			StandardValue verocity = result[CalcSymbol.v];
			StandardValue initialVerocity = result[CalcSymbol.v0];

			// Opposite signs give a negative product: v = 3 and v0 = -2 give -6 and
			// ErrorCalcOverRun. A zero velocity gives 0 and passes.
			return ((verocity * initialVerocity) < 0.0m)
				.AsEither<MotionCalcError, CalcValues>(
					() => new MotionCalcError(MotionCalcErrorType.ErrorCalcOverRun),
					() => result
				);
		}

		public static Either<MotionCalcError, CalcValues> ValidTsa(CalcValues result)
		{
			// 値の取り出し
			StandardValue time = result[CalcSymbol.t];
			StandardValue tsaValue = result[CalcSymbol.tsa];

			return ((tsaValue < 0.0m || CalcTolerance.ToleranceValueOrNot(tsaValue.Value, 0.0m)) ||
				(time < tsaValue))
				.AsEither<MotionCalcError, CalcValues>(
					() => new MotionCalcError(MotionCalcErrorType.ErrorTimeOutOfRange),
					() => result
				);
		}
	}
}
