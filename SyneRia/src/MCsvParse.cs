namespace SyneRia
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using SyneRia.IO;

    /// <summary>
    /// One row of a CSV table; its properties marked with CsvColumn are read from the columns of
    /// those names.
    /// </summary>
    public abstract class MRow
    {
    }

    /// <summary>
    /// Reads CSV tables into MRow entities.
    /// </summary>
    public static class MCsvParse
    {
        /// <summary>
        /// Reads folder\(fileNameFormat with the type's name).csv under the program's folder; the
        /// first line names the columns.
        /// </summary>
        public static IEnumerable<T> ParseToEntities<T>(string folder, string fileNameFormat)
            where T : MRow, new()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder, string.Format(fileNameFormat, typeof(T).Name) + ".csv");
            var lines = path.ReadLines().ToList();
            if (lines.Count == 0)
            {
                return Enumerable.Empty<T>();
            }
            var header = lines[0].ToList();
            var columns = typeof(T).GetProperties()
                .Select(p => new { Property = p, Column = p.GetCustomAttribute<CsvColumnAttribute>() })
                .Where(a => a.Column != null)
                .Select(a => new { a.Property, Index = header.IndexOf(a.Column.Name) })
                .Where(a => a.Index >= 0)
                .ToList();
            return lines.Skip(1).Select(fields =>
            {
                var row = new T();
                foreach (var c in columns)
                {
                    var type = Nullable.GetUnderlyingType(c.Property.PropertyType) ?? c.Property.PropertyType;
                    var text = c.Index < fields.Length ? fields[c.Index] : string.Empty;
                    var value = string.IsNullOrEmpty(text) && type != typeof(string)
                        ? null
                        : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                    c.Property.SetValue(row, value);
                }
                return row;
            }).ToList();
        }
    }
}
