/*
 * Defines the result-list column view models. ResultColumn keeps its caption, names, filter and
 * existence flag itself. Width, position, visibility, expansion and validity are read and written
 * straight through to the ProjectSettingResultColumn given to Initialize, with change
 * notifications raised here, and these feed into IsVisible. NumericColumn adds a unit and format
 * and builds a caption that includes the unit; DataBarColumn adds clamped OK/NG thresholds and a
 * judgment switch; DisplayOnNgColumn starts out not existing. Initialize must run before any
 * settings-backed property is used, and UnregisterEvent undoes the messenger registration it
 * makes.
 */
using SyneRia;
using SyneRia.CustomAttribute;
using BrareTraService.Localization;
using BrareTraService.MMvvmLight;
using ModelService.Component.SecretFunction;
using System;
using System.Runtime.Serialization;

namespace ModelService.Component.Result
{
    /// <summary>
    /// KnownType lets data-contract serialization accept the three subclasses wherever a
    /// ResultColumn is declared.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(NumericColumn))]
    [KnownType(typeof(DataBarColumn))]
    [KnownType(typeof(DisplayOnNgColumn))]
    public class ResultColumn : SerializableObservableObject, ISerializeDataEquatable
    {
        /// <summary>
        /// Both are set only by Initialize; until then every property that reads prjResultColumn or
        /// columnInfo throws a NullReferenceException.
        /// </summary>
        private ResultColumnInfo columnInfo;
        private ProjectSettingResultColumn prjResultColumn;
        /// <summary>
        /// Defaults captured by Initialize and restored by ResetDisplaySetting.
        /// </summary>
        private double initColumnWidth;
        private int initColumnIndex;
        private bool initIsDisplay;
        private FilterValueAbs initFilterValue;

        private string _caption;
        private bool _isExist;
        /// <summary>
        /// The only ResultColumn field in the serialized contract. Null stands for no filter, which
        /// is also the default initial filter.
        /// </summary>
        [DataMember(Order = 0, Name = "Filter")]
        [NullableMember("フィルタをかけていない場合の初期値がnullであるため")]
        private FilterValueAbs _filterValue;
        private string _name;
        private string _nameWithUnit;
        private string _toolTip;

        public double InitColumnIndex => this.initColumnIndex;
        public double InitColumnWidth => this.initColumnWidth;

        public string Caption
        {
            get
            {
                return _caption;
            }
            set
            {
                Set(ref _caption, value);
            }
        }

        public double ColumnWidth
        {
            get
            {
                return prjResultColumn.ColumnWidth;
            }
            set
            {
                // The stored width is written, and the change announced on this object, only when
                // the value actually differs.
                if (prjResultColumn.ColumnWidth != value)
                {
                    prjResultColumn.ColumnWidth = value;
                    RaisePropertyChanged(nameof(ColumnWidth));
                }
            }
        }

        public double InnerColumnWidth
        {
            get
            {
                return prjResultColumn.InnerColumnWidth;
            }
            // Unlike the other pass-through setters, this one raises no PropertyChanged on the
            // column.
            set
            {
                if (prjResultColumn.InnerColumnWidth != value)
                {
                    prjResultColumn.InnerColumnWidth = value;
                }
            }
        }

        public int ColumnIndex
        {
            get
            {
                return prjResultColumn.ColumnIndex;
            }
            set
            {
                if (prjResultColumn.ColumnIndex != value)
                {
                    prjResultColumn.ColumnIndex = value;
                    RaisePropertyChanged(nameof(ColumnIndex));
                }
            }
        }

        public bool IsDisplay
        {
            get
            {
                return prjResultColumn.IsDisplay;
            }
            // Also announces IsVisible, since IsDisplay is one of its inputs.
            set
            {
                if (prjResultColumn.IsDisplay != value)
                {
                    prjResultColumn.IsDisplay = value;
                    RaisePropertyChanged(nameof(IsDisplay));
                    RaisePropertyChanged(nameof(IsVisible));
                }
            }
        }

        public bool IsExist
        {
            get
            {
                return _isExist;
            }
            // The equality check keeps IsVisible from being announced when nothing changed.
            set
            {
                if (_isExist != value)
                {
                    Set(ref _isExist, value);
                    RaisePropertyChanged(nameof(IsVisible));
                }
            }
        }

