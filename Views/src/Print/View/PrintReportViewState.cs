/*
 * Holds the left and right column widths of the print report view, which start at a 3:7 star
 * ratio. GridLength is not stored directly: OnSerializing copies both widths into
 * SerializableGridLength properties that are saved under the names LeftGridWidth and
 * RightGridWidth, and OnDeserialized converts them back through the setters.
 */
using System.Runtime.Serialization;
using System.Windows;
using BrareTra;
using Views.Common;

namespace Views.Print.View
{
    /// <summary>
    /// An empty Namespace keeps the serialized elements free of an XML namespace.
    /// </summary>
    [DataContract(Namespace = "")]
    public sealed class PrintReportViewState : ViewStateAbs
    {
        private System.Windows.GridLength _leftGridWidth;

        private System.Windows.GridLength _rightGridWidth;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public PrintReportViewState()
        {
            // DataContractSerializer does not run constructors when deserializing, so the saved
            // widths are restored only through OnDeserialized, not through this call.
            this.Reset();
        }

        /// <summary>
        /// 左側グリッドの幅
        /// </summary>
        public System.Windows.GridLength LeftGridWidth
        {
            get { return _leftGridWidth; }
            set { Set(ref _leftGridWidth, value); }
        }

        /// <summary>
        /// 右側グリッドの幅
        /// </summary>
        public System.Windows.GridLength RightGridWidth
        {
            get { return _rightGridWidth; }
            set { Set(ref _rightGridWidth, value); }
        }

        /// <summary>
        /// シリアライズされる左側グリッドの幅
        /// </summary>
        [DataMember(Order = 1, Name = "LeftGridWidth")]
        private SerializableGridLength LeftGridWidthValue { get; set; }

        /// <summary>
        /// シリアライズされる右側グリッドの幅
        /// </summary>
        [DataMember(Order = 2, Name = "RightGridWidth")]
        private SerializableGridLength RightGridWidthValue { get; set; }

        /// <summary>
        /// リセット時の左側グリッドの幅
        /// </summary>
        private static GridLength LeftGridInitialWidth
        {
            // With 3* on the left and 7* on the right, the columns share the available width as
            // 30% and 70%.
            get { return new GridLength(3, GridUnitType.Star); }
        }

        /// <summary>
        /// リセット時の右側グリッドの幅
        /// </summary>
        private static GridLength RightGridInitialWidth
        {
            get { return new GridLength(7, GridUnitType.Star); }
        }

        /// <summary>
        /// リセットします。
        /// </summary>
        public override void Reset()
        {
            //各プロパティを初期状態の値に戻す
            this.LeftGridWidth = LeftGridInitialWidth;
            this.RightGridWidth = RightGridInitialWidth;
        }

        /// <summary>
        /// シリアライズ前に発生するイベント
        /// </summary>
        /// <param name="context">シリアライズ コンテキスト情報</param>
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // Runs before serialization, so the saved values always reflect the current widths.
            LeftGridWidthValue = new SerializableGridLength(this.LeftGridWidth);
            RightGridWidthValue = new SerializableGridLength(this.RightGridWidth);
        }

        /// <summary>
        /// デシリアライズ後に発生するイベント
        /// </summary>
        /// <param name="context">シリアライズ コンテキスト情報</param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Assigning through the setters, rather than the fields, lets Set apply the restored
            // values.
            this.LeftGridWidth = LeftGridWidthValue.ToGridLength();
            this.RightGridWidth = RightGridWidthValue.ToGridLength();
        }
    }
}
