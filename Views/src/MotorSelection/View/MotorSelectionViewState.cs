/*
 * Stores the widths of the motor-selection view's left and right grid columns, and both start at
 * one star each. The public GridLength properties notify listeners through Set. The data contract
 * stores SerializableGridLength copies instead: just before serializing, the current widths are
 * copied into them, and after deserializing they are turned back into GridLength values.
 */
using System.Runtime.Serialization;
using System.Windows;
using BrareTra;
using Views.Common;

namespace Views.MotorSelection.View
{
    [DataContract(Namespace = "")]
    public sealed class MotorSelectionViewState : ViewStateAbs
    {
        GridLength _leftGridWidth;
        GridLength _rightGridWidth;

        public MotorSelectionViewState()
        {
            Reset();
        }

        public GridLength LeftGridWidth
        {
            get { return this._leftGridWidth; }
            set { this.Set(ref this._leftGridWidth, value); }
        }

        public GridLength RightGridWidth
        {
            get { return this._rightGridWidth; }
            set { this.Set(ref this._rightGridWidth, value); }
        }

        [DataMember(Order = 1, Name = "LeftGridWidth")]
        SerializableGridLength LeftGridWidthValue { get; set; }
        [DataMember(Order = 2, Name = "RightGridWidth")]
        SerializableGridLength RightGridWidthValue { get; set; }
        /// <summary>
        /// Both columns start at 1*, so each takes half of the available width until the user
        /// resizes them.
        /// </summary>
        static GridLength LeftGridInitialWidth { get { return new GridLength(1, GridUnitType.Star); } }
        static GridLength RightGridInitialWidth { get { return new GridLength(1, GridUnitType.Star); } }

        public override void Reset()
        {
            this.LeftGridWidth = LeftGridInitialWidth;
            this.RightGridWidth = RightGridInitialWidth;
        }

        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {
            this.LeftGridWidthValue = new SerializableGridLength(this.LeftGridWidth);
            this.RightGridWidthValue = new SerializableGridLength(this.RightGridWidth);
        }

        /// <summary>
        /// DataContractSerializer does not run the constructor, so Reset is skipped and the widths
        /// come only from the stored values restored here.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            this.LeftGridWidth = this.LeftGridWidthValue.ToGridLength();
            this.RightGridWidth = this.RightGridWidthValue.ToGridLength();
        }
    }
}
