/*
 * Provides the generic solver behind the motion calculations. A FormulaDefinition pairs an output
 * symbol with a function and the input symbols it needs. FormulaDefinitions keeps these
 * definitions in insertion order and fills a copy of the input by running, one at a time, the
 * first formula whose output is missing and whose inputs are all present. It stops when no output
 * symbol is missing or the pass cap is exceeded. A failed combination check, a failed validator,
 * or one of three exception types thrown by a formula comes back as a Left.
 */
namespace ModelService.Calculation.Motion
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using SyneRia.Core;
    using M = ModelService.Component;
    using S = ModelService.Component.Motion.CalcSymbol;

    public class FormulaDefinition
    {
        private Func<CalcValues, M.StandardValue> _formula;
        private List<S> _argSymbols;

        public FormulaDefinition(S returnSymbol, Func<CalcValues, M.StandardValue> formula, S[] argSymbols)
        {
            ReturnSymbol = returnSymbol;
            _argSymbols = argSymbols.ToList();
            _formula = formula;
        }

        public S ReturnSymbol { get; private set; }

        public M.StandardValue Calculation(CalcValues args)
        {
            var res = _formula(args);
            return res;
        }

        public bool IsArgsEnough(CalcValues args)
        {
            return _argSymbols.All(a => args.Contains(a));
        }
    }

    public class FormulaDefinitions : IEnumerable<FormulaDefinition>
    {
        private List<FormulaDefinition> _formulae = new List<FormulaDefinition>();

        public FormulaDefinitions()
        {
        }

        /// <summary>
        /// Checks that the arguments are one of the accepted combinations, then runs argument
        /// validation, the calculation and result validation; the first failure short-circuits and
        /// is returned as a Left.
        /// </summary>
        public Either<MotionCalcError, CalcValues> Calculation(CalcValues args, MotionCalcValidations argsValidations, MotionCalcValidations resultValidations, ArgsCombinations argsCombinations)
        {
            if (!argsCombinations.ValidArgs(args))
            {
                return Either.Left<MotionCalcError, CalcValues>(new MotionCalcError(MotionCalcErrorType.ErrorCanNotCalculateSpeed));
            }

            // The calculation runs only if argument validation returns a Right, and result
            // validation runs only if the calculation does. The anonymous object just carries both
            // values into the last step, which keeps the validated result.
            return argsValidations.Valid(args)
                .SelectMany(validArgs => Calculation(validArgs), (validArgs, res) => new { validArgs, res })
                .SelectMany(a => resultValidations.Valid(a.res), (a, validRes) => validRes);
        }

        private Either<MotionCalcError, CalcValues> Calculation(CalcValues args)
        {
            try
            {
                return CalculationInner(args);
            }
            catch (DivideByZeroException)
            {
                return Either.Left<MotionCalcError, CalcValues>(new MotionCalcError(MotionCalcErrorType.ErrorCalcDivideByZero));
            }
            catch (OverflowException)
            {
                return Either.Left<MotionCalcError, CalcValues>(new MotionCalcError(MotionCalcErrorType.ErrorCalcOverflow));
            }
            catch (MotionCalcException exc)
            {
                return Either.Left<MotionCalcError, CalcValues>(new MotionCalcError(exc.ErrorType));
            }

        }

        private Either<MotionCalcError, CalcValues> CalculationInner(CalcValues args)
        {
            // Works on a clone so that the caller's input does not receive the computed symbols.
            var res = args.Clone();
            // Caps the passes at the number of CalcSymbol names, since each pass adds one symbol
            // not yet present.
            var c_max = Enum.GetNames(typeof(S)).Length;
            var c = 0;
            do
            {
                // List order decides the winner when several formulas are runnable, which is why
                // the tables list the preferred formula for a symbol first.
                var formula = _formulae.Where(f => !res.Contains(f.ReturnSymbol)).Where(f => f.IsArgsEnough(res)).FirstOrDefault();
                if (c > c_max)
                {
                    break;
                }
                res.Add(formula.ReturnSymbol, formula.Calculation(res));
                // Example with the accel/decel table and {a, t, v0}: pass one adds v, pass two
                // adds l, pass three adds a and pass four adds v1; then no output is missing and
                // the loop ends.
                c++;
            } while (_formulae.Any(f => !res.Contains(f.ReturnSymbol)));

            return Either.Right<MotionCalcError, CalcValues>(res);
        }

        public void Add(S returnSymbol, Func<CalcValues, M.StandardValue> formula, params S[] argSymbols)
        {
            _formulae.Add(new FormulaDefinition(returnSymbol, formula, argSymbols));
        }

        public IEnumerator<FormulaDefinition> GetEnumerator()
        {
            return _formulae.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
