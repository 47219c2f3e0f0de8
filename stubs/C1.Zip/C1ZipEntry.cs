// Stand-in for ComponentOne (C1.C1Zip): a working replacement handing on to
// System.IO.Compression. One entry of a C1ZipFile.
using System.IO;

namespace C1.C1Zip
{
    /// <summary>
    /// An entry of a zip archive, named by its path inside the archive.
    /// </summary>
    public class C1ZipEntry
    {
        private readonly C1ZipFile _owner;

        internal C1ZipEntry(C1ZipFile owner, string fileName)
        {
            _owner = owner;
            FileName = fileName;
        }

        /// <summary>
        /// The entry's path inside the archive, with '/' between folders.
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// Opens the entry's uncompressed content for reading. The content is copied out, so
        /// the stream stays usable whatever happens to the archive afterwards.
        /// </summary>
        public Stream OpenReader()
        {
            return _owner.ReadEntry(FileName);
        }
    }
}
