/*
 * Tests the project steps that run without WPF: reading the start arguments, building a new group,
 * saving a project and reading the saved zip back, refusing files that cannot be loaded, and
 * laying an older result layout over the defaults. The constructor runs ProgramStart.Run before
 * each test, so the loader, culture table and user data are ready before ProjectSettingUtilty or
 * ApplicationInfo is used. NewGroup makes the group setting, the axis setting and the group the
 * same way each time. Saved files are read back with C1ZipFile and PrjFileLoadHelper.Desirialize.
 * The refusal test rewrites an entry with System.IO.Compression before loading the file.
 */
namespace Tests.Jobs.Project
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Resources;

    using global::C1.C1Zip;
    using global::GalaSoft.MvvmLight.Messaging;
    using global::ModelService;
    using global::ModelService.Component.Project;
    using global::ModelService.Component.Result;
    using global::ModelService.Exceptions;
    using global::Views.Common;
    using global::Views.MainFrame.ViewModel;
    using global::Views.Project;
    using global::Views.Result.ViewModel;

    using Xunit;

    /// <summary>
    /// Start, new project, save and open. Each axis builds its motor selection, whose condition
    /// filter is a WPF CollectionView, and the project manager that the loader builds hooks the
    /// clipboard through an HwndSource; neither runs under Mono, so these tests stop at the
    /// groups, which carry the project's structure and settings.
    /// </summary>
    [Collection("ModelService")]
    public class ProjectFileTests
    {
        public ProjectFileTests()
        {
            // After its first call Run returns at once, so every test class in the collection
            // shares one setup, whichever class runs first.
            ProgramStart.Run();
        }

        /// <summary>The settings and the group as ProjectManager.NewProject and DefalutProjectLoader.CreateDefaultGroup make them.</summary>
        private static MAxisGroup NewGroup(ProjectSetting setting, IMessenger messenger, int number, MultiAxisType type, out MAxisSetting axisSetting)
        {
            // The group setting is made first because the axis setting is created from it; later
            // asserts compare the two settings' category and supply objects.
            var groupSetting = setting.CreateInitGroupSetting(messenger, number, "Group" + number, type);
            axisSetting = setting.CreateInitAxisSetting(messenger, number, "Axis" + number, groupSetting, string.Empty);
            // The save test expects each group to write its setting followed by one entry for each
            // of these two view models, in this order.
            return new MAxisGroup(new SubViewModelBase[] { new GroupResultListViewModel(), new GroupResultDetailViewModel() }, groupSetting);
        }

        /// <summary>
        /// A GUID name keeps the files of different tests and runs apart, and gives a path that
        /// does not exist until something writes it.
        /// </summary>
        private static string TempFile(string extension) => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);

        [Fact]
        public void StartTakesTheFirstArgumentOnlyWhenTheFileExists()
        {
            var file = TempFile(".mz");
            // An empty file is enough, because the check on the first argument only needs the path
            // to exist.
            File.WriteAllText(file, string.Empty);

            // Only the first argument is taken, and "second" is ignored.
            AppStoreData.SetArgs(new[] { file, "second" });
            Assert.Equal(file, AppStoreData.ProjectFile);
            Assert.True(AppStoreData.IsProjectFileBoot);

            // This GUID path is never written, so the start is not treated as a project-file boot.
            AppStoreData.SetArgs(new[] { TempFile(".mz") });
            Assert.False(AppStoreData.IsProjectFileBoot);
            // With no arguments ProjectFile becomes null, so nothing is kept from the call before.
            AppStoreData.SetArgs(new string[0]);
            Assert.Null(AppStoreData.ProjectFile);

            // The mechanism conditions the start joins to ApplicationInfo come from the loader.
            Assert.Equal("BallScrew", ApplicationInfo.GetInitialMotorConditionGroupList("BallScrew").LoadMechanismName);

            // The main window: its splash image (new SplashScreen("../resources/splashscreen.bmp"))
            // and the edit menu, asked before the first project exists.
            var resources = new ResourceManager("Motorizer.g", typeof(MainFrameViewModel).Assembly);
            // "Motorizer.g" is the WPF compiled resource set of the views assembly, and the key is
            // the relative path the splash screen is given.
            Assert.NotNull(resources.GetStream("../resources/splashscreen.bmp"));
            var mainFrame = new MainFrameViewModel();
            // No project exists yet, so cut, copy and paste are all disabled.
            Assert.False(mainFrame.CutCommand.CanExecute(null));
            Assert.False(mainFrame.CopyCommand.CanExecute(null));
            Assert.False(mainFrame.PasteCommand.CanExecute(null));
        }

        [Fact]
        public void NewMultiAxisProjectGroupGetsItsResultColumnsAndSharesItsSupply_AxisNeedsWpf()
        {
            // Each test makes a fresh setting, so group numbers 1 and 2 here do not collide with
            // groups made in other tests.
            var setting = ProjectSettingUtilty.CreteInitProjectSetting();
            var messenger = new Messenger();

            var group = NewGroup(setting, messenger, 1, MultiAxisType.MultiAxis, out var axisSetting);

            // The converter currents are shown in ampere; the unit list holds no current type.
            var columns = group.GroupSizingModel.GroupResultListViewModel.ResultList.Columns;
            Assert.Equal("A", ((NumericColumn)columns["ConverterPowerRunningPeakCurrent"]).Unit);
            Assert.Equal("kW", ((NumericColumn)columns["PeakPower"]).Unit);

            Assert.Equal("BallScrew", axisSetting.SelectedMechanismName);
            Assert.Equal(SelectionStep.Mechanism, axisSetting.CurrentStep);
            // Assert.Same checks that in a multi-axis group the axis holds the group's own
            // category and supply objects, so a change made through one is seen through the other.
            Assert.Same(group.GroupSetting.GroupCategory, axisSetting.GroupCategory);
            Assert.Same(group.GroupSetting.PowerSupply, axisSetting.PowerSupply);

            // A single-axis group's axis keeps its own copy of the supply.
            var single = NewGroup(setting, messenger, 2, MultiAxisType.None, out var singleAxisSetting);
            // The single-axis axis has a separate supply object, but EqualSerializeData shows that
            // its content matches the group's.
            Assert.NotSame(single.GroupSetting.PowerSupply, singleAxisSetting.PowerSupply);
            Assert.True(single.GroupSetting.PowerSupply.EqualSerializeData(singleAxisSetting.PowerSupply));
            Assert.False(singleAxisSetting.IsMultiAxisProject);
        }

        [Fact]
        public void SavedProjectIsReadBackAsTheLoaderParsesIt_AxesNeedWpf()
        {
            var setting = ProjectSettingUtilty.CreteInitProjectSetting();
            var project = new ProjectManager(setting);
            project.Root.Add(NewGroup(setting, new Messenger(), 1, MultiAxisType.MultiAxis, out _), false);
            project.Root.Add(NewGroup(setting, new Messenger(), 2, MultiAxisType.MultiAxisServoAmp, out _), false);
            // A value other than the default is set, so the read-back of ProjectSetting.xml shows
            // that the number came from the file.
            setting.CurrentAxisId = 3;
            var file = TempFile(".mz");

            // Fold maps the error list to null and the saved path to itself, so the save succeeded
            // only if the result equals the path.
            Assert.Equal(file, ProjectFileManagerSave.Execute(file, project).Fold(l => null, r => r));
            // Saving again over the file goes through the locked overwrite.
            Assert.Equal(file, ProjectFileManagerSave.Execute(file, project).Fold(l => null, r => r));

            using (var zip = new C1ZipFile())
            {
                zip.Open(file);
                // Groups are written in the order they were added, each as its setting and then
                // its two result view models, with Project and ProjectSetting last.
                Assert.Equal(
                    new[] { "MAxisGroupSetting", "GroupResultListViewModel", "GroupResultDetailViewModel", "MAxisGroupSetting", "GroupResultListViewModel", "GroupResultDetailViewModel", "Project", "ProjectSetting" },
                    zip.Entries.Select(e => Path.GetFileNameWithoutExtension(e.FileName)));

                // The suffix filter picks both group settings in entry order, so index 0 is Group1
                // and index 1 is Group2.
                var groups = zip.Entries.Where(e => e.FileName.EndsWith("MAxisGroupSetting.xml"))
                    .Select(PrjFileLoadHelper.Desirialize<MAxisGroupSetting>).ToArray();
                Assert.Equal(new[] { "Group1", "Group2" }, groups.Select(g => g.GroupName));
                Assert.Equal(MultiAxisType.MultiAxis, groups[0].GroupCategory.Type);
                Assert.Equal(MultiAxisType.MultiAxisServoAmp, groups[1].GroupCategory.Type);
                // The test expects the servo-amp group to be saved as a parent.
                Assert.True(groups[1].IsParent);

                var item = PrjFileLoadHelper.Desirialize<SizingModelSerializeItem>(zip.Entries.First(e => e.FileName.EndsWith("GroupResultListViewModel.xml")));
                Assert.IsType<GroupResultListViewModel>(item.ViewModel);

                var head = PrjFileLoadHelper.Desirialize<ProjectSerializeItem>(zip.Entries["Project.xml"]);
                Assert.Equal(Versions.ReleaseVersion, head.ApplicationVersion);
                Assert.Equal("0", head.ProjectVersion);
                // The groups' types date from 1.000A, and a project is never below 1.040S.
                Assert.Equal("1.040S", head.CompatibleVersion);
                Assert.Equal(3, PrjFileLoadHelper.Desirialize<ProjectSetting>(zip.Entries["ProjectSetting.xml"]).CurrentAxisId);
            }
        }

        [Fact]
        public void ProjectOfANewerFormatOrNoProjectAtAllIsRefusedWithItsAlert()
        {
            var setting = ProjectSettingUtilty.CreteInitProjectSetting();
            var project = new ProjectManager(setting);
            project.Root.Add(NewGroup(setting, new Messenger(), 1, MultiAxisType.None, out _), false);
            var file = TempFile(".mz");
            ProjectFileManagerSave.Execute(file, project);
            // Update mode lets the entry be replaced inside the archive: its text is read in full
            // and the entry is deleted before a new Project.xml is created, so the archive holds
            // only one entry of that name.
            using (var zip = ZipFile.Open(file, ZipArchiveMode.Update))
            {
                var entry = zip.GetEntry("Project.xml");
                string xml;
                using (var reader = new StreamReader(entry.Open()))
                {
                    xml = reader.ReadToEnd();
                }
                entry.Delete();
                using (var writer = new StreamWriter(zip.CreateEntry("Project.xml").Open()))
                {
                    // The save test shows that the saver writes ProjectVersion 0, so 1 marks the
                    // file as being of a newer format.
                    writer.Write(xml.Replace("<ProjectVersion>0</ProjectVersion>", "<ProjectVersion>1</ProjectVersion>"));
                }
            }

            // Single expects exactly one error, and the success branch gives null, so the next
            // line fails if the load unexpectedly succeeds.
            var newer = ProjectFileManagerLoad.Execute(file).Fold(l => l.Single(), r => null);
            Assert.Equal(AlertNo.NotSupportedProjectVersion, ((AlertException)newer.Exception).AlertNo);
            Assert.Equal((int)ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, newer.MessageId);

            // The path was never written, so the load fails at the temp-file step rather than at
            // the file-access step.
            var missing = ProjectFileManagerLoad.Execute(TempFile(".mz")).Fold(l => l.Single(), r => null);
            Assert.Equal(AlertNo.FileLoadUnknownError, ((AlertException)missing.Exception).AlertNo);
            Assert.Equal((int)ProjectFileManagerCommon.WrongNumber.LoadTempFileCreateFail, missing.MessageId);

            var text = TempFile(".mz");
            // Plain text is not a zip archive, and this case is reported under the FileAccess
            // message id.
            File.WriteAllText(text, "not a project");
            var broken = ProjectFileManagerLoad.Execute(text).Fold(l => l.Single(), r => null);
            Assert.Equal(AlertNo.FileLoadUnknownError, ((AlertException)broken.Exception).AlertNo);
            Assert.Equal((int)ProjectFileManagerCommon.WrongNumber.FileAccess, broken.MessageId);
        }

        [Fact]
        public void ResultLayoutSavedWithoutTheFirstColumnOpensWithThatColumnFirst()
        {
            // A layout saved before the list's first column was added; opening lays it over the
            // defaults, as ProjectSetting does after reading.
            var saved = new ResultSetting();
            // The key at index 0 is removed and every other index is moved down by one. For
            // example, columns at 0, 1 and 2 become 0 and 1, which matches a layout saved before
            // the first column existed.
            var first = saved.ResultList.Columns.Single(column => column.Value.ColumnIndex == 0).Key;
            saved.ResultList.Columns.Remove(first);
            saved.ResultList.Columns.Values.ToList().ForEach(column => column.ColumnIndex--);

            var opened = new ResultSetting();
            // UpdateValue lays the saved layout over the defaults of a new setting, so the missing
            // column is brought back.
            opened.UpdateValue(saved);

            Assert.Equal(0, opened.ResultList.Columns[first].ColumnIndex);
            // After the merge the indexes are exactly 0 to Count−1, with no gap and no duplicate.
            Assert.Equal(Enumerable.Range(0, opened.ResultList.Columns.Count), opened.ResultList.Columns.Values.Select(column => column.ColumnIndex).OrderBy(index => index));
        }
    }
}
