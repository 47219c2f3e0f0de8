using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrareTra.UIKit
{
    /// <summary>
    /// One entry of the alert table: translation keys of the title, the message and the buttons,
    /// and the icon shown.
    /// </summary>
    [DataContract(Namespace = "")]
    public class AlertInfo
    {
        /// <summary>Translation key of the window title.</summary>
        [DataMember(Order = 1)]
        public string Title { get; set; }

        /// <summary>Translation key of the message.</summary>
        [DataMember(Order = 2)]
        public string Message { get; set; }

        /// <summary>Icon shown beside the message.</summary>
        [DataMember(Order = 3)]
        public AlertIcon Icon { get; set; }

        /// <summary>
        /// Translation keys of the buttons, in order; button i answers with the i-th action.
        /// </summary>
        [DataMember(Order = 4)]
        public List<string> Buttons { get; set; }
    }

    /// <summary>
    /// Icon of an alert.
    /// </summary>
    public enum AlertIcon
    {
        None,
        Information,
        Question,
        Warning,
        Error,
    }
}
