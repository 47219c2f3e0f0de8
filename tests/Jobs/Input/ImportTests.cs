namespace Tests.Jobs.Input
{
    using System;
    using System.IO;
    using System.Linq;

    using GalaSoft.MvvmLight.Messaging;

    using global::ModelService.Component.Mechanism;
    using global::ModelService.Component.Motion;
    using global::ModelService.Component.Motion.Import;
    using global::ModelService.Component.Motion.Log;
    using global::Views.Motion;
    using global::Views.Motion.ViewModel;

    using Xunit;

    /// <summary>
    /// Points read from a file (J19) and looked at or cleared (J20). A request sent by the motion
    /// step or by a load (PointDataRequestMessage) is answered by MotionPointLoader's steps once
    /// the file is chosen and the dialog (WPF) applied: the file read, the dialog's
    /// MotionPointLoaderViewModel (import page, then smoothing), the user setting saved, and the
    /// points sent back to the request's token.
    /// </summary>
    [Collection("ModelService")]
    public class ImportTests : IDisposable
    {
        readonly string file = Path.GetTempFileName();

        public void Dispose() => File.Delete(this.file);

        /// <summary>Runs the command and returns the request it sends to the main window.</summary>
        static PointDataRequestMessage Request(Action command)
        {
            PointDataRequestMessage request = null;
            var mainWindow = new object();
            Messenger.Default.Register<PointDataRequestMessage>(mainWindow, r => request = r);
            command();
            Messenger.Default.Unregister(mainWindow);
            return request;
        }

        /// <summary>The steps of MotionPointLoader.Execute before its dialog, once the file is chosen.</summary>
        MotionPointLoaderViewModel Dialog(PointDataRequestMessage request, params string[] lines)
        {
            File.WriteAllLines(this.file, lines);
            var data = MotionPointLoader.FileExtraction(this.file, request.UserSetting.CurrentType()).Fold(w => null, d => d);
            return MotionPointLoader.CreateSetting(this.file, data, request, 0, MechanismType.BallScrew).Fold(w => null, d => d);
        }

        /// <summary>The steps after the dialog is applied, and the points sent as MotionPointLoadDialogViewer.Show sends them.</summary>
        static void Apply(PointDataRequestMessage request, MotionPointLoaderViewModel dialog)
        {
            dialog.NextCommand.Execute(null);
            var points = MotionPointLoader.CreatePointData(dialog);
            MotionPointLoader.SetUserSetting(dialog, request.UserSetting);
            Messenger.Default.Send(points, request.ReceiverToken);
        }

        [Fact]
        public void MotionAndThenLoadPointsImportIntoTheMotionPatternAndAreCleared_DialogNeedsWpf()
        {
            var axis = new InputAxis("BallScrew");
            var step = MotionTests.Step(axis, "BallScrew");

            // Speed points: the section asks for time and speed, with no section time to meet.
            var request = Request(() => step.AddSectionCommand.Execute(SectionType.CsvFile));
            Assert.Equal(new[] { SpecificationType.Time, SpecificationType.SpeedCommand }, request.UnitTypes.Select(u => u.Type).ToArray());
            Apply(request, Dialog(request, "Time,Speed", "0,0", "0.1,0.2", "0.2,0.2", "0.3,0"));

            var section = Assert.IsType<PointDataSection>(step.MotionPattern.SectionManager.Sections.Last());
            var speeds = step.MotionPattern.MotionPatternPointData.SpeedCommandSegments;
            Assert.Equal(4, section.Base.MotionPointData.Points.Points.Count());
            Assert.Equal(0.3m, speeds.Last().EndPoint.X.Value);
            Assert.Equal(new[] { 0m, 0.1m, 0.2m, 0.3m }, speeds.Select(s => s.StartPoint.X.Value).Append(0.3m).Distinct().ToArray());

            // The next file of the kind opens with the saved setting: its unit is one of the list's.
            var setting = (CsvImportSetting)((ImportSettingViewModel)Dialog(request, "Time,Speed", "0,0", "0.1,0").PageList.Current).Setting;
            Assert.Contains(setting.SelectedItemUnitType, setting.ItemUnitTypes);

            // Load points over the same 0.3 s (3 kg throughout, which the noise cut keeps), added to
            // the mechanism's 10 kg.
            var mass = section.Load.Mass;
            mass.InputType = LoadInputType.Csv;
            var load = (LoadPointData)mass.Current;
            request = Request(() => load.SettingCommand.Execute(null));
            Apply(request, Dialog(request, "Time,Mass", "0,3", "0.1,3", "0.2,3", "0.3,3"));

            Assert.Equal(4, load.Count());
            Assert.All(step.MotionPattern.MotionPatternPointData.TotalLoadSegments, s => Assert.Equal(13m, s.StartPoint.Y.Value, 3));

            // Looked at: the main window is sent the points to show.
            MotionPointData shown = null;
            Messenger.Default.Register<MotionPointData>(this, d => shown = d);
            load.ReferralCommand.Execute(null);
            Messenger.Default.Unregister<MotionPointData>(this);
            Assert.Equal(new[] { "0.000", "0.100", "0.200", "0.300" }, shown.Points.DisplayPoints.Select(p => p.X).ToArray());

            // Cleared once the motion view's question is answered yes: only the 10 kg are left.
            Messenger.Default.Register<ClearMotionPointsRequest>(this, r => r.ClearPoints());
            load.ClearCommand.Execute(null);
            Messenger.Default.Unregister<ClearMotionPointsRequest>(this);
            Assert.Equal(0, load.Count());
            Assert.All(step.MotionPattern.MotionPatternPointData.TotalLoadSegments, s => Assert.Equal(10m, s.StartPoint.Y.Value));
        }

        [Fact]
        public void LogViewerFileGivesItsIntervalsInMicroseconds()
        {
            var axis = new InputAxis("BallScrew");
            var step = MotionTests.Step(axis, "BallScrew");
            var request = Request(() => step.AddSectionCommand.Execute(SectionType.LogViewerFile));

            // The header row names the rows of the data types (2), the titles (3) and the first
            // data (4); each row holds its interval since the one before, 100000 us = 0.1 s.
            Apply(request, Dialog(request, "[LOGGING],Q03UDV,2,3,4", "ULONG[DEC.0],FLOAT[DEC.7]", "INTERVAL,Speed", "0,0", "100000,0.2", "100000,0.2", "100000,0"));

            Assert.IsType<PointDataSection>(step.MotionPattern.SectionManager.Sections.Last());
            Assert.Equal(SectionType.LogViewerFile, step.MotionPattern.SectionManager.Sections.Last().SectionType);
            Assert.Equal(new[] { 0m, 0.1m, 0.2m }, step.MotionPattern.MotionPatternPointData.SpeedCommandSegments.Select(s => s.StartPoint.X.Value).ToArray());
            Assert.Equal(0.3m, step.MotionPattern.MotionPatternPointData.SpeedCommandSegments.Last().EndPoint.X.Value);
        }

        [Fact]
        public void UnreadableCellAndLoadOfAnotherLengthAreRefused()
        {
            var axis = new InputAxis("BallScrew");
            var step = MotionTests.Step(axis, "BallScrew");
            var request = Request(() => step.AddSectionCommand.Execute(SectionType.CsvFile));

            var dialog = Dialog(request, "Time,Speed", "0,0", "0.1,fast", "0.2,0");

            var page = (ImportSettingViewModel)dialog.PageList.Current;
            Assert.True(page.ErrorInfos.WhetherErrorItem(ImportPointError.StringValue));
            Assert.False(page.CanMove);

            Apply(request, Dialog(request, "Time,Speed", "0,0", "0.1,0.2", "0.2,0"));
            var section = (PointDataSection)step.MotionPattern.SectionManager.Sections.Last();
            section.Load.Mass.InputType = LoadInputType.Csv;
            request = Request(() => ((LoadPointData)section.Load.Mass.Current).SettingCommand.Execute(null));

            dialog = Dialog(request, "Time,Mass", "0,1", "0.5,1");

            page = (ImportSettingViewModel)dialog.PageList.Current;
            Assert.True(page.ErrorInfos.WhetherErrorItem(ImportPointError.UnmatchSectionTime));
        }
    }
}
