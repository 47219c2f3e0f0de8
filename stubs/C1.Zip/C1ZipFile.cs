// Stand-in for ComponentOne (C1.C1Zip): a working replacement handing on to
// System.IO.Compression. A zip archive on disk whose entries can be added and read back in
// the order they were written.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using C1.C1Zip.ZLib;

namespace C1.C1Zip
{
    /// <summary>
    /// A zip archive file. Entries added outside a batch are written at once; inside
    /// OpenBatch/CloseBatch they are written when CloseBatch runs.
    /// </summary>
    public class C1ZipFile : IDisposable
    {
        private string _fileName;
        private ZipArchive _archive;
        private ZipArchiveMode _mode;
        private bool _batch;

        /// <summary>
        /// A zip file with no archive open yet; call Open.
        /// </summary>
        public C1ZipFile()
        {
            Entries = new C1ZipEntryCollection(this);
        }

        /// <summary>
        /// Opens the archive at fileName, creating an empty one if there is none.
        /// </summary>
        public C1ZipFile(string fileName)
            : this(fileName, false)
        {
        }

        /// <summary>
        /// Opens the archive at fileName; with create, or if there is none, an empty archive
        /// replaces whatever is there.
        /// </summary>
        public C1ZipFile(string fileName, bool create)
            : this()
        {
            if (create || !File.Exists(fileName))
            {
                using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                using (new ZipArchive(stream, ZipArchiveMode.Create))
                {
                }
                _fileName = Path.GetFullPath(fileName);
            }
            else
            {
                Open(fileName);
            }
        }

        /// <summary>
        /// The entries of the archive, in archive order.
        /// </summary>
        public C1ZipEntryCollection Entries { get; }

        /// <summary>
        /// Opens an existing archive; throws ZStreamException if it is not a zip archive.
        /// </summary>
        public void Open(string fileName)
        {
            Close();
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException("The zip file was not found.", fileName);
            }
            _fileName = Path.GetFullPath(fileName);
            GetArchive(ZipArchiveMode.Read);
        }

        /// <summary>
        /// Entries added from now on are kept until CloseBatch writes them all.
        /// </summary>
        public void OpenBatch()
        {
            _batch = true;
        }

        /// <summary>
        /// Writes the entries added since OpenBatch to the file.
        /// </summary>
        public void CloseBatch()
        {
            _batch = false;
            CloseArchive();
        }

        /// <summary>
        /// Writes pending entries and releases the file.
        /// </summary>
        public void Close()
        {
            CloseArchive();
            _batch = false;
            _fileName = null;
        }

        public void Dispose()
        {
            Close();
        }

        internal static string NormalizeName(string name)
        {
            return name.Replace('\\', '/');
        }

        internal IList<string> ReadEntryNames()
        {
            if (_fileName == null)
            {
                return new string[0];
            }
            return GetArchive(_archive == null ? ZipArchiveMode.Read : _mode).Entries.Select(e => e.FullName).ToList();
        }

        internal Stream ReadEntry(string entryName)
        {
            var entry = GetArchive(_archive == null ? ZipArchiveMode.Read : _mode).GetEntry(entryName);
            if (entry == null)
            {
                throw new FileNotFoundException("The entry is not in the zip file.", entryName);
            }
            var result = new MemoryStream();
            try
            {
                using (var stream = entry.Open())
                {
                    stream.CopyTo(result);
                }
            }
            catch (InvalidDataException ex)
            {
                throw new ZStreamException(ex.Message, ex);
            }
            result.Position = 0;
            return result;
        }

        internal void WriteEntry(Stream source, string entryName)
        {
            if (_fileName == null)
            {
                throw new InvalidOperationException("No zip file is open.");
            }
            var name = NormalizeName(entryName);
            var archive = GetArchive(ZipArchiveMode.Update);
            // A name stands for one entry: an entry added again replaces the old one.
            archive.GetEntry(name)?.Delete();
            using (var stream = archive.CreateEntry(name, CompressionLevel.Optimal).Open())
            {
                source.CopyTo(stream);
            }
            if (!_batch)
            {
                CloseArchive();
            }
        }

        private ZipArchive GetArchive(ZipArchiveMode mode)
        {
            if (_archive != null)
            {
                if (mode == _mode || mode == ZipArchiveMode.Read)
                {
                    return _archive;
                }
                CloseArchive();
            }

            var write = mode != ZipArchiveMode.Read;
            var stream = new FileStream(_fileName, FileMode.Open, write ? FileAccess.ReadWrite : FileAccess.Read, write ? FileShare.None : FileShare.Read);
            try
            {
                _archive = new ZipArchive(stream, mode);
                _mode = mode;
                return _archive;
            }
            catch (InvalidDataException ex)
            {
                stream.Dispose();
                throw new ZStreamException(ex.Message, ex);
            }
        }

        private void CloseArchive()
        {
            if (_archive != null)
            {
                _archive.Dispose();
                _archive = null;
            }
        }
    }
}
