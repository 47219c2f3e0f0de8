/*
 * Accumulates tab-separated rows in memory, one line per AppendLine call, and returns the text
 * from ToString.
 */
using System.Collections.Generic;
using System.Text;

namespace SyneRia.IO
{
    public class TsvBuilder
    {
        private StringBuilder content = new StringBuilder();

        public void AppendLine(IEnumerable<string> values)
        {
            var builder = new StringBuilder();
            foreach (var value in values)
            {
                if (builder.Length != 0)
                    builder.Append("\t");

                // Only values containing a tab or newline are quoted, with inner quotes doubled,
                // so a"b followed by a tab and c is written as "a""b", a tab, c". Other values,
                // quotes included, are written as they are, and a null value throws.
                if (value.Contains("\t") || value.Contains("\n"))
                {
                    if (value.Contains("\""))
                    {
                        builder.Append("\"" + value.Replace("\"", "\"\"") + "\"");
                    }
                    else
                    {
                        builder.Append("\"" + value + "\"");
                    }
                }
                else
                {
                    builder.Append(value);
                }
            }

            // AppendLine ends each row with Environment.NewLine.
            content.AppendLine(builder.ToString());
        }

        public override string ToString()
        {
            return content.ToString();
        }
    }
}
