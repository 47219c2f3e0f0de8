// Stand-in for ComponentOne (C1.WPF.Pdf): a working replacement handing on to PDFsharp. Drawing
// calls are kept per page and written into a new PDFsharp document at each Save. Text is drawn
// as the outlines of the WPF font's glyphs; WPF elements are drawn as bitmaps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace C1.WPF.Pdf
{
    /// <summary>
    /// A PDF document of A4 pages; all positions and sizes are in points from the page's top-left
    /// corner.
    /// </summary>
    public class C1PdfDocument
    {
        /// <summary>
        /// WPF units per point.
        /// </summary>
        private const double DipsPerPoint = 96.0 / 72.0;

        private readonly List<List<Action<XGraphics>>> _pages = new List<List<Action<XGraphics>>>();
        private int _currentPage = -1;

        public C1PdfDocument()
        {
            Pages = new PdfPageCollection(this);
        }

        /// <summary>
        /// Raised by DrawElement for each element it is about to draw.
        /// </summary>
        public event EventHandler<DrawingElementEventArgs> DrawingElement;

        public PdfPageCollection Pages { get; }

        /// <summary>
        /// The page area: A4, 595 by 842 points.
        /// </summary>
        public Rect PageRectangle => new Rect(0, 0, 595, 842);

        /// <summary>
        /// The index of the page that drawing goes to.
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            set { _currentPage = value; }
        }

        public PdfFontType FontType { get; set; }

        public CompressionLevel Compression { get; set; }

        /// <summary>
        /// Removes all pages.
        /// </summary>
        public void Clear()
        {
            _pages.Clear();
            _currentPage = -1;
        }

        /// <summary>
        /// Adds a page at the end and makes it the current page.
        /// </summary>
        public void NewPage()
        {
            _pages.Add(new List<Action<XGraphics>>());
            _currentPage = _pages.Count - 1;
        }

        /// <summary>
        /// Draws text in the rectangle, wrapped at its width and placed by the format.
        /// </summary>
        public void DrawString(string text, Font font, Color color, Rect rect, StringFormat format)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            var typeface = new Typeface(new FontFamily(font.Name), FontStyles.Normal, font.Style == PdfFontStyle.Bold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Normal);
            var formatted = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, font.Size, Brushes.Black, 1.0);
            if (rect.Width > 0)
            {
                formatted.MaxTextWidth = rect.Width;
            }
            formatted.TextAlignment = format.Alignment == HorizontalAlignment.Center ? TextAlignment.Center
                : format.Alignment == HorizontalAlignment.Right ? TextAlignment.Right
                : format.Alignment == HorizontalAlignment.Stretch ? TextAlignment.Justify
                : TextAlignment.Left;

            var y = rect.Y;
            if (format.LineAlignment == VerticalAlignment.Center)
            {
                y += (rect.Height - formatted.Height) / 2;
            }
            else if (format.LineAlignment == VerticalAlignment.Bottom)
            {
                y += rect.Height - formatted.Height;
            }

            var geometry = formatted.BuildGeometry(new Point(rect.X, y)).GetFlattenedPathGeometry();
            var fillMode = geometry.FillRule == FillRule.Nonzero ? XFillMode.Winding : XFillMode.Alternate;
            var figures = geometry.Figures
                .Select(f => new[] { f.StartPoint }
                    .Concat(f.Segments.SelectMany(s => s is PolyLineSegment p ? p.Points : s is LineSegment l ? new[] { l.Point } : Enumerable.Empty<Point>()))
                    .Select(p => new XPoint(p.X, p.Y))
                    .ToArray())
                .Where(points => points.Length > 2)
                .ToList();
            var brush = ToBrush(color);

            CurrentOperations().Add(gfx =>
            {
                var path = new XGraphicsPath { FillMode = fillMode };
                foreach (var points in figures)
                {
                    path.AddPolygon(points);
                }
                gfx.DrawPath(brush, path);
            });
        }

        /// <summary>
        /// Draws a straight line.
        /// </summary>
        public void DrawLine(Pen pen, double x1, double y1, double x2, double y2)
        {
            var xpen = new XPen(ToXColor(pen.Color), pen.Width);
            CurrentOperations().Add(gfx => gfx.DrawLine(xpen, x1, y1, x2, y2));
        }

        /// <summary>
        /// Draws the image in the rectangle, sized by stretch and placed by alignment.
        /// </summary>
        public void DrawImage(BitmapSource image, Rect rect, ContentAlignment alignment, Stretch stretch)
        {
            var size = new Size(image.Width / DipsPerPoint, image.Height / DipsPerPoint);
            AddImage(CurrentOperations(), CurrentOperations().Count, ToPng(image), Place(size, rect, alignment, stretch));
        }

        /// <summary>
        /// Draws the element as it is shown, sized by stretch and placed by alignment in the
        /// rectangle. DrawingElement is raised first for the element and each element below it;
        /// those a handler marks handled are left out, and the handler's own drawing goes over
        /// the element's picture.
        /// </summary>
        public void DrawElement(UIElement element, Rect rect, ContentAlignment alignment, Stretch stretch)
        {
            var renderSize = element.RenderSize;
            if (renderSize.Width <= 0 || renderSize.Height <= 0)
            {
                return;
            }

            var operations = CurrentOperations();
            var position = operations.Count;
            var target = Place(new Size(renderSize.Width / DipsPerPoint, renderSize.Height / DipsPerPoint), rect, alignment, stretch);
            var scaleX = target.Width / renderSize.Width;
            var scaleY = target.Height / renderSize.Height;

            var hidden = new List<UIElement>();
            RaiseDrawingElement(element, element, target, scaleX, scaleY, hidden);
            element.UpdateLayout();

            var opacities = hidden.Select(e => e.Opacity).ToList();
            hidden.ForEach(e => e.Opacity = 0);
            byte[] png;
            try
            {
                png = ToPng(RenderToBitmap(element));
            }
            finally
            {
                for (var i = 0; i < hidden.Count; i++)
                {
                    hidden[i].Opacity = opacities[i];
                }
            }

            AddImage(operations, position, png, target);
        }

        public void Save(string fileName)
        {
            using (var stream = File.Create(fileName))
            {
                Save(stream);
            }
        }

        /// <summary>
        /// Writes the PDF to the stream and leaves the stream open.
        /// </summary>
        public void Save(Stream stream)
        {
            var document = new PdfDocument();
            document.Options.CompressContentStreams = true;
            document.Options.FlateEncodeMode = PdfFlateEncodeMode.BestCompression;
            foreach (var operations in _pages)
            {
                var page = document.AddPage();
                page.Width = XUnit.FromPoint(PageRectangle.Width);
                page.Height = XUnit.FromPoint(PageRectangle.Height);
                using (var gfx = XGraphics.FromPdfPage(page))
                {
                    foreach (var operation in operations)
                    {
                        operation(gfx);
                    }
                }
            }
            document.Save(stream, false);
        }

        private List<Action<XGraphics>> CurrentOperations()
        {
            if (_currentPage < 0 || _currentPage >= _pages.Count)
            {
                NewPage();
            }
            return _pages[_currentPage];
        }

        private void RaiseDrawingElement(Visual visual, UIElement root, Rect target, double scaleX, double scaleY, List<UIElement> hidden)
        {
            if (visual is FrameworkElement element)
            {
                if (element.Visibility != Visibility.Visible)
                {
                    return;
                }
                var bounds = element.TransformToAncestor(root).TransformBounds(new Rect(element.RenderSize));
                var args = new DrawingElementEventArgs(element, new Rect(target.X + bounds.X * scaleX, target.Y + bounds.Y * scaleY, bounds.Width * scaleX, bounds.Height * scaleY));
                DrawingElement?.Invoke(this, args);
                if (args.Handled)
                {
                    hidden.Add(element);
                    return;
                }
            }
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                if (VisualTreeHelper.GetChild(visual, i) is Visual child)
                {
                    RaiseDrawingElement(child, root, target, scaleX, scaleY, hidden);
                }
            }
        }

        private static BitmapSource RenderToBitmap(UIElement element)
        {
            // Twice the screen resolution, so the picture stays sharp when printed.
            const double dpi = 192.0;
            var size = element.RenderSize;
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                context.DrawRectangle(new VisualBrush(element), null, new Rect(size));
            }
            var bitmap = new RenderTargetBitmap((int)Math.Ceiling(size.Width * dpi / 96.0), (int)Math.Ceiling(size.Height * dpi / 96.0), dpi, dpi, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            return bitmap;
        }

        private static void AddImage(List<Action<XGraphics>> operations, int position, byte[] png, Rect target)
        {
            operations.Insert(position, gfx => gfx.DrawImage(XImage.FromStream(new MemoryStream(png)), new XRect(target.X, target.Y, target.Width, target.Height)));
        }

        private static Rect Place(Size size, Rect rect, ContentAlignment alignment, Stretch stretch)
        {
            var width = size.Width;
            var height = size.Height;
            if (stretch == Stretch.Fill)
            {
                width = rect.Width;
                height = rect.Height;
            }
            else if (stretch != Stretch.None && width > 0 && height > 0)
            {
                var scale = stretch == Stretch.Uniform
                    ? Math.Min(rect.Width / width, rect.Height / height)
                    : Math.Max(rect.Width / width, rect.Height / height);
                width *= scale;
                height *= scale;
            }
            var x = alignment == ContentAlignment.TopCenter ? rect.X + (rect.Width - width) / 2 : rect.X;
            return new Rect(x, rect.Y, width, height);
        }

        private static byte[] ToPng(BitmapSource image)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }

        private static XColor ToXColor(Color color)
        {
            return XColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        private static XBrush ToBrush(Color color)
        {
            return new XSolidBrush(ToXColor(color));
        }

        internal int PageCount => _pages.Count;
    }

    /// <summary>
    /// The pages of a C1PdfDocument.
    /// </summary>
    public class PdfPageCollection
    {
        private readonly C1PdfDocument _owner;

        internal PdfPageCollection(C1PdfDocument owner)
        {
            _owner = owner;
        }

        public int Count => _owner.PageCount;

        /// <summary>
        /// Removes all pages.
        /// </summary>
        public void Clear()
        {
            _owner.Clear();
        }
    }
}
