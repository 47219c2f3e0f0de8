/*
 * Holds allowed value ranges and checks display text against them, using either every range or
 * only the range tagged with the current unit. The unit comes from a getter handed over by
 * SetUnitConvertInfo; when that getter is absent or no range names a unit, all ranges apply.
 * DisplayRange renders the same selection as text, and ValidationResult embeds that text in its
 * range-error message.
 */
using BrareTra.Input;
using ModelService.Component.Unit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component
{
    [DataContract(Namespace = "")]
    public class ValidationProvider : IValid
    {
        /// <summary>
        /// Shared instance with null Validations, so it reports no ranges and accepts every value.
        /// </summary>
        public static ValidationProvider None { get; } = new ValidationProvider();

        /// <summary>
        /// Passing null leaves Validations null, which makes HasValidations false rather than
        /// yielding an empty list.
        /// </summary>
        public ValidationProvider()
            : this(null as IEnumerable<ElementValidationInfo>)
        {
        }

        public ValidationProvider(ElementValidationInfo validation)
            : this(new[] { validation })
        {
        }

        public ValidationProvider(IEnumerable<ElementValidationInfo> validations)
        {
            Validations = validations;
        }

        [DataMember(Order = 1)]
        public IEnumerable<ElementValidationInfo> Validations { get; private set; }

        public string DisplayRange
        {
            get { return CreateDisplayRange(); }
        }

        /// <summary>
        /// Set only by SetUnitConvertInfo; while null, range selection ignores unit tags.
        /// </summary>
        private Func<IUnit> Unit { get; set; }

        public bool IsSingleUnit
        {
            // Also true when Validations is null, since a missing list has no unit tags.
            get { return (!HasValidations || Validations.All(validation => string.IsNullOrEmpty(validation.Unit))); }
        }

        public bool HasValidations
        {
            get { return Validations != null; }
        }

        private string CreateDisplayRange()
        {
            if (!HasValidations || !Validations.Any()) return string.Empty;

            var result = string.Empty;
            const string separator = ", ";

            // Ranges are listed in order; an entry with equal bounds shows one number, otherwise
            // min and max joined by the `@WaveDash` token.
            if (Unit == null || Validations.All(validation => string.IsNullOrEmpty(validation.Unit)))
            {
                foreach (var validation in Validations)
                {
                    if (validation.MinValue == validation.MaxValue)
                        result += validation.MinValue + separator;
                    else
                        result += validation.MinValue + " `@WaveDash` " + validation.MaxValue + separator;
                }
            }
            else
            {
                // Picks the one range tagged with the current unit's text; SingleOrDefault throws
                // InvalidOperationException if two ranges share that tag.
                var val = Validations.SingleOrDefault(v => v.Unit == Unit().Text);
                if (val != null)
                    result += val.MinValue + " `@WaveDash` " + val.MaxValue + separator;
                else
                {
                    // If we don't have ranges defined for specific Units, we just have to not display anything.
                }
            }

            // TrimEnd treats the separator as a character set and strips every trailing comma and
            // space, so "1, 2 `@WaveDash` 5, " becomes "1, 2 `@WaveDash` 5".
            result = result.TrimEnd(separator.ToCharArray());

            return result;
        }

        /// <summary>
        /// Copies dst's bounds onto every entry comparing equal to src; the entries themselves stay
        /// the same objects.
        /// </summary>
        public void UpdateValidationInfo(ElementValidationInfo src, ElementValidationInfo dst)
        {
            foreach (var validation in Validations)
            {
                if (validation == src)
                {
                    validation.MinValue = dst.MinValue;
                    validation.MaxValue = dst.MaxValue;
                }
            }
        }

        public void SetUnitConvertInfo(Func<IUnit> unit)
        {
            Unit = unit;
        }

        public ErrorInfo ValidationResult(string displayValue)
        {
            IErrorMessage result = ErrorMessage.Empty;
            // With no ranges, every value counts as correct.
            if (!HasValidations || !Validations.Any()) return ErrorInfo.Correct;

            if (Unit == null || Validations.All(validation => string.IsNullOrEmpty(validation.Unit)))
            {
                foreach (var validation in Validations)
                {
                    result = validation.ValidationResult(displayValue);
                    // Stops at the first range that accepts the text, so ranges [0,10] and [20,30]
                    // accept 25 through the second; if none accepts, the last range's message is
                    // kept.
                    if (result == ErrorMessage.Empty) break;
                }
            }
            else
            {
                var val = Validations.SingleOrDefault(v => v.Unit == Unit().Text);
                if (val != null)
                    result = val.ValidationResult(displayValue);
                else
                {
                    // If we don't have ranges defined for specific Units, we just have to not show any error on a control.
                }
            }

            // result starts as Empty, so when no range matches the current unit the value is
            // reported correct.
            if (result == ErrorMessage.Empty)
            {
                return ErrorInfo.Correct;
            }
            // A range error is replaced by a message that lists the allowed ranges from
            // DisplayRange.
            if (result == ErrorMessage.RangeError)
            {
                return new ErrorInfo(() => new ElementRangeErrorMessage($"@InputDataWarning`\n`@ValueRange`@Colon`{DisplayRange}"));
            }

            // Any other message is passed through unchanged.
            return new ErrorInfo(() => result);
        }
    }
}
