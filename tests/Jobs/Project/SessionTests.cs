/*
 * Tests the first-run wizard and the user data written when the program closes. Both tests change
 * process-wide static state: the target drive-type flags, the unit mode, the length unit, the
 * welcome setting and the user setting files. Each test records that state first and restores it
 * in finally, so the other tests in the "ModelService" collection start from the same values.
 */
namespace Tests.Jobs.Project
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using global::ModelService;
    using global::ModelService.Component.Project;
    using global::ModelService.Component.Unit;
    using global::ModelService.Component.UnitSetting;
    using global::ModelService.Component.Welcome;
    using global::SyneRia.Extensions;
    using global::Views.UnitSetting.ViewModel;
    using global::Views.Welcome.ViewModel;

    using Xunit;

    /// <summary>
    /// The first-run wizard and the user data saved when the program closes (the window, its
    /// save prompt, its dock layout and the view states, which hold WPF grid lengths, need WPF).
    /// </summary>
    [Collection("ModelService")]
    public class SessionTests
    {
        public SessionTests()
        {
            ProgramStart.Run();
        }

        [Fact]
        public void WelcomeChoicesBecomeTheNewProjectsDefaults()
        {
            // TargetDriveType is static and shared with every new project setting, so its three
            // flags are recorded and put back in finally.
            var driveType = SelectConditionViewModel.TargetDriveType;
            var saved = new[] { driveType.EnableServo, driveType.EnableInverter, driveType.EnableSensorless };
            var mode = UnitUtility.SelectedUnitMode;
            try
            {
                var welcome = new WelcomeViewModel();
                // No manual video ships, so the wizard has the two setting pages.
                Assert.Equal(2, welcome.PageList.Count());
                Assert.IsType<SelectConditionViewModel>(welcome.PageList.Current);

                driveType.EnableServo = false;
                driveType.EnableInverter = false;
                driveType.EnableSensorless = false;
                // With all three drive types off the wizard cannot move on; turning on any one of
                // them, here the inverter, enables Next.
                Assert.False(welcome.EnableCanNext);
                driveType.EnableInverter = true;
                Assert.True(welcome.EnableCanNext);

                welcome.NextCommand.Execute(null);
                Assert.IsType<UnitSettingViewModel>(welcome.PageList.Current);
                // The mode is set through the unit page's static property, and the project setting
                // made next picks it up, which is why its length unit is "in".
                UnitSettingViewModel.SelectedUnitMode = UnitMode.US;

                var setting = ProjectSettingUtilty.CreteInitProjectSetting();
                Assert.True(setting.GetTargetDriveType().EnableInverter);
                Assert.False(setting.GetTargetDriveType().EnableServo);
                Assert.Equal("in", setting.ProjectUnitList.Single(u => u.Name == "Length").SystemSelectedUnit.Text);
            }
            finally
            {
                driveType.EnableServo = saved[0];
                driveType.EnableInverter = saved[1];
                driveType.EnableSensorless = saved[2];
                UnitUtility.SelectedUnitMode = mode;
            }
        }

        [Fact]
        public void ClosingSavesWhatTheNextStartReads()
        {
            var files = new[]
            {
                UserSettingInfo.UnitSettingFilePath, UserSettingInfo.WelcomeFilePath, UserSettingInfo.ProjectSettingFilePath,
                UserSettingInfo.ValidFuncListFilePath, UserSettingInfo.PrintSettingFilePath, UserSettingInfo.MotionImportSettingsFilePath,
                UserSettingInfo.MotionListFilePath, UserSettingInfo.UserSettingPath + "DisplayLanguage.xml",
            };
            // Each file's bytes are kept, with null where the file is missing, so finally can
            // delete the files this save created and rewrite the others byte for byte.
            var kept = files.ToDictionary(f => f, f => File.Exists(f) ? File.ReadAllBytes(f) : null);
            var mode = UnitUtility.SelectedUnitMode;
            var length = UnitUtility.GetUnitType(UnitUtility.UnitType.Length);
            var lengthUnit = length.SystemSelectedUnit;
            var shouldDisplay = WelcomeUtility.WelcomeSetting.ShouldDisplay;
            try
            {
                UnitUtility.SelectedUnitMode = UnitMode.US;
                // "ft" differs from the "in" that US mode gives a new project, so the read-back
                // shows that the chosen unit was saved and not just the mode's default.
                length.SystemSelectedUnit = length.GetUnit("ft");
                WelcomeUtility.WelcomeSetting.ShouldDisplay = false;

                UserSettingInfo.SaveUserSetting();

                var units = UserSettingInfo.UnitSettingFilePath.DeserializeOrDefault<UnitInfo>();
                Assert.Equal(UnitMode.US, units.SelectedUnitMode);
                Assert.Equal("ft", units.UnitList.Single(u => u.Name == "Length").SystemSelectedUnitText);
                Assert.False(UserSettingInfo.WelcomeFilePath.DeserializeOrDefault<WelcomeSetting>().ShouldDisplay);
            }
            finally
            {
                UnitUtility.SelectedUnitMode = mode;
                length.SystemSelectedUnit = lengthUnit;
                WelcomeUtility.WelcomeSetting.ShouldDisplay = shouldDisplay;
                foreach (var file in kept)
                {
                    if (file.Value == null)
                    {
                        // The file did not exist before the test, so the one written by the save
                        // is removed.
                        File.Delete(file.Key);
                    }
                    else
                    {
                        File.WriteAllBytes(file.Key, file.Value);
                    }
                }
            }
        }
    }
}
