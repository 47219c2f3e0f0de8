/*
 * Exception derived from MApplicationException with empty, message and message-plus-inner
 * constructors, each passing its arguments to the base.
 */
using System;
using ModelService.Exceptions;

namespace ModelService.Component.Motion.Import
{
    public class NotSupportedCsvFileException : MApplicationException
    {
        public NotSupportedCsvFileException()
        {
        }

        public NotSupportedCsvFileException(string message) : base(message)
        {
        }

        public NotSupportedCsvFileException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
