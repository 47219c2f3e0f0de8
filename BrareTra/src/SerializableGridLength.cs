/*
 * Holds a GridLength's value and unit as data members, so that data-contract serialization can
 * write and read it; ToGridLength rebuilds the GridLength.
 */
using System.Runtime.Serialization;
using System.Windows;

namespace BrareTra
{
    /// <summary>
    /// Data-contract copy of a <see cref="GridLength"/>, which cannot be serialized itself.
    /// </summary>
    [DataContract(Namespace = "")]
    public struct SerializableGridLength
    {
        /// <summary>
        /// Calling this() assigns the auto-property backing fields before the private setters run,
        /// as a struct constructor requires.
        /// </summary>
        public SerializableGridLength(GridLength gridLength)
            : this()
        {
            this.Value = gridLength.Value;
            this.GridUnitType = gridLength.GridUnitType;
        }

        [DataMember(Order = 1)]
        public double Value { get; private set; }

        [DataMember(Order = 2)]
        public GridUnitType GridUnitType { get; private set; }

        public GridLength ToGridLength() => new GridLength(this.Value, this.GridUnitType);
    }
}
