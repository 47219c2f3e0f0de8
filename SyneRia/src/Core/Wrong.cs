namespace SyneRia.Core
{
    using System;

    /// <summary>
    /// Message codes that a Wrong can carry as its message id.
    /// </summary>
    public enum MessageCode
    {
        WARN = 1,
    }

    /// <summary>
    /// A failure: the exception that caused it and the message id that tells what it was.
    /// </summary>
    public class Wrong
    {
        public Wrong()
            : this(null, 0)
        {
        }

        public Wrong(Exception exception)
            : this(exception, 0)
        {
        }

        public Wrong(Exception exception, int messageId)
        {
            this.Exception = exception;
            this.MessageId = messageId;
        }

        public Wrong(Exception exception, MessageCode messageCode)
            : this(exception, (int)messageCode)
        {
        }

        public Exception Exception { get; }

        public int MessageId { get; }

        public override string ToString()
        {
            return this.Exception == null
                ? "Wrong(" + this.MessageId + ")"
                : "Wrong(" + this.MessageId + "): " + this.Exception.Message;
        }
    }
}
