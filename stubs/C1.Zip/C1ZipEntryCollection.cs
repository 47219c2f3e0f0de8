// Stand-in for ComponentOne (C1.C1Zip): a working replacement handing on to
// System.IO.Compression. The entries of a C1ZipFile, in archive order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace C1.C1Zip
{
    /// <summary>
    /// The entries of a zip archive in the order they were written.
    /// </summary>
    public class C1ZipEntryCollection : IEnumerable<C1ZipEntry>
    {
        private readonly C1ZipFile _owner;

        internal C1ZipEntryCollection(C1ZipFile owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// The entry with the given path (case-insensitive, '\' and '/' alike), or null.
        /// </summary>
        public C1ZipEntry this[string name]
        {
            get
            {
                var key = C1ZipFile.NormalizeName(name);
                return this.FirstOrDefault(e => string.Equals(e.FileName, key, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Adds a file from disk as an entry named by the file's name.
        /// </summary>
        public void Add(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
            {
                Add(stream, Path.GetFileName(fileName));
            }
        }

        /// <summary>
        /// Adds the rest of the stream as an entry with the given path.
        /// </summary>
        public void Add(Stream stream, string entryName)
        {
            _owner.WriteEntry(stream, entryName);
        }

        public IEnumerator<C1ZipEntry> GetEnumerator()
        {
            return _owner.ReadEntryNames().Select(n => new C1ZipEntry(_owner, n)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
