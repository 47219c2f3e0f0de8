/*
 * Runs a list of motion calculation checks. Each MotionCalcValidation pairs a check function with
 * the symbols it reads. MotionCalcValidations applies, in insertion order, only those checks whose
 * symbols are all present and stops at the first error. Because it implements IEnumerable and has
 * Add, it can be filled with a collection initializer.
 */
using ModelService.Component.Motion;
using SyneRia.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Calculation.Motion
{
    /// <summary>
    /// 運動演算の正当性を検証するためのクラスです。
    /// </summary>
    public class MotionCalcValidation
    {
        private Func<CalcValues, Either<MotionCalcError, CalcValues>> _validation;
        private List<CalcSymbol> _argSymbols;

        public MotionCalcValidation(
            Func<CalcValues, Either<MotionCalcError, CalcValues>> validation,
            CalcSymbol[] argSymbols)
        {
            // Copied to a list at construction; a null array makes ToList throw.
            _argSymbols = argSymbols.ToList();
            _validation = validation;
        }

        /// <summary>
        /// 指定された演算値を用いて、演算を行うことが可能であるか検証します。
        /// </summary>
        /// <param name="args">演算に用いる値</param>
        /// <returns>検証結果</returns>
        public Either<MotionCalcError, CalcValues> IsValid(CalcValues args)
        {
            return _validation(args);
        }

        /// <summary>
        /// 指定された演算値の中に、演算を行うのに必要な値が含まれているかを検証します。
        /// </summary>
        /// <param name="args">演算に用いる値</param>
        /// <returns>必要な値がすべて含まれている場合は true</returns>
        public bool IsArgsEnough(CalcValues args)
        {
            // With no symbols, All is true, so such a check always applies.
            return _argSymbols.All(a => args.Contains(a));
        }
    }

    public class MotionCalcValidations : IEnumerable<MotionCalcValidation>
    {
        private List<MotionCalcValidation> validations = new List<MotionCalcValidation>();

        public MotionCalcValidations()
        {

        }

        /// <summary>
        /// 必要な値が揃っている検証を順に行い、最初に見つかったエラーを返します。
        /// </summary>
        /// <param name="result">検証する演算値</param>
        /// <returns>検証結果</returns>
        public Either<MotionCalcError, CalcValues> Valid(CalcValues result)
        {
            Either<MotionCalcError, CalcValues> res = null;
            // Checks whose symbols are missing from result are skipped silently rather than
            // failing.
            foreach (var v in validations.Where(v => v.IsArgsEnough(result)))
            {
                res = v.IsValid(result);
                // Fold yields true for the error side, so the first failing check ends the loop
                // and its error is returned.
                if (res.Fold(e => true, c => false))
                {
                    return res;
                }
            }
            // Reached when every applicable check passed or none applied; the input is returned
            // unchanged.
            return Either.Right<MotionCalcError, CalcValues>(result);
        }

        public void Add(Func<CalcValues, Either<MotionCalcError, CalcValues>> validation, params CalcSymbol[] argSymbols)
        {
            validations.Add(new MotionCalcValidation(validation, argSymbols));
        }

        #region implementations
        public IEnumerator<MotionCalcValidation> GetEnumerator()
        {
            return validations.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return validations.GetEnumerator();
        }
        #endregion
    }
}
