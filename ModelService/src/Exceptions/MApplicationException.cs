/*
 * Base exception for application errors, with the usual three constructors and a static factory.
 */
using System;

namespace ModelService.Exceptions
{
    /// <summary>
    /// アプリケーションで発生した例外の基底クラス
    /// </summary>
    public class MApplicationException : Exception
    {
        public MApplicationException()
        {
        }

        public MApplicationException(string message)
            : base(message)
        {
        }

        public MApplicationException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// The new exception is returned typed only as Exception, so a caller that needs its own
        /// members must cast.
        /// </summary>
        public static Exception Create(string message, Exception inner)
        {
            return new MApplicationException(message, inner);
        }
    }
}
