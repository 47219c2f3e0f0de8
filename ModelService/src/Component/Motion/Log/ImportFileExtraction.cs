using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SyneRia.Core;
using SyneRia.IO;
using ModelService.Component.Motion.Import;
using ModelService.Exceptions;

namespace ModelService.Component.Motion.Log
{
    /// <summary>
    /// 動作点ファイル（CSV／LogViewer）の取り込み
    /// A comma separated file has the column headers in its first row and the cells in the rest. A
    /// log viewer file starts with the header row that LogViewerFileDefinition describes; the row
    /// numbers in it count from 1.
    /// </summary>
    public static class ImportFileExtraction
    {
        /// <summary>
        /// ファイルを読み込みます。読めないファイルは警告番号付きの Wrong になります。
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        /// <param name="importType">ファイルの種類</param>
        public static Either<Wrong, ImportedFileData> Extraction(string path, ImportedFileType importType)
        {
            try
            {
                var lines = path.ReadLines(LogViewerFileDefinition.GetEncoding(CultureInfo.CurrentCulture)).ToList();
                var data = importType == ImportedFileType.Lv ? ExtractLogViewer(lines) : ExtractCsv(lines);
                return Either<Wrong>.Right(data);
            }
            catch (NotSupportedLogViewerFileException e)
            {
                return Either<ImportedFileData>.Left(new Wrong(new AlertException(e, AlertNo.NotSupportedLogViewerFile), 0));
            }
            catch (Exception e) when (e is NotSupportedCsvFileException || e is CsvReadException || e is IOException || e is UnauthorizedAccessException)
            {
                return Either<ImportedFileData>.Left(new Wrong(new AlertException(e, AlertNo.FileLoadUnknownError), 0));
            }
        }

        private static ImportedFileData ExtractCsv(IList<string[]> lines)
        {
            if (!lines.Any())
            {
                throw new NotSupportedCsvFileException();
            }

            return new ImportedFileData(lines.First(), lines.Skip(1).Select(line => (IList<string>)line));
        }

        private static ImportedFileData ExtractLogViewer(IList<string[]> lines)
        {
            if (!lines.Any() || lines.Header().FileType() != LogViewerFileDefinition.IdentificationCharacter)
            {
                LogViewerFileDefinition.ThrowNotSupportedLogViewerFileException();
            }

            var header = lines.Header();
            var types = RowAt(lines, header.DataTypeRow());
            var titles = RowAt(lines, header.DataTitleRow());
            var startRow = header.DataStartRow();

            // The interval column is the one titled INTERVAL; its values are in microseconds.
            var intervalIndex = Array.FindIndex(titles, title => title.Trim() == LogViewerFileDefinition.IntervalCharacter);
            if (intervalIndex < 0 || startRow < 1)
            {
                LogViewerFileDefinition.ThrowNotSupportedLogViewerFileException();
            }

            // A type the definition does not know parses nothing.
            var dataTypes = types.Select(type => LogViewerFileDefinition.DataTypeAction.TryGetValue(type.Trim(), out var parser)
                ? parser
                : (Func<string, Option<decimal>>)(_ => Option<decimal>.None));

            return new ImportedLogViewerData(
                titles,
                lines.Skip(startRow - 1).Select(line => (IList<string>)line),
                intervalIndex + 1,
                LogViewerFileDefinition.IntervalUnit,
                dataTypes);
        }

        private static string[] RowAt(IList<string[]> lines, int rowNo)
        {
            if (rowNo < 1 || lines.Count < rowNo)
            {
                LogViewerFileDefinition.ThrowNotSupportedLogViewerFileException();
            }

            return lines[rowNo - 1];
        }
    }
}
