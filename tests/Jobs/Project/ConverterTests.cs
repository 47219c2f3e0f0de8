namespace Tests.Jobs.Project
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;

    using global::ModelService;
    using global::ModelService.Component.Motion;
    using global::ModelService.Exceptions;
    using global::Sprache;
    using global::SyneRia.Core;
    using global::SyneRia.Drawing;
    using global::Tests.Jobs.Input;
    using global::Views.Mechanism.ViewModel;
    using global::Views.Project;
    using global::Views.Project.Converter;
    using global::Views.Project.Converter.Motsz;
    using global::Views.Transmission.ViewModel;

    using Xunit;

    using Ssv = global::Views.Project.Converter.Sw2SelSsv;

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
        private static string Motsz(string motor, string amplifier, MechanismKind mechanism = MechanismKind.BallScrewHrz, string[] elements = null, params string[] positioning)
        {
            var lines = new StringBuilder();
            Action<string> add = line => lines.Append(line).Append("\r\n");
            Action<int> skip = count => Enumerable.Range(0, count).ToList().ForEach(_ => add(string.Empty));

            add((int)mechanism + ",0,0,0,Sample");
            add("0,0");
            elements = elements ?? new[] { "12.5" };
            Enumerable.Range(0, 22).ToList().ForEach(i => add((i < elements.Length ? elements[i] : "0") + ",0"));
            add("0,");
            skip(49);
            add(motor + "," + amplifier);
            skip(3);
            add("50,W,10");
            skip(1);
            add("0,0,0,0,0");
            add("0,0");
            // Line 1: 100 mm in 1 s at 500 mm/s, 0.2 s up, 0.1 s down, 0.5 s dwell.
            positioning = positioning.Length != 0 ? positioning : new[] { "0,100,1.0,16777215", "500,16777215,0.2,16777215", "0.1,16777215,0.5", "0,0" };
            positioning.ToList().ForEach(add);
            for (var i = positioning.Length / 4; i < 10; i++)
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
        public void MotszVerticalScrewGivesItsSectionsInOrderAndItsGearWithNoElementInError()
        {
            // WT 10 kg, WL 5 kg, gear 1/3, lead 16 mm, screw 16 mm × 500 mm, ηL 0.9, μ 0.1; a
            // trapezoid of 300 mm at 600 mm/s, then a 0.4 s constant-speed section.
            var content = MotszProject.Parser.Parse(Motsz("HG-KR43", "MR-J4-40A", MechanismKind.BallScrewVert,
                new[] { "10", "5", "0", "0", "0", "1/3", "0", "0", "0", "16", "16", "500", "0.9", "0.1" },
                "0,300,,16777215", "600,16777215,0.1,16777215", "0.1,16777215,0.2", "1,1",
                "0,0,,16777215", ",16777215,,16777215", ",16777215,0.4", "1,1"));
            var axis = new InputAxis("BallScrew");
            var screw = new MechanismViewModel("BallScrew");
            screw.Initialize(axis.Setting);
            var transmission = new TransmissionViewModel("BallScrew");
            transmission.Initialize(axis.Setting);
            var motion = MotionTests.Step(axis, "BallScrew");

            MZMechanism.EditParameter(screw, content, "BallScrew");
            MZTransmission.EditParameter(transmission, content);
            MZMotion.EditParameter(motion, content);

            var sections = motion.MotionPattern.SectionManager.Sections.Skip(1).ToList();
            Assert.Equal(new[] { SectionType.Trapezoid, SectionType.ConstantSpeed }, sections.Select(s => s.SectionType).ToArray());
            Assert.Equal(0.3m, ((TrapezoidSection)sections[0]).Base.Feed.StandardValue.Value);
            Assert.Equal(0.4m, ((ConstantSpeedSection)sections[1]).Base.Time.StandardValue.Value);
            Assert.DoesNotContain(screw.SelectedLoadMechanism.TargetElements, e => e.HasError);
            Assert.Equal(0.016m / 3, MechanismTests.PerRev(screw.SelectedLoadMechanism, transmission.TransmissionManager).Value, 10);
        }

        [Fact]
        public void LineWithADecelerationTimeAndNoPositioningTimeGivesTheDefaultDecelerationPoint()
        {
            // 300 mm at 600 mm/s with 0.1 s ramps and a 0.2 s dwell, the positioning time left empty.
            var motsz = MotszProject.Parser.Parse(Motsz("HG-KR43", "MR-J4-40A", MechanismKind.BallScrewHrz, null,
                "0,300,,16777215", "600,16777215,0.1,16777215", "0.1,16777215,0.2", "1,1")).PositioningSettingData.DataList.First();
            var ssv = new Ssv.PositioningSettingPerLine(
                new Ssv.FeedDistancePart(Ssv.CheckState.Off, 300m, null, 0xFFFFFF),
                new Ssv.AccelerationPart(600m, 0xFFFFFF, 0.1m, 0xFFFFFF),
                new Ssv.DecelerationPart(0.1m, 0xFFFFFF, 0.2m),
                new Ssv.OperationOption(Ssv.CheckState.On, Ssv.CheckState.On));

            Assert.Equal(new PointM(), motsz.CreateDecelerationPoint(0m));
            Assert.Equal(new PointM(), ssv.CreateDecelerationPoint(0m));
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
