namespace Tests.Jobs.Input
{
    using System.Linq;

    using GalaSoft.MvvmLight.Messaging;

    using global::ModelService;
    using global::ModelService.Component;
    using global::ModelService.Component.InputSupport;
    using global::SyneRia.Extensions.Object;
    using global::Views.InputSupport.ViewModel;
    using global::Views.Mechanism.ViewModel;

    using Xunit;

    /// <summary>
    /// The inertia input support (J15): the button of an inertia item sends its manager, which
    /// the main window shows in the dialog (InputSupportView.Show with InputSupportViewModel);
    /// the shapes added there give the total that Apply writes into the item.
    /// </summary>
    [Collection("ModelService")]
    public class InputSupportTests
    {
        static InputSupportManager Open(Element element)
        {
            InputSupportManager sent = null;
            var mainWindow = new object();
            Messenger.Default.Register<InputSupportManager>(mainWindow, m => sent = m);
            element.InputSupportCommand.Execute(null);
            Messenger.Default.Unregister(mainWindow);
            return sent;
        }

        static Element Item(InertiaAbs shape, string symbol)
            => shape.Specifications.SelectMany(g => g.Elements).OfType<Element>()
                .Concat(shape.Specifications.SelectMany(g => g.Elements).OfType<ElementCollection>().SelectMany(c => c.Elements))
                .Single(e => e.Symbol.ToString() == symbol);

        [Fact]
        public void CylinderGivesItsInertiaToTheItem()
        {
            var axis = new InputAxis("RotaryTable");
            var step = new MechanismViewModel("RotaryTable");
            step.Initialize(axis.Setting);
            var other = step.SelectedLoadMechanism["JOL"];
            var manager = Open(other);
            Assert.Same(other.InputSupportManager, manager);
            var dialog = new InputSupportViewModel(manager, axis.Setting, new Messenger());
            var closed = false;
            dialog.Messenger.Register<string>(this, typeof(InputSupportViewModel), _ => closed = true);

            dialog.AddCommand.Execute("SolidCylinder");
            Item(manager.CurrentInertia, "D").ValueProvider.DisplayValue = "100";
            dialog.ApplyCommand.Execute(null);

            // Steel 7850 kg/m³, 100 mm across and 100 mm long: W = π/4·0.1²·0.1·7850 = 6.16538 kg,
            // J = W·D²/8 = 0.00770672 kg·m² = 77.0672 kg·cm², shown rounded up at three decimals
            // and applied as shown.
            Assert.Equal("77.068", manager.TotalInertiaMoment.ValueProvider.DisplayValue);
            Assert.Equal(0.0077068m, other.StandardValue.Value);
            Assert.True(closed);

            // Saved and opened again, the item keeps its shape.
            var opened = step.Copy();
            opened.Initialize(axis.Setting);
            var shape = Assert.Single(opened.SelectedLoadMechanism["JOL"].InputSupportManager.InputSupportData.InertiaList);
            Assert.Equal(0.1m, Item(shape, "D").StandardValue.Value);
        }

        [Fact]
        public void NinthShapeIsRefusedAndClosingWithoutApplyingDiscardsTheShapes()
        {
            var axis = new InputAxis("GenericRotary");
            var step = new MechanismViewModel("GenericRotary");
            step.Initialize(axis.Setting);
            var load = step.SelectedLoadMechanism["JL"];
            var dialog = new InputSupportViewModel(Open(load), axis.Setting, new Messenger());

            var alerts = InputAxis.Answering(0, () =>
            {
                foreach (var i in Enumerable.Range(0, 9))
                {
                    dialog.AddCommand.Execute("Disk");
                }
            });

            Assert.Equal(new[] { (int)AlertNo.CannotAddShape }, alerts);
            Assert.Equal(8, dialog.SupportContent.InputSupportData.InertiaList.Count);

            // "Discard the changes?" - yes.
            alerts = InputAxis.Answering(0, () => Assert.True(dialog.CloseConfirmCommand()));

            Assert.Equal(new[] { (int)AlertNo.ConfirmInputSupportCancel }, alerts);
            Assert.Empty(load.InputSupportManager.InputSupportData.InertiaList);
        }
    }
}
