namespace Tests.Jobs.Output
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;

    using global::ModelService;
    using global::ModelService.Component;
    using global::ModelService.Component.Transmission;
    using global::Tests.Jobs.Project;
    using global::Views.HelpViewer.View;
    using global::Views.Project;

    using Xunit;

    /// <summary>
    /// Context help (J37): the help pane shows Help\&lt;culture&gt;\&lt;help id&gt;.xaml of the item it
    /// is given (HelpViewer.View.Description, which finds the page through HelpFile), with en-US
    /// as the fall-back. Description is a FlowDocument Section (PresentationFramework), so the
    /// test asks HelpFile for the page and reads it as Description would.
    /// </summary>
    [Collection("ModelService")]
    public class HelpTests
    {
        [Fact]
        public void EveryMechanismShapeAndTransmissionItemFindsItsHelpPage_DescriptionNeedsWpf()
        {
            ProgramStart.Run();

            // The mechanism step shows the selected mechanism's help, the inertia input support
            // the current shape's, the transmission step the item being entered (IElementHelp).
            var transmission = new TransmissionManager("BallScrew");
            var elements = typeof(TransmissionDataAbs).GetProperty("Elements", BindingFlags.Instance | BindingFlags.NonPublic);
            var items = new List<object>();
            foreach (var type in ApplicationInfo.TransmissionNamesWithoutMotorData)
            {
                transmission.Add((TransmissionType)Enum.Parse(typeof(TransmissionType), type));
                items.AddRange((IEnumerable<Element>)elements.GetValue(transmission.SelectedTransmission));
            }
            Assert.Equal(16, items.Count);
            Assert.All(items, item => Assert.IsAssignableFrom<IElementHelp>(item));
            items.AddRange(ApplicationInfo.LoadMechanismNames.Select(name => DefalutProjectLoader.GetInitialLoadMechanism(name)));
            items.AddRange(ApplicationInfo.Inertias);

            var section = XName.Get("Section", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
            var notFound = HelpFile.GetPath("ja-JP", "HELP_Unknown.xaml");
            Assert.Equal(section, XDocument.Load(notFound).Root.Name);
            foreach (IHelp item in items)
            {
                // Under ja-JP the English page stands in.
                var page = HelpFile.GetPath("ja-JP", item.HelpId + ".xaml");
                Assert.NotEqual(notFound, page);
                Assert.Equal(section, XDocument.Load(page).Root.Name);
            }
        }
    }
}
