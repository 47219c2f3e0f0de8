/*
 * Tests for the library helpers: a data-contract file round trip that keeps an Option value, with
 * a default returned for a missing file; CSV lines with quoted fields; speed and torque unit
 * conversions; Sprache parsers that build objects through a marked constructor; straight-line
 * point math; and a failed file read reported as a Wrong. The tests share no state, and those that
 * write data use their own file from Path.GetTempFileName.
 */
namespace Tests.SyneRia
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;

    using global::Sprache;
    using global::SyneRia.Core;
    using global::SyneRia.Drawing;
    using global::SyneRia.Extensions;
    using global::SyneRia.IO;
    using global::SyneRia.Math;
    using global::SyneRia.Parser;

    using Xunit;

    public class FoundationTests
    {
        [DataContract]
        public class Sample
        {
            /// <summary>
            /// Order fixes the order in which the data-contract serializer writes these members.
            /// </summary>
            [DataMember(Order = 1)]
            public string Name { get; set; }

            [DataMember(Order = 2)]
            public Option<decimal> Ratio { get; set; }
        }

        public class Record
        {
            /// <summary>
            /// The test below shows how fields reach this constructor: the first field "1" becomes
            /// Inch and the second becomes Count. Two fields, or a Count that is not an int, make
            /// parsing throw.
            /// </summary>
            [ParseTarget]
            public Record(SystemofUnits units, int count, string title)
            {
                this.Units = units;
                this.Count = count;
                this.Title = title;
            }

            public SystemofUnits Units { get; }

            public int Count { get; }

            public string Title { get; }
        }

        [Fact]
        public void DataContractSaveAndLoadKeepsValuesAndOptions()
        {
            var path = Path.GetTempFileName();
            new Sample { Name = "axis", Ratio = new Option<decimal>(2.5m) }.Serialize(path);

            var loaded = path.Deserialize<Sample>();

            Assert.Equal("axis", loaded.Name);
            Assert.Equal(2.5m, loaded.Ratio.Value);
            // No such file exists, so the test expects the supplied default back rather than an
            // exception.
            Assert.Equal("fallback", "missing-file.xml".DeserializeOrElse(new Sample { Name = "fallback" }).Name);
        }

        [Fact]
        public void CsvLinesAreReadWithQuotedFields()
        {
            var path = Path.GetTempFileName();
            // The quotes keep the comma inside "x,1" as part of one field.
            File.WriteAllText(path, "a,b\r\n\"x,1\",2\r\n", Encoding.Default);

            var lines = path.ReadLines().ToList();

            Assert.Equal(new[] { "a", "b" }, lines[0]);
            Assert.Equal(new[] { "x,1", "2" }, lines[1]);
        }

        [Fact]
        public void SpeedAndTorqueConvertBetweenUnits()
        {
            // 1 m/s is 1000 mm/s, and times 60 that is 60000 mm/min; likewise 2 mm/s times 60
            // gives 120.
            Assert.Equal(60000m, 1m.ConvertToMilliPerMinute(SpeedUnit.MPerSecond));
            Assert.Equal(120m, 2m.ConvertToMilliPerMinute(SpeedUnit.MMPerSecond));
            // In Inch units, 0.737564 is expected to convert to exactly 1 Nm, while SI values pass
            // through unchanged.
            Assert.Equal(1m, 0.737564m.ConvertToNm(SystemofUnits.Inch));
            Assert.Equal(5m, 5m.ConvertToNm(SystemofUnits.SI));
        }

        [Fact]
        public void OldProjectRecordsAreParsedIntoTheirConstructors()
        {
            // The query runs three parsers in order: a typed record, then an untyped CSV line that
            // is dropped, then a second typed record.
            var parser = from r in CsvParser.RecordParser<Record>()
                         from skipped in CsvParser.Record
                         from last in CsvParser.RecordParser<Record>()
                         select new[] { r, last };

            var records = parser.Parse("1,3,\"a, b\"\r\nignored,line\r\n0,4,c");

            Assert.Equal(SystemofUnits.Inch, records[0].Units);
            Assert.Equal(3, records[0].Count);
            Assert.Equal("a, b", records[0].Title);
            Assert.Equal(4, records[1].Count);
            Assert.Throws<ParseException>(() => CsvParser.RecordParser<Record>().Parse("1,2\r\n"));
            Assert.Throws<ParseException>(() => CsvParser.RecordParser<Record>().Parse("1,x,t\r\n"));
        }

        [Fact]
        public void VerticalAndHorizontalSegmentsGiveTheirFirstPoint()
        {
            // A step in a point list: X 1 holds Y 0 and Y 5.
            var step = new[] { new PointM(0m, 0m), new PointM(1m, 0m), new PointM(1m, 5m), new PointM(2m, 5m) };

            // Starting at (1,0), X 1 matches both ends of the vertical segment, and the first
            // point is returned.
            Assert.Equal(new PointM(1m, 0m), FormulaOfStraightLine.CalculatePointFromX(step.Skip(1), 1m));
            // On the horizontal segment Y 0, the expected X is 0, which is the first point's X.
            Assert.Equal(0m, FormulaOfStraightLine.CalculateX(step[0], step[1], 0m));
            // The line from (0,0) to (2,1) has slope 0.5, so X 1 gives Y 0.5.
            Assert.Equal(0.5m, FormulaOfStraightLine.CalculateY(step[0], new PointM(2m, 1m), 1m));
        }

        [Fact]
        public void FileContentFailureBecomesAWrong()
        {
            // A fresh Guid name makes sure the file does not exist.
            var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

            var result = missing.GetFileContent(Encoding.UTF8);

            // Fold takes the Wrong branch first, so the test passes only for a Wrong that holds an
            // IOException.
            Assert.True(result.Fold(w => w.Exception is IOException, _ => false));
        }
    }
}