        public bool IsVisible
        {
            // True only when the column info marks this as a result-list column, it is displayed
            // and exists, and it is either a group header or shown while deploying.
            // IsDisplayAtDeploying is therefore ignored for group headers.
            get
            {
                return columnInfo.IsResultListColumn && IsDisplay && IsExist && (IsGroupHeader || IsDisplayAtDeploying);
            }
        }

        public FilterValueAbs FilterValue
        {
            get
            {
                return _filterValue;
            }
            set
            {
                Set(ref _filterValue, value);
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            private set
            {
                Set(ref _name, value);
            }
        }

        public string NameWithUnit
        {
            get
            {
                return _nameWithUnit;
            }
            protected set
            {
                Set(ref _nameWithUnit, value);
            }
        }

        public GroupSettingInfo GroupInfo
        {
            get
            {
                return columnInfo.Group;
            }
        }

        public bool IsGroupHeader
        {
            get
            {
                // A group header is a column whose group names child columns; no group, or empty
                // ChildNames, means it is not a header.
                return !string.IsNullOrEmpty(GroupInfo?.ChildNames);
            }
        }

        public bool IsExpanded
        {
            get
            {
                return prjResultColumn.IsExpanded;
            }
            // Writes and notifies on every assignment, even when the value is unchanged.
            set
            {
                prjResultColumn.IsExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }

        public bool IsValid
        {
            get
            {
                return prjResultColumn.IsValid;
            }
            set
            {
                if (prjResultColumn.IsValid != value)
                {
                    prjResultColumn.IsValid = value;
                    RaisePropertyChanged(nameof(IsValid));
                    // An invalid column is forced to expanded, which also announces IsExpanded.
                    if (!IsValid)
                    {
                        IsExpanded = true;
                    }
                }
            }
        }

        public bool IsDisplayAtDeploying
        {
            get
            {
                return prjResultColumn.IsDisplayAtDeploying;
            }
            // Only IsVisible is announced, not this property's own name.
            set
            {
                if (prjResultColumn.IsDisplayAtDeploying != value)
                {
                    prjResultColumn.IsDisplayAtDeploying = value;
                    RaisePropertyChanged(nameof(IsVisible));
                }
            }
        }

        public string GroupColor
        {
            get
            {
                // Returns an empty string, not null, when the column has no group.
                return GroupInfo?.GroupColor ?? string.Empty;
            }
        }

        public string ToolTip
        {
            get
            {
                return _toolTip;
            }
            set
            {
                Set(ref _toolTip, value);
            }
        }

        /// <summary>
        /// Binds the column to its info and stored settings, and seeds Caption, Name and
        /// NameWithUnit from the caption. It also marks the column as existing, records the
        /// defaults used by ResetDisplaySetting and registers for messenger notices.
        /// </summary>
        public void Initialize(ResultColumnInfo columnInfo,
                               ProjectSettingResultColumn prjResultColumn,
                               string caption,
                               double initColumnWidth,
                               int initColumnIndex,
                               bool initIsDisplay,
                               FilterValueAbs initFilterValue = null)
        {
            this.columnInfo = columnInfo;
            this.prjResultColumn = prjResultColumn;

            this.Caption = caption;

            this.IsExist = true;
            this.Name = caption;
            this.NameWithUnit = Name;

            this.initColumnWidth = initColumnWidth;
            this.initColumnIndex = initColumnIndex;
            this.initIsDisplay = initIsDisplay;
            this.initFilterValue = initFilterValue;

            RegisterEvent();
        }

        /// <summary>
        /// Restores width, index, visibility and filter to the values given to Initialize;
        /// expansion, inner width and validity are left as they are.
        /// </summary>
        public void ResetDisplaySetting()
        {
            ColumnWidth = initColumnWidth;
            ColumnIndex = initColumnIndex;
            IsDisplay = initIsDisplay;
            FilterValue = initFilterValue;
        }


        /// <summary>
        /// The base copies only the filter; subclasses extend this.
        /// </summary>
        public virtual void UpdateValue(ResultColumn other)
        {
            FilterValue = other.FilterValue;
        }

        #region Event
        private void RegisterEvent()
        {
            // Receives every Tuple<Code, bool> sent through the default MvvmLight messenger;
            // UnregisterEvent removes all registrations of this object.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<Tuple<Code, bool>>(this, OnSecretFunctionChanged);
        }
        public void UnregisterEvent()
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this);
        }

        /// <summary>
        /// Only the CurrentEffectiveLoadRate code matters. The Boolean is ignored, and the handler
        /// just tells bindings to re-read IsVisible.
        /// </summary>
        private void OnSecretFunctionChanged(Tuple<Code, bool> code)
        {
            if (code.Item1 == Code.CurrentEffectiveLoadRate)
            {
                RaisePropertyChanged(nameof(IsVisible));
            }
        }
        #endregion

