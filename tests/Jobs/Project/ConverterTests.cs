namespace Tests.Jobs.Project
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;

    using global::ModelService;
    using global::ModelService.Exceptions;
    using global::Sprache;
    using global::SyneRia.Core;
    using global::Views.Project;
    using global::Views.Project.Converter;
    using global::Views.Project.Converter.Motsz;

    using Xunit;

    /// <summary>
    /// Old projects read by MZProjectConverter. A file that passes its checks is built into a
    /// project through PrjMgrHelper.CreateProjectManager, whose axis needs WPF, so the values are
    /// followed as far as the parsed file the converter fills the project from.
    /// </summary>
    [Collection("ModelService")]
    public class ConverterTests
    {
        public ConverterTests()
        {
            ProgramStart.Run();
        }

        /// <summary>
        /// A Motsz (.svm) file in the order MotszProject.Parser reads it: basic setting, motor
        /// options, 22 input items, responsiveness, 49 records, selection result, 3 records,
        /// regenerative power, a record, calculation mode, the positioning profile (slope, ten
        /// lines of four records, state), the speed profile (ten lines of two records, state), 11
        /// records and the torque-up setting.
        /// </summary>
        private static string Motsz(string motor, string amplifier)
        {
            var lines = new StringBuilder();
            Action<string> add = line => lines.Append(line).Append("\r\n");
            Action<int> skip = count => Enumerable.Range(0, count).ToList().ForEach(_ => add(string.Empty));

            add("0,0,0,0,Sample");
            add("0,0");
            add("12.5,0");
            Enumerable.Range(0, 21).ToList().ForEach(_ => add("0,0"));
            add("0,");
            skip(49);
            add(motor + "," + amplifier);
            skip(3);
            add("50,W,10");
            skip(1);
            add("0,0,0,0,0");
            add("0,0");
            // Line 1: 100 mm in 1 s at 500 mm/s, 0.2 s up, 0.1 s down, 0.5 s dwell.
            add("0,100,1.0,16777215");
            add("500,16777215,0.2,16777215");
            add("0.1,16777215,0.5");
            add("0,0");
            for (var i = 0; i < 9; i++)
            {
                add("0,,,16777215");
                add(",16777215,,16777215");
                add(",16777215,");
                add("0,0");
            }
            add("1,1,1");
            for (var i = 0; i < 10; i++)
            {
                add(",,");
                add("0,0");
            }
            add("1,1,0");
            skip(11);
            add("0");
            return lines.ToString();
        }

        private static string Write(string extension, string content)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
            File.WriteAllText(path, content, Encoding.ASCII);
            return path;
        }

        private static AlertNo Refusal(string path)
        {
            var wrong = MZProjectConverter.ConvertProject(path).Fold(l => l.Single(), r => null);
            Assert.Equal((int)ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, wrong.MessageId);
            return ((AlertException)wrong.Exception).AlertNo;
        }

        [Fact]
        public void MotszFileGivesTheMechanismSelectionAndMotionTheProjectIsBuiltFrom_ProjectNeedsWpf()
        {
            var project = MotszProject.Parser.Parse(Motsz("HG-KR43", "MR-J4-40A"));

            Assert.Null(project.CheckValues());
            Assert.Equal(MechanismKind.BallScrewHrz, project.BasicSettingData.MechanismNumber);
            Assert.Equal("12.5", project.ElementSettingData.First().Value);
            Assert.Equal("MR-J4-40A", project.SelectionResultData.AmplifierResult);

            // The points MZMotion sets out: accelerated at 0.2 s, decelerating from 1.0 - 0.1 = 0.9 s,
            // stopped at 1.0 s and, after the dwell, at 1.5 s.
            var line = project.PositioningSettingData.DataList.First();
            Assert.Equal((0.2m, 500m), (line.CreateAccelerationPoint().X, line.CreateAccelerationPoint().Y));
            Assert.Equal((0.9m, 500m), (line.CreateConstantPoint(0m).X, line.CreateConstantPoint(0m).Y));
            Assert.Equal((1.0m, 0m), (line.CreateDecelerationPoint(0m).X, line.CreateDecelerationPoint(0m).Y));
            Assert.Equal(1.5m, line.CreateOperationTime());
        }

        [Fact]
        public void OldFileTheConverterCannotTakeGivesItsAlert()
        {
            Assert.Equal(AlertNo.ProjectLoadNotSelected, Refusal(Write(".svm", Motsz(string.Empty, "MR-J4-40A"))));
            Assert.Equal(AlertNo.ProjectLoadUnknownMotor, Refusal(Write(".svm", Motsz("HF-KP43", "MR-J4-40A"))));
            Assert.Equal(AlertNo.Not_Valid_SW2SEL_File, Refusal(Write(".ina", "not,a,sw2sel,file\r\n")));
        }
    }
}
