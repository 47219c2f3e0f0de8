/*
 * Holds the visibility and line color of one axis of a multi-axis line chart, filled from the
 * application's per-axis defaults. Visibility changes are broadcast through the MVVM Light
 * messenger, while color changes only raise property change notification.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using GalaSoft.MvvmLight.Messaging;
using BrareTraService.Component;
using BrareTra;
using BrareTraService.MMvvmLight;

namespace ModelService.Component.Result
{
    /// <summary>
    /// 各複数軸折線グラフのチャートの条件を表すクラス。
    /// </summary>
    [DataContract(Namespace = "")]
    public class MultiAxisChartCondition : SerializableObservableObject
    {
        /// <summary>
        /// チャート条件の最大数
        /// </summary>
        private const int ChartConditionMaxNumber = 20;

        /// <summary>
        /// チャート軸の可視判定
        /// </summary>
        [DataMember(Order = 1, Name = nameof(IsVisible))]
        bool _isVisible;

        /// <summary>
        /// チャート軸の色情報
        /// </summary>
        [DataMember(Order = 2, Name = nameof(Color))]
        CustomColor _color;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public MultiAxisChartCondition(int axisId)
        {
            // AxisId must be set before Reset, which uses it to choose the default settings.
            AxisId = axisId;
            Reset();
        }

        /// <summary>
        /// 何軸目か。
        /// </summary>
        [DataMember(Order = 0)]
        int AxisId { get; set; }

        /// <summary>
        /// チャートの線情報を表示するならtrue。
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }

            set
            {
                // Set returns true only when the value changes, so the message goes out once per
                // real change; deserialization writes the field directly and sends nothing.
                if (Set(ref _isVisible, value))
                {
                    Messenger.Default.Send(this);
                }
            }
        }

        /// <summary>
        /// チャートの線の色。
        /// </summary>
        public CustomColor Color
        {
            get
            {
                return _color;
            }

            set
            {
                // Unlike IsVisible, a color change sends no messenger message.
                Set(ref _color, value);
            }
        }

        /// <summary>
        /// チャートの一時的な色。
        /// </summary>
        public CustomColor TempColor { get; set; }

        /// <summary>
        /// リセットする。
        /// </summary>
        public void Reset()
        {
            // Ids above 20 wrap onto 1 to 20: 25 gives 5, and 40 gives 0, which is mapped to 20;
            // ids up to 20 are used as they are.
            var axisId = AxisId.ToString();
            if(AxisId > ChartConditionMaxNumber)
            {
                var idx = AxisId % ChartConditionMaxNumber;
                if(idx == 0)
                {
                    axisId = ChartConditionMaxNumber.ToString();
                }
                else
                {
                    axisId = idx.ToString();
                }
            }
            // Defaults are looked up by the id as a string; assigning IsVisible here can broadcast
            // a message.
            var chartAxisSetting = ApplicationInfo.MultiAxisChartCondition[axisId];
            this.IsVisible = chartAxisSetting.IsVisible;
            this.Color = chartAxisSetting.LineColor;
        }
    }
}