        #region ISerializeDataEquatable
        /// <summary>
        /// At this level only the type is tested, so any two ResultColumn instances compare equal,
        /// filter included; subclasses add their own fields.
        /// </summary>
        public virtual bool EqualSerializeData(object value)
        {
            ResultColumn other = value as ResultColumn;
            if (other == null) return false;

            return true;
        }
        #endregion
    }

    [DataContract(Namespace = "")]
    public class NumericColumn : ResultColumn
    {
        private string _unit;
        private string _format;

        public string Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                Set(ref _unit, value);
            }
        }

        public string Format
        {
            get
            {
                return _format;
            }
            set
            {
                Set(ref _format, value);
            }
        }


        /// <summary>
        /// An overload, not an override: runs the base Initialize, then derives NameWithUnit from
        /// the unit, then stores the format.
        /// </summary>
        public void Initialize(ResultColumnInfo columnInfo,
                               ProjectSettingResultColumn prjResultColumn,
                               string caption,
                               double initColumnWidth,
                               int initColumnIndex,
                               bool initIsDisplay,
                               FilterValueAbs initFilterValue,
                               string unit,
                               string format)
        {
            Initialize(columnInfo, prjResultColumn, caption, initColumnWidth, initColumnIndex, initIsDisplay, initFilterValue);
            UpdateUnit(unit);
            this.Format = format;
        }

        /// <summary>
        /// With a non-empty unit, NameWithUnit is built from the pattern {0}[{1}], with the caption
        /// and the unit each passed through ToTransOption, so the result has the shape
        /// caption[unit]. A null or empty unit falls back to Name. NameWithUnit is computed before
        /// Unit is stored, and it uses Caption rather than Name.
        /// </summary>
        public void UpdateUnit(string unit)
        {
            NameWithUnit = !string.IsNullOrEmpty(unit) ? TranslateKeyFormter.ConvertArgumentFormat("{0}[{1}]", TranslateKeyFormter.ToTransOption(Caption), TranslateKeyFormter.ToTransOption(unit)) : Name;
            this.Unit = unit;
        }
    }

    [DataContract(Namespace = "")]
    public class DataBarColumn : NumericColumn
    {
        /// <summary>
        /// Threshold defaults from Initialize, restored by ResetThresholdSetting.
        /// </summary>
        private int initOkThreshold;
        private int initNgThreshold;

        /// <summary>
        /// Bounds for the thresholds; 0 and 200 apply until Initialize sets them.
        /// </summary>
        public int OkLimit { get; private set; } = 0;
        public int NgLimit { get; private set; } = 200;
        [DataMember(Order = 0, Name = "OkThreshold")]
        private int _okThreshold;
        [DataMember(Order = 1, Name = "NgThreshold")]
        private int _ngThreshold;
        [DataMember(Order = 2, Name = "IsDisableJudgmentChecked")]
        private bool _isDisableJudgmentChecked;

        /// <summary>
        /// Writes the fields directly, so these starting thresholds are not clamped, and the limits
        /// are still their defaults at this point.
        /// </summary>
        public DataBarColumn(int okThreshold, int ngThreshold)
        {
            this._okThreshold = okThreshold;
            this._ngThreshold = ngThreshold;
            this._isDisableJudgmentChecked = DefaultDisableJudgment;
        }

        public int OkThreshold
        {
            get
            {
                return _okThreshold;
            }
            set
            {
                // Clamps into [OkLimit, NgThreshold]: with OkLimit 0 and NgThreshold 100, setting
                // 150 stores 100 and setting -5 stores 0. The lower bound is tested first, so it
                // wins if OkLimit exceeds NgThreshold.
                Set(ref _okThreshold, value < OkLimit ? OkLimit : (value > NgThreshold ? NgThreshold : value));
            }
        }

        public int NgThreshold
        {
            get
            {
                return _ngThreshold;
            }
            set
            {
                // Clamps into [OkThreshold, NgLimit]: with OkThreshold 50 and NgLimit 200, setting
                // 20 stores 50 and setting 250 stores 200. Together with the OK setter, this keeps
                // OkThreshold at or below NgThreshold.
                Set(ref _ngThreshold, value > NgLimit ? NgLimit : (value < OkThreshold ? OkThreshold : value));
            }
        }

        public bool IsDisableJudgmentChecked
        {
            get
            {
                return _isDisableJudgmentChecked;
            }
            set
            {
                Set(ref _isDisableJudgmentChecked, value);
            }
        }

        public bool HasDisableJudgment { get; private set; }

        /// <summary>
        /// Extends NumericColumn's Initialize with threshold defaults and limits. The current
        /// thresholds are not touched here, so values from the constructor or from deserialization
        /// stay, even if they lie outside the new limits.
        /// </summary>
        public virtual void Initialize(ResultColumnInfo columnInfo,
                               ProjectSettingResultColumn prjResultColumn,
                               string caption,
                               double initColumnWidth,
                               int initColumnIndex,
                               bool initIsDisplay,
                               FilterValueAbs initFilterValue,
                               string unit,
                               string format,
                               int initOkThreshold,
                               int initNgThreshold,
                               int okLimit,
                               int ngLimit)
        {
            Initialize(columnInfo, prjResultColumn, caption, initColumnWidth, initColumnIndex, initIsDisplay, initFilterValue, unit, format);
            this.initOkThreshold = initOkThreshold;
            this.initNgThreshold = initNgThreshold;
            this.OkLimit = okLimit;
            this.NgLimit = ngLimit;
            // Only the column named ResultList.InertiaRatio offers the disable-judgment option.
            this.HasDisableJudgment = columnInfo.Name == ResultList.InertiaRatio;
        }

        /// <summary>
        /// The order matters because each setter clamps against the other threshold's current
        /// value. If the current NG is below the default OK, NG goes first: current 10/20 with
        /// defaults 50/100 sets NG to 100 and then OK to 50, whereas setting OK first would clamp
        /// it to 20. Otherwise OK goes first: current 120/150 sets OK to 50 and then NG to 100,
        /// whereas setting NG first would clamp it up to 120.
        /// </summary>
        public void ResetThresholdSetting()
        {
            if (NgThreshold < initOkThreshold)
            {
                NgThreshold = initNgThreshold;
                OkThreshold = initOkThreshold;
            }
            else
            {
                OkThreshold = initOkThreshold;
                NgThreshold = initNgThreshold;
            }
            IsDisableJudgmentChecked = DefaultDisableJudgment;
        }

        /// <summary>
        /// other must be a DataBarColumn, or the cast yields null and the next line throws.
        /// Thresholds are copied into the fields directly, which skips both clamping and change
        /// notification, so the pair is taken over whatever values are already here.
        /// </summary>
        public override void UpdateValue(ResultColumn other)
        {
            base.UpdateValue(other);

            DataBarColumn otherDataBar = other as DataBarColumn;
            this._okThreshold = otherDataBar.OkThreshold;
            this._ngThreshold = otherDataBar.NgThreshold;
            IsDisableJudgmentChecked = otherDataBar.IsDisableJudgmentChecked;
        }

        private static readonly bool DefaultDisableJudgment = false;

        #region ISerializeDataEquatable
        /// <summary>
        /// Adds both thresholds and the disable-judgment flag to the base type check.
        /// </summary>
        public override bool EqualSerializeData(object value)
        {
            DataBarColumn other = value as DataBarColumn;
            if (other == null) return false;

            return base.EqualSerializeData(other)
                    && this.OkThreshold == other.OkThreshold
                    && this.NgThreshold == other.NgThreshold
                    && this.IsDisableJudgmentChecked == other.IsDisableJudgmentChecked;
        }
        #endregion
    }

    [DataContract(Namespace = "")]
    public class DisplayOnNgColumn : DataBarColumn
    {
        public DisplayOnNgColumn(int okThreshold, int ngThreshold) : base(okThreshold, ngThreshold)
        {

        }

        public override void Initialize(ResultColumnInfo columnInfo,
                               ProjectSettingResultColumn prjResultColumn,
                               string caption,
                               double initColumnWidth,
                               int initColumnIndex,
                               bool initIsDisplay,
                               FilterValueAbs initFilterValue,
                               string unit,
                               string format,
                               int initOkThreshold,
                               int initNgThreshold,
                               int okLimit,
                               int ngLimit)
        {
            base.Initialize(columnInfo, prjResultColumn, caption, initColumnWidth, initColumnIndex, initIsDisplay, initFilterValue, unit, format, initOkThreshold, initNgThreshold, okLimit, ngLimit);
            // Starts hidden: IsExist false makes IsVisible false until IsExist is set back to
            // true.
            IsExist = false;
        }
    }
}
