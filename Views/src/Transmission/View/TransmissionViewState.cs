/*
 * Saved view state for the transmission screen, holding the widths of its left and right grid
 * columns. The GridLength properties are not data members. Before serialization the widths are
 * copied into SerializableGridLength members, and after deserialization they are converted back
 * through the change-notifying properties. Reset, called from the constructor, sets both columns
 * to one star, an even split.
 */
using System.Runtime.Serialization;
using System.Windows;
using BrareTra;

namespace Views.Transmission.View
{
    [DataContract(Namespace = "")]
    public sealed class TransmissionViewState : Common.ViewStateAbs
    {
        public TransmissionViewState()
        {
            Reset();
        }

        private GridLength _leftGridWidth;

        public GridLength LeftGridWidth
        {
            get { return _leftGridWidth; }
            set { Set(ref _leftGridWidth, value); }
        }

        private GridLength _rightGridWidth;

        public GridLength RightGridWidth
        {
            get { return _rightGridWidth; }
            set { Set(ref _rightGridWidth, value); }
        }

        [DataMember(Order = 1, Name = "LeftGridWidth")]
        private SerializableGridLength LeftGridWidthValue { get; set; }

        [DataMember(Order = 2, Name = "RightGridWidth")]
        private SerializableGridLength RightGridWidthValue { get; set; }

        #region ViewState

        private static GridLength LeftGridInitialWidth
        {
            get { return new GridLength(1, GridUnitType.Star); }
        }

        private static GridLength RightGridInitialWidth
        {
            get { return new GridLength(1, GridUnitType.Star); }
        }

        #endregion

        /// <summary>
        /// Runs just before writing, so the saved members always match the current widths.
        /// </summary>
        [OnSerializing] // 直列化メソッド
        void OnSerializing(StreamingContext context)
        {
            LeftGridWidthValue = new SerializableGridLength(LeftGridWidth);
            RightGridWidthValue = new SerializableGridLength(RightGridWidth);
        }

        [OnDeserialized] // 逆直列化メソッド
        void OnDeserialized(StreamingContext context)
        {
            // Deserialization does not run the constructor, so without this step both widths would
            // stay at the GridLength struct default.
            LeftGridWidth = LeftGridWidthValue.ToGridLength();
            RightGridWidth = RightGridWidthValue.ToGridLength();
        }

        public override void Reset()
        {
            LeftGridWidth = LeftGridInitialWidth;
            RightGridWidth = RightGridInitialWidth;
        }
    }
}
