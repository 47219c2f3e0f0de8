using System;
using System.Collections.Generic;
using System.Linq;
using Calculation.History;
using SyneRia;
using SyneRia.Math;

namespace Calculation
{
    /// <summary>
    /// A value of the sizing calculation. The number is always computed in decimal; what else the
    /// value carries depends on <typeparamref name="VA"/>: nothing in decimal mode
    /// (<see cref="DecimalAdapter"/>), its symbol, caption, unit and the expressions it was computed
    /// from in history mode (<see cref="HistoricalValueAdapter"/>, where every value an operation
    /// gives is a <see cref="HistoricalValue"/>).
    /// </summary>
    public class CalcValue<V, VA> : IHistoricalValue, IComparable<CalcValue<V, VA>>, IHistoricalSource
        where VA : IValueAdapter<V>, new()
    {
        private static readonly VA Adapter = new VA();

        /// <summary>True when <typeparamref name="V"/> is itself a CalcValue (history mode).</summary>
        private static readonly bool IsSelfContained = typeof(CalcValue<V, VA>).IsAssignableFrom(typeof(V));

        /// <summary>
        /// The representation of the value. A <see cref="HistoricalValue"/> is its own
        /// representation.
        /// </summary>
        private readonly V inner;

        /// <summary>An unnamed constant.</summary>
        public CalcValue(decimal value)
        {
            this.inner = Adapter.FromDecimal(value);
        }

        /// <summary>A named value.</summary>
        public CalcValue(decimal value, CalcItemProperty property)
        {
            this.inner = Adapter.Create(value, property);
        }

        /// <summary>A computed value, named.</summary>
        public CalcValue(CalcValue<V, VA> value, CalcItemProperty property)
        {
            this.inner = Adapter.Rename(value.inner, property);
        }

        /// <summary>For a derived class that is its own representation (<see cref="HistoricalValue"/>).</summary>
        protected CalcValue()
        {
            this.inner = (V)(object)this;
        }

        private CalcValue(V inner, bool wrapped)
        {
            this.inner = inner;
        }

        public static CalcValue<V, VA> Zero { get; } = Wrap(Adapter.FromDecimal(0m));

        public static CalcValue<V, VA> One { get; } = Wrap(Adapter.FromDecimal(1m));

        /// <summary>The representation; a HistoricalValue in history mode.</summary>
        internal V Inner => this.inner;

        #region IHistoricalElement / IHistoricalValue
        public virtual MString Symbol => Adapter.AsHistorical(this.inner)?.Symbol;
        public virtual string Caption => Adapter.AsHistorical(this.inner)?.Caption;
        public virtual string Unit => Adapter.AsHistorical(this.inner)?.Unit;
        public virtual MString Expression => Adapter.AsHistorical(this.inner)?.Expression;
        public virtual MString AssignedExpression => Adapter.AsHistorical(this.inner)?.AssignedExpression;
        public virtual string ValueForDisplay => Adapter.AsHistorical(this.inner)?.ValueForDisplay;
        #endregion

        public decimal ToDecimal() => Adapter.ToDecimal(this.inner);

        IHistoricalElement IHistoricalSource.ToHistoricalElement() => (IHistoricalElement)Adapter.AsHistorical(this.inner) ?? this;

        /// <summary>The same value with a name; see <see cref="CalcValueExtensions.ToCalcValue{V, VA}(CalcValue{V, VA}, CalcItemProperty)"/>.</summary>
        internal CalcValue<V, VA> Rename(CalcItemProperty property) => Wrap(Adapter.Rename(this.inner, property));

        internal static CalcValue<V, VA> Named(decimal value, CalcItemProperty property) => Wrap(Adapter.Create(value, property));

        internal static CalcValue<V, VA> Wrap(V value)
            => IsSelfContained ? (CalcValue<V, VA>)(object)value : new CalcValue<V, VA>(value, true);

        private static CalcValue<V, VA> Unary(decimal result, CalcOperation operation, CalcValue<V, VA> operand)
            => Wrap(Adapter.Unary(result, operation, operand.inner));

        private static CalcValue<V, VA> Binary(decimal result, CalcOperation operation, CalcValue<V, VA> left, CalcValue<V, VA> right)
            => Wrap(Adapter.Binary(result, operation, left.inner, right.inner));

        #region Functions
        public CalcValue<V, VA> Abs() => Unary(Math.Abs(this.ToDecimal()), CalcOperation.Abs, this);

        /// <summary>-1, 0 or 1.</summary>
        public CalcValue<V, VA> Sign() => Unary(Math.Sign(this.ToDecimal()), CalcOperation.Function("sgn"), this);

        /// <summary>The larger of the two (the first when they are equal).</summary>
        public static CalcValue<V, VA> Max(CalcValue<V, VA> a, CalcValue<V, VA> b)
            => Binary(Math.Max(a.ToDecimal(), b.ToDecimal()), CalcOperation.Function("max"), a, b);

        /// <summary>The smaller of the two.</summary>
        public static CalcValue<V, VA> Min(CalcValue<V, VA> a, CalcValue<V, VA> b)
            => Binary(Math.Min(a.ToDecimal(), b.ToDecimal()), CalcOperation.Function("min"), a, b);

        public static CalcValue<V, VA> Sqrt(CalcValue<V, VA> x) => Unary(MathEx.Sqrt(x.ToDecimal()), CalcOperation.Function("√"), x);

        public static CalcValue<V, VA> Sin(CalcValue<V, VA> x) => Unary(MathEx.Sin(x.ToDecimal()), CalcOperation.Function("sin"), x);

        public static CalcValue<V, VA> Cos(CalcValue<V, VA> x) => Unary(MathEx.Cos(x.ToDecimal()), CalcOperation.Function("cos"), x);

        /// <summary>Natural logarithm.</summary>
        public static CalcValue<V, VA> Log(CalcValue<V, VA> x) => Unary(MathEx.Log(x.ToDecimal()), CalcOperation.Function("ln"), x);

        /// <summary>The sum; an empty sequence gives <see cref="Zero"/>.</summary>
        public static CalcValue<V, VA> Sum(IEnumerable<CalcValue<V, VA>> values)
        {
            var list = values.ToList();
            if (list.Count == 0)
            {
                return Zero;
            }
            if (list.Count == 1)
            {
                return list[0];
            }
            return Wrap(Adapter.Nary(list.Sum(v => v.ToDecimal()), CalcOperation.Sum, list.Select(v => v.inner).ToList()));
        }

        /// <summary>
        /// Any other function: <paramref name="result"/> computed by the caller from the arguments,
        /// written as <c>name(arguments)</c> in the calculation process.
        /// </summary>
        public static CalcValue<V, VA> Function(string name, decimal result, params CalcValue<V, VA>[] arguments)
            => Wrap(Adapter.Nary(result, CalcOperation.Function(name), arguments.Select(v => v.inner).ToList()));
        #endregion

        #region Operators
        public static implicit operator CalcValue<V, VA>(decimal value) => Wrap(Adapter.FromDecimal(value));

        /// <summary>
        /// User input is always kept in history form; this takes it into the mode of
        /// <typeparamref name="V"/> (unchanged in history mode).
        /// </summary>
        public static explicit operator CalcValue<V, VA>(CalcValue<HistoricalValue, HistoricalValueAdapter> value)
            => (value == null) ? null : Wrap(Adapter.FromHistorical(value.Inner));

        public static CalcValue<V, VA> operator +(CalcValue<V, VA> left, CalcValue<V, VA> right)
            => Binary(left.ToDecimal() + right.ToDecimal(), CalcOperation.Add, left, right);

        public static CalcValue<V, VA> operator -(CalcValue<V, VA> left, CalcValue<V, VA> right)
            => Binary(left.ToDecimal() - right.ToDecimal(), CalcOperation.Subtract, left, right);

        public static CalcValue<V, VA> operator *(CalcValue<V, VA> left, CalcValue<V, VA> right)
            => Binary(left.ToDecimal() * right.ToDecimal(), CalcOperation.Multiply, left, right);

        public static CalcValue<V, VA> operator /(CalcValue<V, VA> left, CalcValue<V, VA> right)
            => Binary(left.ToDecimal() / right.ToDecimal(), CalcOperation.Divide, left, right);

        public static CalcValue<V, VA> operator -(CalcValue<V, VA> value)
            => Unary(-value.ToDecimal(), CalcOperation.Negate, value);

        public static bool operator ==(CalcValue<V, VA> left, CalcValue<V, VA> right)
        {
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return ReferenceEquals(left, right);
            }
            return left.ToDecimal() == right.ToDecimal();
        }

