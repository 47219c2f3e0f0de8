/*
 * Keeps one shared column-settings object in a static property, and defines a serializable list of
 * per-column width settings looked up by string ID. Lookups scan the list in order, so their cost
 * grows with the column count. Each column takes its ID from a MotionItemType value and starts at
 * the default width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia.Extensions;

namespace ModelService.Component.Motion
{
    public static class SectionListUtility
    {
        /// <summary>
        /// セクションリスト列設定のシングルトン
        /// </summary>
        public static SectionListColumnSettings SectionListColumnSettings { get; set; }
    }

    /// <summary>
    /// セクションリストおよび選択用モーションリストの列設定
    /// </summary>
    [DataContract(Namespace = "")]
    public class SectionListColumnSettings : IEnumerable<SectionListColumnSetting>
    {
        [DataMember(Order = 1, Name = "Columns")]
        private List<SectionListColumnSetting> _columns;

        public SectionListColumnSettings()
        {
            _columns = new List<SectionListColumnSetting>();
        }

        public SectionListColumnSettings(IEnumerable<SectionListColumnSetting> columns)
        {
            // ToList copies the sequence, so later changes to the caller's collection do not reach
            // this instance.
            _columns = columns.ToList();
        }

        public IEnumerable<SectionListColumnSetting> Columns
        {
            get { return _columns; }
        }

        public SectionListColumnSetting this[string id]
        {
            // Single throws when no column, or more than one column, has the id; check with
            // ContainsKey first when the id may be absent.
            get { return Columns.Single(c => c.ID == id); }
        }

        public bool ContainsKey(string key)
        {
            return Columns.Any(c => c.ID == key);
        }

        public IEnumerator<SectionListColumnSetting> GetEnumerator()
        {
            return Columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Columns.GetEnumerator();
        }
    }

    [DataContract(Namespace = "")]
    public class SectionListColumnSetting
    {
        public SectionListColumnSetting(MotionItemType type)
        {
            // The ID is set once here and kept by the private setter; Reset then gives the new
            // column the default width.
            ID = type.GetEnumName<MotionItemType>();
            Reset();
        }

        [DataMember(Order = 1)]
        public string ID { get; private set; }
        [DataMember(Order = 2)]
        public double ColumnWidth { get; set; }

        private static readonly double DefaultWidth = 100.0;

        /// <summary>
        /// Restores ColumnWidth to DefaultWidth, so a reset column is 100.0 wide.
        /// </summary>
        public void Reset()
        {
            ColumnWidth = DefaultWidth;
        }
    }
}
