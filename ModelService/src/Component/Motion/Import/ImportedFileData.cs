/*
 * Holds one imported file's column headers and rows of cell strings, each copied into a list when
 * constructed; a subclass reports another file type by overriding GetImportedFileType.
 */
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// 取り込んだファイル（CSV）の内容：列の見出しと、行ごとのセルの文字列
    /// </summary>
    public class ImportedFileData
    {
        public ImportedFileData(IEnumerable<string> columnHeaders, IEnumerable<IList<string>> rows)
        {
            ColumnHeaders = columnHeaders.ToList();
            Rows = rows.ToList();
        }

        public IEnumerable<string> ColumnHeaders { get; }

        public IEnumerable<IList<string>> Rows { get; }

        public int ColumnCount
        {
            // Counts the headers only; the rows are not checked against it.
            get { return ColumnHeaders.Count(); }
        }

        public virtual ImportedFileType GetImportedFileType()
        {
            return ImportedFileType.Csv;
        }
    }
}
