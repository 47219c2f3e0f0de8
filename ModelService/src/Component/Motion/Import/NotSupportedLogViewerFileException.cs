/*
 * Exception derived from MApplicationException that LogViewerFileDefinition throws when a header
 * row-number cell is not an integer; its three constructors pass their arguments to the base.
 */
using System;
using ModelService.Exceptions;

namespace ModelService.Component.Motion.Import
{
    public class NotSupportedLogViewerFileException : MApplicationException
    {
        public NotSupportedLogViewerFileException()
        {
        }

        public NotSupportedLogViewerFileException(string message) : base(message)
        {
        }

        public NotSupportedLogViewerFileException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
