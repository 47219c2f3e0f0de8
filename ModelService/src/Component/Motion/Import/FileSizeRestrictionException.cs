/*
 * Exception derived from MApplicationException with empty, message and message-plus-inner
 * constructors, each handing its arguments to the base constructor.
 */
using System;
using ModelService.Exceptions;

namespace ModelService.Component.Motion.Import
{
    public class FileSizeRestrictionException : MApplicationException
    {
        public FileSizeRestrictionException()
        {
        }

        public FileSizeRestrictionException(string message)
            : base(message)
        {
        }

        public FileSizeRestrictionException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
