/*
 * Stores the left and right pane widths of the result detail screen and persists them through
 * data-contract serialization. Because GridLength itself is not serialized, the two
 * SerializableGridLength members carry the widths. They are filled just before writing and turned
 * back into GridLength values after reading. Construction runs Reset, so the starting layout is
 * one star on the left and two on the right.
 */
using System.Runtime.Serialization;
using System.Windows;
using BrareTra;
using Views.Common;

namespace Views.Result.View.ResultDetail {
    /// <summary>
    /// 結果詳細画面の状態
    /// </summary>
    [DataContract(Namespace = "")]
    public sealed class ResultDetailViewState : ViewStateAbs {
        /// <summary>
        /// 左パネルの幅
        /// </summary>
        private GridLength _leftGridWidth;

        /// <summary>
        /// 右パネルの幅
        /// </summary>
        private GridLength _rightGridWidth;

        /// <summary>
        /// 左パネルの初期幅
        /// </summary>
        private static GridLength LeftGridInitialWidth { get => new GridLength(1, GridUnitType.Star); }

        /// <summary>
        /// 右パネルの初期幅
        /// </summary>
        private static GridLength RightGridInitialWidth { get => new GridLength(2, GridUnitType.Star); }


        /// <summary>
        /// 左パネルの幅
        /// </summary>
        public GridLength LeftGridWidth {
            get { return _leftGridWidth; }

            set {
                // The width is stored through the base class Set, passing the property name.
                Set(ref _leftGridWidth, value, "LeftGridWidth");
            }
        }

        /// <summary>
        /// 右パネルの幅
        /// </summary>
        public GridLength RightGridWidth {
            get { return _rightGridWidth; }

            set {
                Set(ref _rightGridWidth, value, "RightGridWidth");
            }
        }


        /// <summary>
        /// シリアライズする値：左パネルの幅
        /// </summary>
        [DataMember(Order = 1, Name = "LeftGridWidth")]
        SerializableGridLength LeftGridWidthValue { get; set; }

        /// <summary>
        /// シリアライズする値：右パネルの幅
        /// </summary>
        [DataMember(Order = 2, Name = "RightGridWidth")]
        SerializableGridLength RightGridWidthValue { get; set; }


        /// <summary>
        /// 新しい結果詳細画面の状態を初期化する
        /// </summary>
        public ResultDetailViewState() {
            // Applies the default widths as soon as the object exists.
            Reset();
        }


        /// <summary>
        /// 状態をリセットする
        /// </summary>
        public override void Reset() {
            // The 1* and 2* weights split the available width one third to two thirds; in 600
            // units of width, the left pane gets 200 and the right pane 400.
            LeftGridWidth = LeftGridInitialWidth;
            RightGridWidth = RightGridInitialWidth;
        }


        /// <summary>
        /// シリアライズ前に呼ばれるメソッド
        /// </summary>
        /// <param name="context">ストリーミングコンテキスト</param>
        [OnSerializing]
        private void OnSerializing(StreamingContext context) {
            // Copies the live widths into the members that are actually written, so the output
            // reflects the current layout.
            LeftGridWidthValue = new SerializableGridLength(LeftGridWidth);
            RightGridWidthValue = new SerializableGridLength(RightGridWidth);
        }

        /// <summary>
        /// デシリアライズ後に呼ばれるメソッド
        /// </summary>
        /// <param name="context">ストリーミングコンテキスト</param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) {
            // Restores through the public setters, so the loaded widths take the same path as
            // values set by Reset.
            LeftGridWidth = LeftGridWidthValue.ToGridLength();
            RightGridWidth = RightGridWidthValue.ToGridLength();
        }
    }
}
