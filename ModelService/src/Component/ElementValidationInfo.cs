using System;
using System.Globalization;
using System.Runtime.Serialization;
using BrareTra.Input;
using SyneRia.Extensions;

namespace ModelService.Component
{
    /// <summary>
    /// 入力値の範囲検証情報
    /// A range applies to the unit named by Unit; without a unit it applies to any unit. While
    /// EnableValidationConditions returns false every value passes.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(Motion.DirectionElementValidationInfo))]
    public class ElementValidationInfo
    {
        public ElementValidationInfo(decimal min, decimal max, string unit = null)
        {
            MinValue = min;
            MaxValue = max;
            Unit = unit;
        }

        [DataMember(Order = 1)]
        public decimal MinValue { get; set; }

        [DataMember(Order = 2)]
        public decimal MaxValue { get; set; }

        [DataMember(Order = 3)]
        public string Unit { get; private set; }

        /// <summary>
        /// Not serialized; owners set it again after loading.
        /// </summary>
        public Func<bool> EnableValidationConditions { get; set; }

        /// <summary>
        /// Text that is not a number is reported as out of range.
        /// </summary>
        public IErrorMessage ValidationResult(string displayValue)
        {
            if (EnableValidationConditions != null && !EnableValidationConditions())
            {
                return ErrorMessage.Empty;
            }

            decimal value;
            if (displayValue == null || !displayValue.TryParseToInvariantDecimal(out value, NumberStyles.Number))
            {
                return ErrorMessage.RangeError;
            }
            return ValidationResultDecimal(value);
        }

        protected virtual IErrorMessage ValidationResultDecimal(decimal displayValue)
        {
            if (MinValue <= displayValue && displayValue <= MaxValue)
            {
                return ErrorMessage.Empty;
            }
            return ErrorMessage.RangeError;
        }
    }
}
