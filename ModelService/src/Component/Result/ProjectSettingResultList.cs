/*
 * Merges one stored set of result-list column settings into another, keyed by column name.
 * UpdateValue first copies settings for the names both sets share. If the source has extra names,
 * it then renumbers the shared columns. Columns that only this set has are slotted in right after
 * the column that precedes them here, and finally the frozen-column count is copied.
 */
using BrareTraService.MMvvmLight;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace ModelService.Component.Result
{
    [DataContract(Namespace = "")]
    public class ProjectSettingResultList : SerializableObservableObject
    {
        [DataMember(Order = 1, Name = "FrozenColumnCount")]
        private int _frozenColumnCount;

        public ProjectSettingResultList(IDictionary<string, ProjectSettingResultColumn> columns, int frozenColumnCount)
        {
            this.Columns = columns;
            this.FrozenColumnCount = frozenColumnCount;
        }

        [DataMember(Order = 0)]
        public IDictionary<string, ProjectSettingResultColumn> Columns { get; protected set; }

        public int FrozenColumnCount
        {
            get
            {
                return _frozenColumnCount;
            }
            set
            {
                Set(ref _frozenColumnCount, value);
            }
        }

        public void UpdateValue(ProjectSettingResultList other)
        {
            string tempName = string.Empty;
            // Maps each column missing from other to the key that precedes it in this dictionary's
            // enumeration, or to the empty string when it comes first.
            Dictionary<string, string> plusColumnPairs = new Dictionary<string, string>();
            foreach (var column in Columns)
            {
                var otherColumn = other.Columns.ContainsKey(column.Key) ? other.Columns[column.Key] : null;
                if (otherColumn != null)
                {
                    column.Value.UpdateValue(otherColumn);
                }
                else
                {
                    plusColumnPairs.Add(column.Key, tempName);
                }
                tempName = column.Key;
            }

            // When other has names this set lacks, shared columns are renumbered 0, 1, 2… in
            // other's index order, which closes the gaps. For example, other holding A=0, X=1, B=2
            // while this holds A and B gives A=0, B=1.
            if (!other.Columns.All(column => Columns.ContainsKey(column.Key)))
            {
                var sortedColumns = other.Columns.OrderBy(column => column.Value.ColumnIndex);
                int i = 0;
                foreach (var column in sortedColumns)
                {
                    if (!plusColumnPairs.ContainsKey(column.Key) && Columns.ContainsKey(column.Key))
                    {
                        Columns[column.Key].ColumnIndex = i++;
                    }
                }
            }

            // Each column found only here is placed just after its predecessor. With A=0, B=1 and
            // a new C preceded by A, index is 0, so B moves to 2 and C gets 1. A column with no
            // predecessor uses -1 and lands at 0.
            if (!Columns.All(column => other.Columns.ContainsKey(column.Key)))
            {
                foreach (var pair in plusColumnPairs)
                {
                    var addColumn = Columns[pair.Key];
                    int index = pair.Value.Length == 0 ? -1 : Columns[pair.Value].ColumnIndex;
                    foreach (var column in Columns)
                    {
                        if (column.Value.ColumnIndex > index)
                        {
                            column.Value.ColumnIndex++;
                        }
                    }
                    addColumn.ColumnIndex = index + 1;
                }
            }

            FrozenColumnCount = other.FrozenColumnCount;
        }
    }
}
