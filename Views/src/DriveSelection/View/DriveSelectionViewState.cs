/*
 * Keeps the widths of the left and right side panels of the drive selection view and persists them
 * through data contract serialization. GridLength itself is not written. Before serializing, the
 * widths are copied into SerializableGridLength members that carry the public property names, and
 * after deserializing they are converted back into the bindable properties. Both widths start at
 * one star, so the two panels share space equally until they are changed.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using Views.Common;

namespace Views.DriveSelection.View
{
    // ViewModel 内のステップ毎の ViewState を定義します 
    [DataContract(Namespace = "")]
    public sealed class DriveSelectionViewState : ViewStateAbs
    {
        private GridLength _leftGridWidth;
        private GridLength _rightGridWidth;

     
        public DriveSelectionViewState()
        {
            this.Reset();
        }

        // 左サイド設定パネルの幅
        public GridLength LeftGridWidth
        {
            get { return _leftGridWidth; }
            set { Set(ref _leftGridWidth, value); }
        }

        // 右サイド設定パネルの幅
        public GridLength RightGridWidth
        {
            get { return _rightGridWidth; }
            set { Set(ref _rightGridWidth, value); }
        }

        /// <summary>
        /// Private members are still written because they carry DataMember, and Name keeps the
        /// stored element names equal to the public property names.
        /// </summary>
        [DataMember(Order = 1, Name = nameof(LeftGridWidth))]
        private BrareTra.SerializableGridLength LeftGridWidthValue { get; set; }

        [DataMember(Order = 2, Name = nameof(RightGridWidth))]
        private BrareTra.SerializableGridLength RightGridWidthValue { get; set; }

        /// <summary>
        /// Creates a new one-star value on each read, and Reset uses it to restore the default.
        /// </summary>
        private static GridLength LeftGridInitialWidth
        {
            get { return new GridLength(1, GridUnitType.Star); }
        }

        private static GridLength RightGridInitialWidth
        {
            get { return new GridLength(1, GridUnitType.Star); }
        }

        public override void Reset()
        {
            LeftGridWidth = LeftGridInitialWidth;
            RightGridWidth = RightGridInitialWidth;
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // Runs just before writing, so the stored values always match the widths currently
            // shown.
            LeftGridWidthValue = new BrareTra.SerializableGridLength(LeftGridWidth);
            RightGridWidthValue = new BrareTra.SerializableGridLength(RightGridWidth);
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Restores the bindable widths from the values that were read, replacing the defaults.
            LeftGridWidth = LeftGridWidthValue.ToGridLength();
            RightGridWidth = RightGridWidthValue.ToGridLength();
        }
    }
}
