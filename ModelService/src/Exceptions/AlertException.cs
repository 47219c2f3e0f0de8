/*
 * Defines the exception that tells the user about an alert by its number, carrying an option text
 * for the alert message. The exception message is the name of the alert number, and the
 * constructors that take no option text use an empty string.
 */
using System;

namespace ModelService.Exceptions
{
    /// <summary>
    /// 警告番号で利用者に知らせる例外
    /// AlertOption is the text put into the alert message (its "`"-separated arguments).
    /// </summary>
    public class AlertException : Exception
    {
        public AlertException(AlertNo alertNo)
            : this(alertNo, string.Empty)
        {
        }

        public AlertException(AlertNo alertNo, string alertOption)
            : base(alertNo.ToString())
        {
            AlertNo = alertNo;
            AlertOption = alertOption;
        }

        public AlertException(Exception innerException, AlertNo alertNo)
            : base(alertNo.ToString(), innerException)
        {
            AlertNo = alertNo;
            AlertOption = string.Empty;
        }

        public AlertNo AlertNo { get; }

        public string AlertOption { get; }

        /// <summary>
        /// 警告表示で選択できる処理（この例外ではなし）
        /// </summary>
        public virtual Action<string>[] GetCommands()
        {
            // Returns a new empty array on each call; a subclass can override this to offer
            // commands.
            return new Action<string>[0];
        }
    }
}
