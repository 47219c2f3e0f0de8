using System;
using System.Collections.Generic;
using System.Linq;
using SyneRia.Core;

namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// 取り込んだ LogViewer ファイルの内容
    /// Besides the cells, it holds the (1-based) column of the sampling interval, the unit text of
    /// that interval, and for each column the parser of its cells.
    /// </summary>
    public class ImportedLogViewerData : ImportedFileData
    {
        public ImportedLogViewerData(IEnumerable<string> columnHeaders, IEnumerable<IList<string>> rows, int intervalColumnNo, string intervalUnitText, IEnumerable<Func<string, Option<decimal>>> dataTypes)
            : base(columnHeaders, rows)
        {
            IntervalColumnNo = intervalColumnNo;
            IntervalUnitText = intervalUnitText;
            DataTypes = dataTypes.ToList();
        }

        public int IntervalColumnNo { get; }

        public string IntervalUnitText { get; }

        public IEnumerable<Func<string, Option<decimal>>> DataTypes { get; }

        public override ImportedFileType GetImportedFileType()
        {
            return ImportedFileType.Lv;
        }
    }
}
