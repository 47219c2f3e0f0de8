// Stand-in for ComponentOne (C1.WPF.FlexViewer): a plain stand-in deriving from Control. It shows
// nothing of the document it is given.
using System.Windows.Controls;
using C1.WPF.Document;

namespace C1.WPF.FlexViewer
{
    /// <summary>
    /// A document viewer showing DocumentSource.
    /// </summary>
    public class C1FlexViewer : Control
    {
        public C1PdfDocumentSource DocumentSource { get; set; }
    }
}
