using System;
using System.Collections.Generic;

namespace BrareTra.UIKit
{
    /// <summary>
    /// An alert request sent through <see cref="AlertMessenger"/>.
    /// </summary>
    public class AlertMessage
    {
        public AlertMessage(int alertNo, string sysMessage, string option, IEnumerable<Action<string>> commands)
        {
            this.AlertNo = alertNo;
            this.SysMessage = sysMessage;
            this.Option = option;
            this.Commands = commands;
        }

        /// <summary>Number of the alert, a key of the alert table.</summary>
        public int AlertNo { get; }

        /// <summary>System text shown below the alert message; empty for none.</summary>
        public string SysMessage { get; }

        /// <summary>Translation arguments appended to the message key, such as "`@Key".</summary>
        public string Option { get; }

        /// <summary>One action per alert button, in button order.</summary>
        public IEnumerable<Action<string>> Commands { get; }
    }
}
