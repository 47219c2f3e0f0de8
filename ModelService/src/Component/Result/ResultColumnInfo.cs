/*
 * Describes one column of the result list: its group, name, type, captions, format, units and
 * which screens show it, serialized by DataContract. Three visibility flags are stored in fields
 * but read through properties that also turn true for the CurrentEffectiveLoadRate column when the
 * user's valid functions include that code, so the stored value and the reported value can differ.
 * DisplaySettingInfo and ThresholdSettingInfo carry the defaults for the display and threshold
 * settings screens.
 */
using ModelService.Component.SecretFunction;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using BrareTra;

namespace ModelService.Component.Result
{
    /// <summary>
    /// 集計データの一覧の列に関する情報を表すクラス。
    /// </summary>
    [DataContract(Namespace = "")]
    public class ResultColumnInfo
    {
        /// <summary>
        /// These fields, not the properties, are serialized under the property names, so saved data
        /// keeps the stored flags and never values raised by the load rate rule.
        /// </summary>
        [DataMember(Order = 9, Name = nameof(IsResultListColumn))]
        bool _isResultListColumn;
        [DataMember(Order = 10, Name = nameof(IsResultDetailColumn))]
        bool _isResultDetailColumn;
        [DataMember(Order = 12, Name = nameof(IsDisplaySettingColumn))]
        bool _isDisplaySettingColumn;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public ResultColumnInfo(GroupSettingInfo group, string name, ColumnType columnType, string caption, string linearServoCaption, string format, string unit, string linearServoUnit, bool isResultListColumn, bool isResultDetailColumn, bool isFixedDuringSelectionAndFixation, bool isDisplaySettingColumn, DisplaySettingInfo displaySettingInfo, bool isThresholdSettingColumn, ThresholdSettingInfo thresholdSettingInfo)
        {
            // Values are stored as given; DisplaySettingInfo may be null, which ResultSetting
            // treats as shown by default.
            Group = group;
            Name = name;
            ColumnType = columnType;
            Caption = caption;
            LinearServoCaption = linearServoCaption;
            Format = format;
            Unit = unit;
            LinearServoUnit = linearServoUnit;
            IsResultListColumn = isResultListColumn;
            IsResultDetailColumn = isResultDetailColumn;
            IsFixedDuringSelectionAndFixation = isFixedDuringSelectionAndFixation;
            IsDisplaySettingColumn = isDisplaySettingColumn;
            DisplaySettingInfo = displaySettingInfo;
            IsThresholdSettingColumn = isThresholdSettingColumn;
            ThresholdSettingInfo = thresholdSettingInfo;
        }

        /// <summary>
        /// グループ設定。
        /// </summary>
        [DataMember(Order = 1)]
        public GroupSettingInfo Group { get; private set; }

        /// <summary>
        /// 名前。
        /// </summary>
        [DataMember(Order = 2)]
        public string Name { get; private set; }

        /// <summary>
        /// 列の種類。
        /// </summary>
        [DataMember(Order = 3)]
        public ColumnType ColumnType { get; private set; }

        /// <summary>
        /// 表頭文字。
        /// </summary>
        [DataMember(Order = 4)]
        public string Caption { get; private set; }

        /// <summary>
        /// リニアサーボの場合の表頭文字。
        /// </summary>
        [DataMember(Order = 5)]
        public string LinearServoCaption { get; private set; }

        /// <summary>
        /// データにフォーマットに適応するのに使う文字列。
        /// </summary>
        [DataMember(Order = 6)]
        public string Format { get; private set; }

        /// <summary>
        /// 単位。
        /// </summary>
        [DataMember(Order = 7)]
        public string Unit { get; private set; }

        /// <summary>
        /// リニアサーボの場合の単位。
        /// </summary>
        [DataMember(Order = 8)]
        public string LinearServoUnit { get; private set; }

        /// <summary>
        /// 集計データの一覧に表示するならtrue。
        /// </summary>
        public bool IsResultListColumn
        {
            get
            {
                // ORed with the load rate rule: a stored false still reads true for that column
                // while the function is valid, and reads false again once it is not.
                return _isResultListColumn || IsDisplayCurrentEffectiveLoadRate;
            }
            private set
            {
                _isResultListColumn = value;
            }
        }

        /// <summary>
        /// 集計データの詳細の一覧に表示するならtrue。
        /// </summary>
        public bool IsResultDetailColumn
        {
            get
            {
                // Same rule as IsResultListColumn, applied to the detail list.
                return _isResultDetailColumn || IsDisplayCurrentEffectiveLoadRate;
            }
            private set
            {
                _isResultDetailColumn = value;
            }
        }

        /// <summary>
        /// 自動設定、自動補正の実行中でも編集を抑制するのに使う列でかつ自動設定、自動補正の実行中ならtrue。
        /// </summary>
        [DataMember(Order = 11)]
        public bool IsFixedDuringSelectionAndFixation { get; private set; }

        /// <summary>
        /// 表示設定画面に表示するならtrue。
        /// </summary>
        public bool IsDisplaySettingColumn
        {
            get
            {
                // Same rule again, applied to the display settings screen.
                return _isDisplaySettingColumn || IsDisplayCurrentEffectiveLoadRate;
            }
            private set
            {
                _isDisplaySettingColumn = value;
            }
        }

        /// <summary>
        /// Re-evaluated on every read, so a change to the user's valid function list takes effect
        /// without rebuilding the column.
        /// </summary>
        private bool IsDisplayCurrentEffectiveLoadRate
        {
            get
            {
                // nameof yields only the member name, so Name must be exactly
                // CurrentEffectiveLoadRate; for example a column with that name and all three
                // stored flags false reports true for the list, the detail and the display
                // settings while an entry with Code.CurrentEffectiveLoadRate exists.
                return Name == nameof(Calculation.CalculationResult.CurrentEffectiveLoadRate) && UserSettingInfo.ValidFuncList.ValidFuncName.Any(x => x.SecretFunctionCode == Code.CurrentEffectiveLoadRate);
            }
        }

        /// <summary>
        /// 表示設定で設定する項目。しない場合は、Null。
        /// </summary>
        [DataMember(Order = 13)]
        public DisplaySettingInfo DisplaySettingInfo { get; private set; }

        /// <summary>
        /// 閾値設定画面に表示するならtrue。
        /// </summary>
        [DataMember(Order = 14)]
        public bool IsThresholdSettingColumn { get; private set; }

        /// <summary>
        /// 閾値で設定する項目。しない場合は、Null。
        /// </summary>
        [DataMember(Order = 15)]
        public ThresholdSettingInfo ThresholdSettingInfo { get; private set; }

        /// <summary>
        /// シリアライズ完了後に自動的に呼ばれるメソッド。
        /// </summary>
        [OnSerialized]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "context")]
        private void OnSerialized(StreamingContext context)
        {
        }
    }
}
