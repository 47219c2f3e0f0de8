/*
 * Holds one result-list column's stored layout settings (width, position, visibility, expansion
 * and inner width) as an observable object. UpdateValue merges in settings taken from another
 * instance. The OnDeserialized hook adjusts the expansion flag after a stored record is read back.
 */
using BrareTraService.MMvvmLight;
using System.Runtime.Serialization;

namespace ModelService.Component.Result
{
    [DataContract(Namespace = "")]
    public class ProjectSettingResultColumn : SerializableObservableObject
    {
        [DataMember(Order = 0, Name = "ColumnWidth")]
        private double _columnWidth;
        [DataMember(Order = 1, Name = "ColumnIndex")]
        private int _columnIndex;
        [DataMember(Order = 2, Name = "IsDisplay")]
        private bool _isDisplay;
        /// <summary>
        /// This field has no DataMember; IsExpanded is serialized through its property below, at
        /// Order 3.
        /// </summary>
        private bool _isExpanded;
        [DataMember(Order = 4, Name = "InnerColumnWidth")]
        private double _innerColumnWidth = -1;
        /// <summary>
        /// IsValid and IsDisplayAtDeploying carry no DataMember, so they are not part of the stored
        /// contract, and UpdateValue does not copy them either.
        /// </summary>
        public bool IsValid { get; set; } = true;
        public bool IsDisplayAtDeploying { get; set; } = true;

        public ProjectSettingResultColumn(double columnWidth, int columnIndex, bool isDisplay, bool isExpanded)
        {
            this.ColumnWidth = columnWidth;
            this.ColumnIndex = columnIndex;
            this.IsDisplay = isDisplay;
            this.IsExpanded = isExpanded;
        }

        public double ColumnWidth
        {
            get
            {
                return _columnWidth;
            }
            set
            {
                Set(ref _columnWidth, value);
            }
        }

        public int ColumnIndex
        {
            get
            {
                return _columnIndex;
            }
            set
            {
                Set(ref _columnIndex, value);
            }
        }

        public bool IsDisplay
        {
            get
            {
                return _isDisplay;
            }
            set
            {
                Set(ref _isDisplay, value);
            }
        }
        [DataMember(Order = 3, Name = "IsExpanded")]
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                Set(ref _isExpanded, value);
            }
        }
        public double InnerColumnWidth
        {
            get
            {
                return _innerColumnWidth;
            }
            set
            {
                Set(ref _innerColumnWidth, value);
            }
        }

        /// <summary>
        /// Copies every serialized setting from other. A hidden column stored with width 0 gets
        /// width -1 instead: a hidden column with width 0 gives -1, while a displayed column with
        /// width 0 keeps 0.
        /// </summary>
        public void UpdateValue(ProjectSettingResultColumn other)
        {
            ColumnWidth = !other.IsDisplay && other.ColumnWidth == 0 ? -1 : other.ColumnWidth;
            ColumnIndex = other.ColumnIndex;
            IsDisplay = other.IsDisplay;
            IsExpanded = other.IsExpanded;
            InnerColumnWidth = other.InnerColumnWidth;
        }

        /// <summary>
        /// Runs after a record is read. A collapsed column whose inner width came back as 0 is
        /// switched to expanded; every other combination is left unchanged.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (!IsExpanded && InnerColumnWidth == 0)
            {
                IsExpanded = true;
            }
        }
    }
}
