using GalaSoft.MvvmLight.Messaging;
using System;

namespace BrareTra.UIKit
{
    /// <summary>
    /// Sends alert requests to whoever registered for <see cref="AlertMessage"/> on
    /// <see cref="Default"/>. The actions are the answers of the alert buttons, in button order.
    /// </summary>
    public static class AlertMessenger
    {
        /// <summary>
        /// The messenger the alerts go through; it is apart from Messenger.Default.
        /// </summary>
        public static IMessenger Default { get; } = new Messenger();

        public static void Show(int alertNo, params Action<string>[] commands)
            => Show(alertNo, string.Empty, string.Empty, commands);

        public static void Show(int alertNo, string sysMessage, params Action<string>[] commands)
            => Show(alertNo, sysMessage, string.Empty, commands);

        /// <summary>
        /// Sends the alert. Nothing is shown when no one has registered for alerts.
        /// </summary>
        public static void Show(int alertNo, string sysMessage, string option, params Action<string>[] commands)
            => Default.Send(new AlertMessage(alertNo, sysMessage, option, commands));

        /// <summary>
        /// An alert named by an enum member; the member's value is the alert number.
        /// </summary>
        public static void Show(Enum alertId, params Action<string>[] commands)
            => Show(Convert.ToInt32(alertId), commands);

        public static void Show(Enum alertId, string sysMessage, params Action<string>[] commands)
            => Show(Convert.ToInt32(alertId), sysMessage, commands);

        public static void Show(Enum alertId, string sysMessage, string option, params Action<string>[] commands)
            => Show(Convert.ToInt32(alertId), sysMessage, option, commands);
    }
}
