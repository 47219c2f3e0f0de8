namespace Tests.Jobs.Project
{
    using System;
    using System.IO;
    using System.Reflection;

    using global::ModelService;
    using global::ModelService.Component.Motion;
    using global::ModelService.Component.Motion.Import;
    using global::ModelService.Component.Project;
    using global::ModelService.Component.Unit;
    using global::ModelService.Component.Welcome;
    using global::SyneRia.Extensions;
    using global::SyneRia.Globalization;
    using global::Views.Project;

    /// <summary>
    /// The steps of App.OnStartup that do not need WPF, in its order: the default project loader,
    /// ApplicationInfo, the culture table, the separator and the user data (LoadUserSetting
    /// without InitTranslate, whose TranslateExtension is a WPF converter). The language table is
    /// left out: nothing here is read in a language, and another test class loads its own.
    /// </summary>
    internal static class ProgramStart
    {
        private static bool started;

        internal static string BaseDirectory => AppDomain.CurrentDomain.BaseDirectory;

        internal static void Run()
        {
            if (started)
            {
                return;
            }

            PrepareMono();

            DefalutProjectLoader.Initialize();
            ApplicationInfo.Initialize(m => DefalutProjectLoader.GetInitialMotorCondition(m), m => DefalutProjectLoader.GetInitialDriveCondition(m));
            CultureData.Init();
            StringExtensions.Separator = "_@_";

            UnitUtility.Initialize(UserSettingInfo.UnitInfo.SelectedUnitMode, UserSettingInfo.UnitInfo.UnitList);
            WelcomeUtility.WelcomeSetting = UserSettingInfo.WelcomeSetting;
            ProjectSettingUtilty.InitProjectSetting = UserSettingInfo.ProjectSetting;
            MotionPointLoaderUtility.MotionImportSettings = UserSettingInfo.MotionImportSettings;
            SectionListUtility.SectionListColumnSettings = UserSettingInfo.SectionListColumnSettings;

            SectionManager.GetProfileSection = (sectionType, speedUnitType, massUnitType, trustUnitType) =>
                ApplicationInfo.InitialSectionsForEachUnit.GetInitSection(sectionType, speedUnitType, massUnitType, trustUnitType);
            started = true;
        }

        /// <summary>
        /// Under Mono the test domain's base directory has no trailing separator, which the
        /// program's paths (BaseDirectory + @"System\") expect, and the assemblies run from a
        /// shadow copy, where the key library beside them is not found.
        /// </summary>
        private static void PrepareMono()
        {
            if (!BaseDirectory.EndsWith("/") && !BaseDirectory.EndsWith("\\"))
            {
                var setup = (AppDomainSetup)typeof(AppDomain)
                    .GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(AppDomain.CurrentDomain);
                setup.ApplicationBase = BaseDirectory + Path.DirectorySeparatorChar;
            }

            var keyLibrary = Path.Combine(BaseDirectory, "libUtility64.so");
            var shadow = Path.Combine(Path.GetDirectoryName(typeof(global::SyneRia.IO.CryptHelper).Assembly.Location), "libUtility64.so");
            if (File.Exists(keyLibrary) && !File.Exists(shadow))
            {
                File.Copy(keyLibrary, shadow);
            }
        }
    }
}
