namespace Tests.Jobs.Input
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using GalaSoft.MvvmLight.Messaging;

    using global::BrareTra.UIKit;
    using global::ModelService.Calculation;
    using global::ModelService.Component.Project;

    /// <summary>
    /// The axis setting of a new single-axis project (ProjectSettingUtilty), made after the
    /// program's start-up steps; the calculation events the step view models send on the axis
    /// messenger, as MAxis receives them; and the alerts they show, answered as in the alert window.
    /// </summary>
    internal sealed class InputAxis
    {
        internal InputAxis(string mechanism)
        {
            Tests.Jobs.Project.ProgramStart.Run();
            var project = ProjectSettingUtilty.CreteInitProjectSetting();
            var projectMessenger = new Messenger();
            var group = project.CreateInitGroupSetting(projectMessenger, 1, "Group", MultiAxisType.None);
            Setting = project.CreateInitAxisSetting(projectMessenger, 1, "Axis", group, mechanism);
            Messenger.Register<CalculationEvent>(this, Events.Add);
        }

        internal MAxisSetting Setting { get; }

        /// <summary>The axis messenger the step view models are given (SizingModel.SetMessengerInstance).</summary>
        internal IMessenger Messenger { get; } = new Messenger();

        internal List<CalculationEvent> Events { get; } = new List<CalculationEvent>();

        /// <summary>
        /// Runs the action while answering every alert it shows with the button of the given index,
        /// and returns the alert numbers.
        /// </summary>
        internal static List<int> Answering(int button, Action action)
        {
            var shown = new List<int>();
            var recipient = new object();
            AlertMessenger.Default.Register<AlertMessage>(recipient, m =>
            {
                shown.Add(m.AlertNo);
                m.Commands.ElementAt(button)(string.Empty);
            });
            try
            {
                action();
            }
            finally
            {
                AlertMessenger.Default.Unregister(recipient);
            }
            return shown;
        }
    }
}
