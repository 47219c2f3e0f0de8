// Stand-in for ComponentOne (C1.C1Zip.ZLib): a working replacement handing on to
// System.IO.Compression. Thrown where an archive cannot be read as a zip archive.
using System;

namespace C1.C1Zip.ZLib
{
    /// <summary>
    /// The archive data is not a readable zip archive.
    /// </summary>
    public class ZStreamException : SystemException
    {
        public ZStreamException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
