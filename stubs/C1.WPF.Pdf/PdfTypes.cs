// Stand-in for ComponentOne (C1.WPF.Pdf): a working replacement handing on to PDFsharp. The
// small types C1PdfDocument's drawing calls take.
using System;
using System.Windows;
using System.Windows.Media;

namespace C1.WPF.Pdf
{
    /// <summary>
    /// Weight of a font.
    /// </summary>
    public enum PdfFontStyle
    {
        Regular,
        Bold,
    }

    /// <summary>
    /// How fonts go into the PDF. The text is written as the outlines of its glyphs, so the
    /// output needs no font on the reading machine.
    /// </summary>
    public enum PdfFontType
    {
        Embedded,
    }

    /// <summary>
    /// How strongly the PDF's content is compressed.
    /// </summary>
    public enum CompressionLevel
    {
        BestCompression,
    }

    /// <summary>
    /// Where content smaller than its target rectangle is placed in it.
    /// </summary>
    public enum ContentAlignment
    {
        TopLeft,
        TopCenter,
    }

    /// <summary>
    /// A font: a WPF font family name, a size in points and a weight.
    /// </summary>
    public class Font
    {
        public Font(string name, double size, PdfFontStyle style)
        {
            Name = name;
            Size = size;
            Style = style;
        }

        public string Name { get; }

        public double Size { get; }

        public PdfFontStyle Style { get; }
    }

    /// <summary>
    /// A line colour and width in points.
    /// </summary>
    public class Pen
    {
        public Pen(Color color, double width)
        {
            Color = color;
            Width = width;
        }

        public Color Color { get; }

        public double Width { get; }
    }

    /// <summary>
    /// How text is placed in its rectangle. Lines wrap at the rectangle's width. LineSpacing is
    /// kept, but lines follow the font's own spacing.
    /// </summary>
    public class StringFormat
    {
        public HorizontalAlignment Alignment { get; set; } = HorizontalAlignment.Left;

        public VerticalAlignment LineAlignment { get; set; } = VerticalAlignment.Top;

        public double LineSpacing { get; set; }
    }

    /// <summary>
    /// An element of a tree given to DrawElement is about to be drawn within Bounds (in points on
    /// the page). Setting Handled leaves the element and its children out of the drawing.
    /// </summary>
    public class DrawingElementEventArgs : EventArgs
    {
        public DrawingElementEventArgs(FrameworkElement element, Rect bounds)
        {
            Element = element;
            Bounds = bounds;
        }

        public FrameworkElement Element { get; }

        public Rect Bounds { get; }

        public bool Handled { get; set; }
    }
}
