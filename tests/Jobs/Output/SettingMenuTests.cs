namespace Tests.Jobs.Output
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using GalaSoft.MvvmLight.Messaging;

    using global::BrareTra.Localization;
    using global::BrareTra.Resource;
    using global::BrareTraService.Localization;
    using global::ModelService;
    using global::ModelService.Component;
    using global::ModelService.Component.LanguageSetting;
    using global::ModelService.Component.Project;
    using global::ModelService.Component.SecretFunction;
    using global::ModelService.Component.Unit;
    using global::ModelService.Component.UnitSetting;
    using global::SyneRia.Extensions;
    using global::Tests.Jobs.Project;
    using global::Views.SettingMenu.ViewModel;
    using global::Views.UnitSetting.ViewModel;

    using Xunit;

    /// <summary>
    /// The setting menu (J34 to J36): the default unit system, the display language and the
    /// special functions, through the view models the menu binds.
    /// </summary>
    [Collection("ModelService")]
    public class SettingMenuTests
    {
        public SettingMenuTests()
        {
            ProgramStart.Run();
            Languages.Initialize();
        }

        [Fact]
        public void DefaultUnitSystemGoesToNewAxesAndIsKeptForTheNextStart()
        {
            var saved = Path.GetTempFileName();
            try
            {
                // The unit page's combo box sets the mode; its list shows the new defaults.
                UnitSettingViewModel.SelectedUnitMode = UnitMode.US;
                Assert.Equal("in", UnitSettingViewModel.UnitList.GetUnitType(UnitUtility.UnitType.Length).SystemSelectedUnit.Text);

                // A new axis takes its own copy of the defaults: it keeps inches when the default
                // changes back.
                var project = ProjectSettingUtilty.CreteInitProjectSetting();
                var messenger = new Messenger();
                var group = project.CreateInitGroupSetting(messenger, 1, "Group1", MultiAxisType.None);
                var axis = project.CreateInitAxisSetting(messenger, 1, "Axis1", group, "BallScrew");
                UnitSettingViewModel.SelectedUnitMode = UnitMode.SI;
                Assert.Equal("in", axis.AxisUnitList.GetUnitType(UnitUtility.UnitType.Length).SystemSelectedUnit.Text);

                // Saved at exit as UserSettingInfo.SaveUserSetting writes it, read at the next start.
                UnitSettingViewModel.SelectedUnitMode = UnitMode.US;
                new UnitInfo(UnitUtility.GetUnitTypes(), UnitUtility.SelectedUnitMode).Serialize(saved);
                UnitSettingViewModel.SelectedUnitMode = UnitMode.SI;
                var read = saved.DeserializeOrDefault<UnitInfo>();
                UnitUtility.Initialize(read.SelectedUnitMode, read.UnitList);
                Assert.Equal(UnitMode.US, UnitSettingViewModel.SelectedUnitMode);
                Assert.Equal("lb", UnitSettingViewModel.UnitList.GetUnitType(UnitUtility.UnitType.Mass).SystemSelectedUnit.Text);
            }
            finally
            {
                UnitUtility.SelectedUnitMode = UnitMode.SI;
                File.Delete(saved);
            }
        }

        [Fact]
        public void DisplayLanguageSwitchedInTheMenuAnswersKeysInIt()
        {
            var switches = 0;
            var help = new TranslationSwitcher(() => switches++);
            var cultures = new[] { CultureInfo.DefaultThreadCurrentUICulture, CultureInfo.DefaultThreadCurrentCulture, CultureInfo.CurrentUICulture, CultureInfo.CurrentCulture };
            try
            {
                // The shipped tables read on a machine whose list separator is ";": they are
                // comma-separated whatever the culture, and a culture without a table is answered
                // in English.
                SwitchDisplayLanguage.ChangeCurrentCulture(new CultureInfo("de-DE"));
                Languages.Initialize();
                Assert.Equal("Print", MultiLanguageManager.GetString("Print"));
                // The Japanese table has a text for every key of the English one.
                Func<string, string, IEnumerable<string>> keys = (name, culture) => CultureResource.CreateCultureResource(name, culture,
                    new FileInfo(Path.Combine(ProgramStart.BaseDirectory, "System", "Language", name + "_" + culture + ".csv")),
                    (m, e) => throw new InvalidOperationException(m, e)).Resource.Keys.OrderBy(k => k);
                Assert.Equal(keys("English", "en-US"), keys("Japanese", "ja-JP"));

                var language = new SettingMenuViewModel().SwitchDisplayLanguage;
                Assert.Equal(new[] { "en-US", "ja-JP" }, SwitchDisplayLanguage.CultureList.Select(c => c.CultureInfo.Name));
                switches = 0;

                language.SelectedCultureData = SwitchDisplayLanguage.CultureList.Last();
                Assert.Equal("ja-JP", CultureInfo.CurrentUICulture.Name);
                Assert.Equal("印刷", MultiLanguageManager.GetString("Print"));
                // A text with arguments, as the catalogue tree names a series.
                Assert.Equal("XM-K シリーズ", TranslateKeyFormter.TranslateArgumentFormat("XM-K {0}`@Series", false, MultiLanguageManager.GetString));
                Assert.Equal(1, switches);

                // Choosing the language shown does not switch again.
                language.SelectedCultureData = MultiLanguageManager.GetCultureData("ja-JP");
                Assert.Equal(1, switches);
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentUICulture = cultures[0];
                CultureInfo.DefaultThreadCurrentCulture = cultures[1];
                CultureInfo.CurrentUICulture = cultures[2];
                CultureInfo.CurrentCulture = cultures[3];
                Languages.Initialize();
                GC.KeepAlive(help);
            }
        }

        [Fact]
        public void WrongSpecialFunctionCodeIsRefused()
        {
            var before = UserSettingInfo.ValidFuncList.ValidFuncName.ToArray();
            var announced = new List<Tuple<Code, bool>>();
            var recipient = new object();
            Messenger.Default.Register<Tuple<Code, bool>>(recipient, announced.Add);
            try
            {
                var secret = new SecretFunctionManagerViewModel();
                secret.SecretFunctionVisibileControl.Execute(null);
                Assert.True(secret.SecretFunction.IsPossibleInput);

                secret.SecretFunctionSetting.Execute("12345");
                Assert.Equal(before, UserSettingInfo.ValidFuncList.ValidFuncName);
                Assert.Empty(announced);
                // The input stays open for another try.
                Assert.True(secret.SecretFunction.IsPossibleInput);
            }
            finally
            {
                Messenger.Default.Unregister(recipient);
            }
        }

        [Fact]
        public void UnlockedFunctionIsKeptForTheNextStartButRetiredOnesAreNot()
        {
            // SaveUserSetting writes every file of the user's folder; they are put back after.
            var folder = UserSettingInfo.UserSettingPath;
            var kept = Directory.GetFiles(folder).ToDictionary(f => f, File.ReadAllBytes);
            var before = UserSettingInfo.ValidFuncList.ValidFuncName.ToArray();
            try
            {
                // A function unlocked in the menu, beside one that an older version saved before
                // it was retired.
                new SecretFunctionManagerViewModel().SecretFunctionSetting.Execute(((int)Code.ProjectConverter).ToString());
                UserSettingInfo.ValidFuncList.ValidFuncName = UserSettingInfo.ValidFuncList.ValidFuncName
                    .Concat(new[] { new SecretFunctionInfo(Code.CatalogView, false) }).ToArray();
                UserSettingInfo.SaveUserSetting();

                // The next start reads the saved list.
                typeof(UserSettingInfo).GetField("_validFuncList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                var read = UserSettingInfo.ValidFuncList.ValidFuncName.Select(f => f.SecretFunctionCode);
                Assert.Contains(Code.ProjectConverter, read);
                Assert.DoesNotContain(Code.CatalogView, read);
                Assert.True(UserSettingInfo.EnableProjectConverter);
            }
            finally
            {
                UserSettingInfo.ValidFuncList.ValidFuncName = before;
                foreach (var file in Directory.GetFiles(folder).Where(f => !kept.ContainsKey(f)))
                {
                    File.Delete(file);
                }
                foreach (var file in kept)
                {
                    File.WriteAllBytes(file.Key, file.Value);
                }
            }
        }
    }
}
