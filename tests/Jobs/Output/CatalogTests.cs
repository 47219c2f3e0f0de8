namespace Tests.Jobs.Output
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reflection;

    using GalaSoft.MvvmLight.Messaging;

    using global::BrareTra.Resource;
    using global::BrareTraService.Localization;
    using global::ModelService;
    using global::ModelService.Component.Catalog;
    using global::ModelService.Component.MModel;
    using global::ModelService.Component.MotorDriveSelection;
    using global::ModelService.Component.Project;
    using global::Tests.Jobs.Project;
    using global::Views.Catalog.ViewModel;

    using Xunit;

    /// <summary>
    /// The motor catalogue (J33): the tree CatalogViewModel builds for the current axis, and the
    /// catalogue tables of a series chosen in it.
    /// </summary>
    [Collection("ModelService")]
    public class CatalogTests
    {
        [Fact]
        public void CatalogueTreeListsTheSampleSeriesWithTheirTables()
        {
            ProgramStart.Run();
            var project = ProjectSettingUtilty.CreteInitProjectSetting();
            var group = project.CreateInitGroupSetting(new Messenger(), 1, "Group1", MultiAxisType.None);
            var axis = project.CreateInitAxisSetting(group.ProjectMessenger, 1, "Axis1", group, "BallScrew");

            // CatalogViewModel.CreateMotorCatalogTree, servo branch. The view model itself needs a
            // project with an axis, which cannot be built where WPF does not run (its selection
            // managers filter through CollectionViewSource), so the test hands the axis's
            // collections to the node builder the view model uses.
            var secretModelNames = MotorSelectionManager.GetSecretModelNames(UserSettingInfo.ValidFuncList.ValidFuncName.Select(f => f.SecretFunctionCode).ToArray());
            var servo = ApplicationInfo.GetServoMotorCollection(axis.SelectedMechanismName, axis.GroupCategory, secretModelNames).Where(c => !c.IsCustomDataSheet);
            var build = typeof(CatalogViewModel).GetMethod("CreateMotorTypeNodes", BindingFlags.NonPublic | BindingFlags.Static);
            var tree = ((IEnumerable<ICatalogNode>)build.Invoke(null, new object[] { servo })).ToArray();

            var motorType = Assert.Single(tree);
            Assert.Equal("{0}`@RotaryServoMotors", motorType.NodeName);
            Assert.Equal(new[] { "XM-K {0}`@Series", "XM-S {0}`@Series" }, motorType.Children.Select(n => n.NodeName));
            var leaf = (CatalogNode)Assert.Single(motorType.Children.First().Children);
            Assert.Equal("XM-K 3000r/min ({0}：AC200V)`@PowerSupplyVoltage", leaf.NodeName);

            // The series' motors side by side, one column each.
            var output = leaf.Catalog.MotorCatalogTable.Rows.Cast<DataRow>().Single(r => (string)r[0] == "RatedOutput");
            Assert.Equal(new object[] { "RatedOutput", "RatedOutput", "[kW]", "0.05", "0.1", "0.2", "0.4", "0.75" }, output.ItemArray);

            // The view shows every cell through the language table (loc:Translate): label keys
            // and texts with arguments are translated, the values stay as they are.
            Languages.Initialize();
            Func<object, string> shown = cell => TranslateKeyFormter.TranslateArgumentFormat((string)cell, false, MultiLanguageManager.GetString);
            Assert.Equal(new[] { "Rated output", "Rated output", "[kW]", "0.05" }, output.ItemArray.Take(4).Select(shown));
            var temperature = leaf.Catalog.MotorCatalogTable.Rows.Cast<DataRow>().Single(r => (string)r[0] == "CATALOG_AmbientTemperature");
            Assert.Equal("Ambient temperature", shown(temperature[0]));
            Assert.Equal("0℃ ~ 40℃", shown(temperature[3]));
        }
    }
}
