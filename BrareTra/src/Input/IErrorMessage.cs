/*
 * Error message types for input validation: a marker type with no data, a pair of icon and message
 * keys, and a message key that always comes with the Warning icon key.
 */
namespace BrareTra.Input
{
    using System.Windows;

    /// <summary>
    /// An input error message shown for a value; the implementers carry the keys and values shown.
    /// </summary>
    public interface IErrorMessage
    {
    }

    public class BlankErrorMessage : IErrorMessage
    {
        public BlankErrorMessage()
        {
        }
    }

    public class ErrorMessage : IErrorMessage
    {
        /// <summary>
        /// Empty and RangeError both hold empty icon and message keys, and ErrorMessage does not
        /// override equality, so the two differ only by reference.
        /// </summary>
        public static readonly ErrorMessage Empty = new ErrorMessage(
            string.Empty,
            string.Empty);

        public static readonly ErrorMessage RangeError = new ErrorMessage(
            string.Empty,
            string.Empty);

        public ErrorMessage(string iconKey, string messageKey)
        {
            this.IconKey = iconKey;
            this.MessageKey = messageKey;
        }

        public string IconKey { get; private set; }
        public string MessageKey { get; private set; }
    }

    public class InvalidErrorMessage : IErrorMessage
    {
        public InvalidErrorMessage(string messageKey)
        {
            this.MessageKey = messageKey;
        }

        /// <summary>
        /// Fixed to ErrorMessageIcon.Warning, so every instance carries the key "Warning" whatever
        /// message key it gets.
        /// </summary>
        public string WarningPathKey { get; } = ErrorMessageIcon.Warning;

        public string MessageKey { get; }
    }
}
