/*
 * Holds the chosen decimal point position for imported values and turns it into a scale factor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using BrareTraService.MMvvmLight;

namespace ModelService.Component.Motion.Import
{
    [DataContract(Namespace = "")]
    public class DecimalPointInfo : SerializableObservableObject
    {
        /// <summary>
        /// These are the positions offered for selection, 0 to 5; each call builds a new array.
        /// </summary>
        public static IEnumerable<decimal> DecimalPointPositionList => new decimal[]
            {
                0, 1, 2, 3, 4, 5
            };

        /// <summary>
        /// The DataMember sits on the field and is serialized under the property's name.
        /// </summary>
        [DataMember(Order = 0, Name = "DecimalPointPosition")]
        private decimal _decimalPointPosition = 0;

        public decimal DecimalPointPosition
        {
            get => _decimalPointPosition;
            set => Set(ref _decimalPointPosition, value, nameof(DecimalPointPosition));
        }

        public decimal ConvertDecimalFactor()
        {
            // Returns 10 raised to minus the position via MathEx.Pow: position 3 gives 0.001, and
            // position 0 gives 1.
            return SyneRia.Math.MathEx.Pow(10, -1 * _decimalPointPosition);
        }
    }
}
