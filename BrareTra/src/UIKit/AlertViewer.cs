using SyneRia.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace BrareTra.UIKit
{
    /// <summary>
    /// Shows one alert of the alert table as a modal <see cref="AlertView"/> and runs the action
    /// of the button chosen.
    /// </summary>
    public class AlertViewer
    {
        private readonly Window owner;
        private readonly AlertInfo info;
        private readonly string sysMessage;
        private readonly string option;

        public AlertViewer(Window owner, AlertInfo info, string sysMessage, string option)
        {
            this.owner = owner;
            this.info = info;
            this.sysMessage = sysMessage;
            this.option = option;
        }

        /// <summary>
        /// Blocks until the alert is closed, then runs the action at the chosen button's index with
        /// that button's key. Closing the window without a button counts as the last button. An
        /// entry without buttons shows a single "OK" button. Buttons without an action only close.
        /// </summary>
        public void Show(Action<string>[] commands)
        {
            var keys = this.info.Buttons != null && this.info.Buttons.Any()
                ? this.info.Buttons
                : new List<string> { "OK" };

            var message = Translate(this.info.Message + this.option);
            if (!string.IsNullOrEmpty(this.sysMessage))
            {
                message += Environment.NewLine + Environment.NewLine + this.sysMessage;
            }

            var view = new AlertView(this.owner, Translate(this.info.Title), message, this.info.Icon, keys.Select(Translate).ToList());
            view.ShowDialog();

            var chosen = view.ChosenIndex < 0 ? keys.Count - 1 : view.ChosenIndex;
            if (commands != null && chosen < commands.Length)
            {
                commands[chosen]?.Invoke(keys[chosen]);
            }
        }

        /// <summary>
        /// Without a translator installed, the key itself is shown.
        /// </summary>
        private static string Translate(string key)
            => string.IsNullOrEmpty(key) ? string.Empty : Translater.Translate(key) ?? key;
    }
}
