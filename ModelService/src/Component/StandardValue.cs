/*
 * Wraps a decimal quantity in standard units and gives it arithmetic, comparison and equality
 * operators that all act on the wrapped decimal. Every operator and function returns a new value,
 * and the struct offers no setter, so an instance never changes after construction. Square root,
 * sine and cosine go through double and back, so their results carry only double precision. A
 * double result outside decimal's range, or NaN, throws OverflowException when it is cast back.
 */
using System;

namespace ModelService.Component
{
    /// <summary>
    /// SI単位系（基準単位）で表した値です。
    /// Arithmetic is done in decimal, so division by zero and overflow throw as decimal does;
    /// the trigonometric functions and the square root go through double. default is zero.
    /// </summary>
    public struct StandardValue : IEquatable<StandardValue>
    {
        public StandardValue(decimal value)
        {
            Value = value;
        }

        /// <summary>
        /// 基準単位での値
        /// </summary>
        public decimal Value { get; }

        public StandardValue Abs()
        {
            return new StandardValue(Math.Abs(Value));
        }

        /// <summary>
        /// PulleyData uses this with exponent 2 to square the ratio and the belt radius.
        /// </summary>
        public static StandardValue Pow(StandardValue value, int exponent)
        {
            return new StandardValue(SyneRia.Math.MathEx.Pow(value.Value, exponent));
        }

        /// <summary>
        /// A negative value gives NaN from Math.Sqrt, and casting NaN back to decimal throws
        /// OverflowException. A positive value such as 2 returns about 1.414213562373, with double
        /// precision rather than decimal's 28 digits.
        /// </summary>
        public static StandardValue Sqrt(StandardValue value)
        {
            return new StandardValue((decimal)Math.Sqrt((double)value.Value));
        }

        /// <summary>
        /// The value is an angle in rad.
        /// </summary>
        public static StandardValue Sin(StandardValue value)
        {
            // Sin(0) is exactly 0, but pi written as a decimal and passed through double gives a
            // tiny nonzero result rather than 0.
            return new StandardValue((decimal)Math.Sin((double)value.Value));
        }

        /// <summary>
        /// The value is an angle in rad.
        /// </summary>
        public static StandardValue Cos(StandardValue value)
        {
            return new StandardValue((decimal)Math.Cos((double)value.Value));
        }

        /// <summary>
        /// Lets decimal literals and expressions stand where a StandardValue is expected, as when
        /// PulleyData passes a decimal radius to Pow.
        /// </summary>
        public static implicit operator StandardValue(decimal value)
        {
            return new StandardValue(value);
        }

        public static StandardValue operator +(StandardValue left, StandardValue right)
        {
            return new StandardValue(left.Value + right.Value);
        }

        public static StandardValue operator -(StandardValue left, StandardValue right)
        {
            return new StandardValue(left.Value - right.Value);
        }

        public static StandardValue operator -(StandardValue value)
        {
            return new StandardValue(-value.Value);
        }

        public static StandardValue operator *(StandardValue left, StandardValue right)
        {
            return new StandardValue(left.Value * right.Value);
        }

        public static StandardValue operator /(StandardValue left, StandardValue right)
        {
            // A zero right operand throws DivideByZeroException from decimal division.
            return new StandardValue(left.Value / right.Value);
        }

        public static bool operator ==(StandardValue left, StandardValue right)
        {
            // Decimal equality ignores scale, so 1.0m and 1.00m compare equal here.
            return left.Value == right.Value;
        }

        public static bool operator !=(StandardValue left, StandardValue right)
        {
            return left.Value != right.Value;
        }

        public static bool operator <(StandardValue left, StandardValue right)
        {
            return left.Value < right.Value;
        }

        public static bool operator >(StandardValue left, StandardValue right)
        {
            return left.Value > right.Value;
        }

        public static bool operator <=(StandardValue left, StandardValue right)
        {
            return left.Value <= right.Value;
        }

        public static bool operator >=(StandardValue left, StandardValue right)
        {
            return left.Value >= right.Value;
        }

        public bool Equals(StandardValue other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            // A null or boxed value of any other type gives false.
            return obj is StandardValue other && Equals(other);
        }

        public override int GetHashCode()
        {
            // Values that compare equal, such as 1.0m and 1.00m, give the same hash because the
            // decimal's own hash is used.
            return Value.GetHashCode();
        }
    }
}
