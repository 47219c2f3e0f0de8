namespace Tests.Jobs.Output
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    using global::ModelService;
    using global::ModelService.Component;
    using global::Tests.Jobs.Project;
    using global::Views.Project;

    using Xunit;

    /// <summary>
    /// Context help (J37): the help pane shows Help\&lt;culture&gt;\&lt;help id&gt;.xaml of the item it
    /// is given (HelpViewer.View.Description), with en-US as the fall-back.
    /// </summary>
    [Collection("ModelService")]
    public class HelpTests
    {
        [Fact]
        public void EveryMechanismAndShapeHasItsHelpPage()
        {
            ProgramStart.Run();

            // The mechanism step shows the selected mechanism's help, the inertia input support
            // the current shape's.
            var items = ApplicationInfo.LoadMechanismNames.Select(name => (IHelp)DefalutProjectLoader.GetInitialLoadMechanism(name))
                .Concat(ApplicationInfo.Inertias);
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "en-US");
            var section = XName.Get("Section", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");

            Assert.Equal(21, items.Count());
            foreach (var id in items.Select(item => item.HelpId).Concat(new[] { "HelpNotFound" }))
            {
                Assert.Equal(section, XDocument.Load(Path.Combine(folder, id + ".xaml")).Root.Name);
            }
        }
    }
}
