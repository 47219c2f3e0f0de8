// Stand-in for ComponentOne (C1.WPF.Document): a plain stand-in. It keeps the PDF it is given
// but can neither show nor print it.
using System;
using System.IO;
using System.Printing;

namespace C1.WPF.Document
{
    /// <summary>
    /// Which pages are printed.
    /// </summary>
    public enum OutputRange
    {
        All,
    }

    /// <summary>
    /// Where and what to print.
    /// </summary>
    public class C1PrintOptions
    {
        public PrintQueue PrintQueue { get; set; }

        public OutputRange OutputRange { get; set; }
    }

    /// <summary>
    /// A PDF document to show in a viewer and to print.
    /// </summary>
    public class C1PdfDocumentSource : IDisposable
    {
        private byte[] _content;

        /// <summary>
        /// Takes the PDF from the stream's position to its end.
        /// </summary>
        public void LoadFromStream(Stream stream)
        {
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                _content = buffer.ToArray();
            }
        }

        /// <summary>
        /// Drops the loaded PDF.
        /// </summary>
        public void ClearContent()
        {
            _content = null;
        }

        /// <summary>
        /// The stand-in cannot print a PDF, so this always throws NotSupportedException.
        /// </summary>
        public void Print(C1PrintOptions options)
        {
            throw new NotSupportedException("The stand-in PDF document source cannot print.");
        }

        public void Dispose()
        {
            ClearContent();
        }
    }
}
