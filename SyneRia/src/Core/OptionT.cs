namespace SyneRia.Core
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// A value that may be missing. None stands for the missing value.
    /// </summary>
    [DataContract]
    public struct Option<T> : IEquatable<Option<T>>
    {
        /// <summary>
        /// The missing value.
        /// </summary>
        public static readonly Option<T> None = new Option<T>();

        [DataMember(Order = 1)]
        private bool hasValue;

        [DataMember(Order = 2)]
        private T value;

        public Option(T value)
        {
            this.hasValue = true;
            this.value = value;
        }

        public bool HasValue => this.hasValue;

        /// <summary>
        /// The value; throws when there is none.
        /// </summary>
        public T Value
        {
            get
            {
                if (!this.hasValue)
                {
                    throw new InvalidOperationException("Option has no value.");
                }
                return this.value;
            }
        }

        /// <summary>
        /// Calls none when there is no value, else some with the value.
        /// </summary>
        public void Match(Action none, Action<T> some)
        {
            if (this.hasValue)
            {
                some(this.value);
            }
            else
            {
                none();
            }
        }

        /// <summary>
        /// Gives none's result when there is no value, else some's result for the value.
        /// </summary>
        public TR Match<TR>(Func<TR> none, Func<T, TR> some)
        {
            return this.hasValue ? some(this.value) : none();
        }

        /// <summary>
        /// Gives func's option for the value, or None when there is no value.
        /// </summary>
        public Option<TR> Bind<TR>(Func<T, Option<TR>> func)
        {
            return this.hasValue ? func(this.value) : Option<TR>.None;
        }

        public bool Equals(Option<T> other)
        {
            return this.hasValue == other.hasValue
                && (!this.hasValue || EqualityComparer<T>.Default.Equals(this.value, other.value));
        }

        /// <summary>
        /// Two Nones are equal; two values are equal when equals says so.
        /// </summary>
        public bool Equals(Option<T> other, Func<T, T, bool> equals)
        {
            return this.hasValue == other.hasValue && (!this.hasValue || equals(this.value, other.value));
        }

        public override bool Equals(object obj)
        {
            return obj is Option<T> other && this.Equals(other);
        }

        public override int GetHashCode()
        {
            return this.hasValue ? EqualityComparer<T>.Default.GetHashCode(this.value) : 0;
        }

        public override string ToString()
        {
            return this.hasValue ? "Some(" + this.value + ")" : "None";
        }
    }
}