        public static bool operator !=(CalcValue<V, VA> left, CalcValue<V, VA> right) => !(left == right);

        public static bool operator <(CalcValue<V, VA> left, CalcValue<V, VA> right) => left.ToDecimal() < right.ToDecimal();

        public static bool operator >(CalcValue<V, VA> left, CalcValue<V, VA> right) => left.ToDecimal() > right.ToDecimal();

        public static bool operator <=(CalcValue<V, VA> left, CalcValue<V, VA> right) => left.ToDecimal() <= right.ToDecimal();

        public static bool operator >=(CalcValue<V, VA> left, CalcValue<V, VA> right) => left.ToDecimal() >= right.ToDecimal();
        #endregion

        /// <summary>Values compare by number only.</summary>
        public int CompareTo(CalcValue<V, VA> other) => ReferenceEquals(other, null) ? 1 : this.ToDecimal().CompareTo(other.ToDecimal());

        public override bool Equals(object obj) => (obj is CalcValue<V, VA> other) && this.ToDecimal() == other.ToDecimal();

        public override int GetHashCode() => this.ToDecimal().GetHashCode();
    }

    /// <summary>
    /// What <see cref="CalcHistory"/> records for a value, array or matrix: a history-mode value
    /// records its <see cref="HistoricalValue"/>, an array its storage, a matrix its storage.
    /// </summary>
    internal interface IHistoricalSource
    {
        IHistoricalElement ToHistoricalElement();
    }
}
