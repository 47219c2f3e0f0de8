/*
 * Converts a WPF report layout into a C1 PDF document, with a centered "page X of Y" footer under
 * a rule on every page. GetPdfDocument hands off to CreatePdf. CreatePdf sets the shared static
 * output rectangle and subscribes OnDrawingElement, then builds the pages through
 * CreateDocumentVisualTree: the front pages come from OutputFrontPage, and the chart detail pages
 * from OutputHeaderLine plus OutputPageWithChart. The footers are drawn only after all pages
 * exist, and the handler is then unsubscribed. While DrawElement runs, OnDrawingElement intercepts
 * text boxes, check boxes, combo boxes and text blocks, drawing them itself or adjusting them
 * first.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Linq;
using SyneRia;
using BrareTra.C1Controls;
using BrareTra.Extensions;
using Views.MainFrame.ViewModel;
using C1.WPF.Pdf;
using BrareTra.Localization;


namespace Views.Print
{
    /// <summary>
    /// C1DocumentLibraryを参考に作成されたロジッククラス
    /// かつReportLayoutからドキュメントツリー生成のために必要なメソッド群を集約したクラス
    /// </summary>
    public static class C1DocumentForProject
    {
        /// <summary>
        /// PDFドキュメントを生成する
        /// </summary>
        /// <param name="content">UIelementとなるReportLayoutユーザーコントロール</param>
        /// <returns>生成されたPDFドキュメント</returns>
        public static C1PdfDocument GetPdfDocument(FrameworkElement content)
        {
            var rtn = CreatePdf(content);
            return rtn;
        }

        /// <summary>
        /// PDFドキュメントを生成するロジック
        /// </summary>
        /// <param name="content">PDF変換を行いたいUIElement</param>
        /// <returns>生成されたPDFドキュメント</returns>
        private static C1PdfDocument CreatePdf(FrameworkElement content)
        {
            // The page list is emptied so that the only pages are the ones added later by NewPage,
            // which the footer loop then counts and numbers.
            var c1PdfDocument = new C1PdfDocument();
            c1PdfDocument.Clear();
            c1PdfDocument.Pages.Clear();

            //index.xamlのtextblockに残り数が出力されてしまわないよう余白を調整
            rcOutputRangeOfPage = c1PdfDocument.PageRectangle.Inflate(-60, -30, 30);

            // DrawingElement event is used for Application specific tag nodes
            c1PdfDocument.DrawingElement += OnDrawingElement;
            // Embedding the fonts lets the text in the PDF render with the same font on machines
            // that lack it, and best compression keeps the file size down.
            c1PdfDocument.FontType = PdfFontType.Embedded;
            c1PdfDocument.Compression = CompressionLevel.BestCompression;

            // If the content is not Visible, no pages are created and an empty document is
            // returned.
            if (content.Visibility == Visibility.Visible)
            {
                CreateDocumentVisualTree(c1PdfDocument, content); // XAML想定
                // The footer uses the system message font in 10pt bold, centered horizontally and
                // anchored to the bottom of its rectangle.
                var footerFont = new Font(SystemFontsName, 10, PdfFontStyle.Bold);
                var footerFormat = new StringFormat
                {
                    Alignment = HorizontalAlignment.Center,
                    LineAlignment = VerticalAlignment.Bottom
                };
                // This loop runs after every page has been created, so Pages.Count is the final
                // total; with five pages, the second one is labelled "page 2 of 5".
                for (var pageIndex = 0; pageIndex < c1PdfDocument.Pages.Count; pageIndex++)
                {
                    // Setting CurrentPage redirects the DrawLine and DrawString calls below onto
                    // page pageIndex.
                    c1PdfDocument.CurrentPage = pageIndex;

                    // output page number
                    var text = string.Format("page {0} of {1}", pageIndex + 1, c1PdfDocument.Pages.Count);
                    // The footer rule is inset 60 units from the left and right edges and sits 40
                    // units above the bottom of the page.
                    c1PdfDocument.DrawLine(new C1.WPF.Pdf.Pen(Colors.Black, 1), c1PdfDocument.PageRectangle.Left + 60, c1PdfDocument.PageRectangle.Bottom - 40, c1PdfDocument.PageRectangle.Right - 60, c1PdfDocument.PageRectangle.Bottom - 40);
                    // Inflate(-60, -16, 0) shrinks the page by 60 on each side and 16 at the top
                    // and bottom, so the bottom-aligned text ends 16 units above the page edge,
                    // below the rule at 40.
                    c1PdfDocument.DrawString(text, footerFont, Colors.Black, c1PdfDocument.PageRectangle.Inflate(-60, -16, 0), footerFormat);

                }
            }

            // Unsubscribing here means later DrawElement calls on the returned document are no
            // longer intercepted by the static handler.
            c1PdfDocument.DrawingElement -= OnDrawingElement;
            return c1PdfDocument;
        }

        /// <summary>
        /// 印刷したい内容のツリーを作成する
        /// ページ数分作成
        /// grp/axのリストを取るが、axで出力時groupが取れなくなる点に注意
        /// </summary>
        /// <param name="pdf">PDF出力を行うPdfドキュメント</param>
        /// <param name="targetElement">PDF出力を行うReport</param>
        private static void CreateDocumentVisualTree(C1PdfDocument pdf, FrameworkElement targetElement)
        {
            //Reportlayout
            Panel reportLayout = targetElement.GetChildFirst<Panel>();

            // The front pages are emitted first, so they always come before the chart detail pages
            // added in the loop below.
            OutputFrontPage(pdf, reportLayout);
            MainFrameViewModel vm = targetElement.DataContext as MainFrameViewModel;

            //選定結果詳細・モーションパターンが選択されていれば
            if (vm.Project.PrintSetting.SelectReportType.IsSelectResultDetail || vm.Project.PrintSetting.SelectReportType.IsSelectMotionPattern)
            {
                //「Report」の画面一覧から、目的のページのみ(モーションパターン・選定結果詳細・グループ選定結果詳細)をListにおこす
                var pages = reportLayout.Children[5].GetChildren().OfType< ContentControl >().Where(content => content.Name.Contains("output") && content.Visibility == Visibility.Visible);

                //ページのループ（ここが対象のページのみとなっている）
                foreach (var page in pages)
                {
                    // ページの開始
                    pdf.NewPage();
                    // Each detail page gets its top rule before its content, and both are drawn
                    // onto the page just created by NewPage.
                    OutputHeaderLine(pdf);
                    OutputPageWithChart(pdf, page);
                }
            }

        }

        /// <summary>
        /// 表紙を作成する
        /// </summary>
        /// <param name="pdf">PDFを格納するPdfドキュメント</param>
        /// <param name="reportLayout">論理ツリーから作成されたReportLayoutのUserControl</param>
        /// <remarks> 現状 10※5+200 を超えると線が表示されない </remarks>
        private static void OutputFrontPage(C1PdfDocument pdf, Panel reportLayout)
        {
            var vm = (MainFrameViewModel)reportLayout.DataContext;
            // FrontPageFirst (stackpanel)
            var frontPageFirst = reportLayout.GetChildFirst<Panel>();
            // When the first front panel is hidden, none of the front pages are emitted, including
            // the second through fifth.
            if (frontPageFirst.Visibility == Visibility.Visible)
            {
                // 表紙index.xamlのleftgridにあたる基本情報などが格納されているStackPanel部分
                pdf.NewPage();
                // Stretch.None draws the panel at its natural size, top-centered in
                // rcOutputRangeOfPage, so content that overflows that rectangle is not scaled
                // down.
                pdf.DrawElement(frontPageFirst, rcOutputRangeOfPage, ContentAlignment.TopCenter, Stretch.None);

                //表紙index.xamlに沿って
                // FrontPageSecond （軸ごとのアンプの概算サイズから駆動方式まで）
                var frontPageSecond = reportLayout.Children[1].GetChildFirst<ItemsControl>();
                // Children[1] to Children[4] are read by position in the layout. Each of these
                // pages is added only when the matching PrintSourceForFrontPage collection on the
                // view model has at least one item, and the same pattern repeats for the third,
                // fourth and fifth pages.
                if (vm.PrintSourceForFrontPage2.Any())
                {
                    pdf.NewPage();
                    pdf.DrawElement(frontPageSecond, rcOutputRangeOfPage, ContentAlignment.TopCenter, Stretch.None);
                } 

                // FrontPageThird（軸ごとのアンプの選定結果から結合方式の選択結果まで）
                var frontPageThird = reportLayout.Children[2].GetChildFirst<ItemsControl>();
                if (vm.PrintSourceForFrontPage3.Any())
                {
                    pdf.NewPage();
                    pdf.DrawElement(frontPageThird, rcOutputRangeOfPage, ContentAlignment.TopCenter, Stretch.None);
                } 

                // FrontPageFourth（モータ慣性モーメントからダイナミックブレーキの選択結果まで）
                var frontPageFourth = reportLayout.Children[3].GetChildFirst<ItemsControl>();
                if (vm.PrintSourceForFrontPage4.Any())
                {
                    pdf.NewPage();
                    pdf.DrawElement(frontPageFourth, rcOutputRangeOfPage, ContentAlignment.TopCenter, Stretch.None);
                }

                // FrontPageFifth（画像からその他パラメータまで）
                var frontPageFifth = reportLayout.Children[4].GetChildFirst<ItemsControl>();
                if (vm.PrintSourceForFrontPage5.Any())
                {
                    pdf.NewPage();
                    pdf.DrawElement(frontPageFifth, rcOutputRangeOfPage, ContentAlignment.TopCenter, Stretch.None);
                }
            } 
        }

        /// <summary>
        /// ページの作成
        /// ここでChartを拡大して、プリントの時間をかけている
        /// </summary>
        /// <param name="pdf">PDF出力を行うPdfドキュメント</param>
        /// <param name="page">印刷したいページ</param>
        private static void OutputPageWithChart(C1PdfDocument pdf, ContentControl page)
        {
            // Finds the chart control, the inner chart named "zoomChart" in its name scope, the
            // parent StackPanel, and the Image in that panel. The chart is resized, rendered to a
            // bitmap, and placed in the Image. The chart panel is then collapsed so the page is
            // drawn with the static image instead. The page is scaled uniformly into the output
            // rectangle, and the Image source is cleared afterwards.
            LightChartControl chartPanel = page.GetChildFirst<LightChartControl>();
            C1.WPF.C1Chart.C1Chart chart = (C1.WPF.C1Chart.C1Chart)chartPanel.FindName("zoomChart");
            StackPanel stackPanel0 = chartPanel.GetParent<StackPanel>();
            Image image = stackPanel0.GetChildFirst<Image>();

            //残りの格納の仕方はpage中の各要素をPdf出力に挿入する重要な部分となる
            if (page.Name == "outputMotionPattern")
            {
                //モーションパターンのサイズ
                chart.Height = 400;
            }
            else
            {
                //反転();定格比率()のサイズ
                chart.Height = 300;
            }

            //グループ選定結果詳細のサイズ
            if (page.Name == "outputGroupResultDetail")
            {
                // Only the group result detail page is widened; other pages keep the chart's
                // current width and change only its height.
                chart.Width = 1000;
            }

            //更新
            chart.UpdateLayout();
            //stackPanelのImageに突っ込む
            //CreateBitMapで画像に変換している
            image.Source = CreateBitmap(chart);
            //chartPanelを不可視に
            chartPanel.Visibility = Visibility.Collapsed;
            //pageを更新
            page.UpdateLayout();

            //ページをPDFに描画する
            pdf.DrawElement(page, rcOutputRangeOfPage, ContentAlignment.TopLeft, Stretch.Uniform);

            //Imageを削除
            image.Source = null;
        }
        
        /// <summary>
        /// 1ページの先頭のヘッダを作成する
        /// </summary>
        /// <param name="pdf">PDF出力を行うPdfドキュメント</param>
        private static void OutputHeaderLine(C1PdfDocument pdf)
        {
            //上に線を引く()
            pdf.DrawLine(new C1.WPF.Pdf.Pen(Colors.Black, 1), pdf.PageRectangle.Left + 60, 42, pdf.PageRectangle.Right - 60, 42);
        }
        

        /// <summary>
        /// Visualに含まれている部分をビットマップデータにして返す。
        /// </summary>
        /// <param name="element">Visualを含むFrameworkElementのオブジェクト</param>
        /// <returns>生成したビットマップデータ</returns>
        private static BitmapSource CreateBitmap(FrameworkElement element)
        {
            // The size is rounded up to whole pixels, so an ActualWidth of 812.3 becomes 813 and
            // the edge of the chart is not clipped.
            int w = (int)System.Math.Ceiling(element.ActualWidth);
            int h = (int)System.Math.Ceiling(element.ActualHeight);

            // RenderTargetBitmap rejects zero dimensions, so a collapsed or unmeasured element
            // yields a 1×1 bitmap instead.
            w = w == 0 ? 1 : w;
            h = h == 0 ? 1 : h;

            // At 96 DPI one pixel equals one WPF device-independent unit, so the bitmap matches
            // the element's layout size.
            var bitmap = new RenderTargetBitmap(w, h, 96, 96, PixelFormats.Default);

            bitmap.Render(element);

            return bitmap;
        }

        /// <summary>
        /// システムフォント名
        /// </summary>
        private static string SystemFontsName
        {
            get
            {
                // Returns the family name of the system message font, which is used for the footer
                // and for the text drawn by OnDrawingElement.
                return SystemFonts.MessageFontFamily.Source;
            }
        }

        /// <summary>
        /// PDF出力範囲 表示用の文字列の領域を考慮し小さくしておく
        /// </summary> 
        private static Rect rcOutputRangeOfPage = new Rect(0, 0, 0, 0);

        /// <summary>
        /// 矩形を拡張する
        /// </summary>
        /// <param name="rc">矩形</param>
        /// <param name="dx">左右の拡張量</param>
        /// <param name="dy">上下の拡張量</param>
        /// <param name="footer">フッターを表示するスペース</param>
        /// <returns>拡張した矩形</returns>
        private static Rect Inflate(this Rect rc, double dx, double dy, double footer)
        {
            // Positive dx and dy grow the rectangle on both sides, negative values shrink it, and
            // footer also takes that much off the height. Example: Inflate(-60, -30, 30) moves X
            // right by 60 and Y down by 30, reduces Width by 120, and reduces Height by 60 + 30 =
            // 90, which leaves 30 free at the top and 60 at the bottom.
            rc.X -= dx;
            rc.Y -= dy;
            rc.Width += 2 * dx;
            rc.Height += (2 * dy) - footer;
            return rc;
        }

        /// <summary>
        /// DrawElementを生成するタイミングなどで起動する。PdfTextBox,PdfCheckBox,PdfComboBoxに対し、挿入時のTranslate等を設定する
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント引数オブジェクト。</param>
        private static void OnDrawingElement(object sender, DrawingElementEventArgs e)
        {
            C1PdfDocument doc = sender as C1PdfDocument;

            // A TextBox is replaced by its text, drawn in 9pt, right-aligned and vertically
            // centered within its bounds. Setting Handled stops the control's own visuals from
            // being drawn.
            if (e.Element is TextBox)
            {
                TextBox textbox = e.Element as TextBox;

                Font textboxFont = new Font(SystemFontsName, 9, PdfFontStyle.Regular);
                StringFormat format = new StringFormat()
                {
                    Alignment = HorizontalAlignment.Right,
                    LineAlignment = VerticalAlignment.Center
                };
                // Only empty boxes that are editable get the translated "MSG_NotSet" text in blue;
                // an empty read-only box falls through and prints its empty text.
                if (string.IsNullOrEmpty(textbox.Text) && !textbox.IsReadOnly)
                {
                    doc.DrawString(TranslateExtension.Translate?.Invoke("MSG_NotSet", false),
                        textboxFont,Colors.Blue, e.Bounds, format);
                }
                else
                {
                    doc.DrawString(textbox.Text, textboxFont, Colors.Black, e.Bounds, format);
                }
                // e.Handledを true にすると元々の TextBox 自体の出力をキャンセルできる。
                e.Handled = true;
                
            }
            else if (e.Element is CheckBox)
            {
                CheckBox checkbox = e.Element as CheckBox;
                Ellipse ellipse = checkbox.GetChildFirst<Ellipse>();

                // Only check boxes whose template contains an Ellipse are redrawn as an image; any
                // other check box is left to the default drawing.
                if (ellipse != null)
                {
                    //軸情報入力部分だけでなく、基本諸元・結合方式・回生オプションに使われている
                    double dx = e.Element.Parent.GetChildFirst<TextBlock>().ActualWidth;
                    // dx is the width of the first TextBlock under the check box's parent, and dy
                    // is the check box's left margin.
                    double dy = e.Element.Margin.Left;

                    Size itemSize = e.Element.RenderSize;
                    // The check box is rendered into a bitmap 200 pixels wide at its render
                    // height, whatever its actual width.
                    RenderTargetBitmap bitmap = new RenderTargetBitmap(200, (int)itemSize.Height, 96, 96, PixelFormats.Default);
                    bitmap.Render(e.Element);   //概ね軸情報


                    WriteableBitmap image = new WriteableBitmap(bitmap);
                    Rect rect = e.Bounds;
                    // The draw rectangle is widened to the left by dx and made dy + dx wider.
                    // Example: bounds with X=100 and Width=20, dx=50 and dy=10 give X=50 and
                    // Width=80.
                    Rect tmp = new Rect(rect.X - dx, rect.Y, rect.Width + dy + dx, rect.Height);
                    
                    doc.DrawImage(image, tmp, ContentAlignment.TopLeft, Stretch.None);
                    e.Handled = true;
                }
                
            }
            else if (e.Element is ComboBox)
            {
                ComboBox combobox = e.Element as ComboBox;
                // A disabled ComboBox is not handled; its inner TextBlock's foreground is set to
                // gray before the default drawing, and that change stays on the live control.
                if (!combobox.IsEnabled) // 「IsEnabled = false」のComboBoxの文字色をグレー表示にする
                {
                    TextBlock textblock = combobox.GetChildFirst<TextBlock>();
                    textblock.Foreground = new SolidColorBrush(SystemColors.GrayTextColor);
                }
            }
            //軸情報入力部分ばかりでなく回生出力や結合方式部分にあたる。これが起動すると、Loadの付近の見た目が元の通りになる
            else if (e.Element is TextBlock)
            {
                TextBlock textblock = e.Element as TextBlock;

                // 結合方式・回生出力・軸情報入力・格納品一覧にあたる
                if (textblock.TextWrapping != TextWrapping.NoWrap)
                {
                    // TextBlock above is used to caluculate position of checkbox,
                    // so in this block original textblock is drawn to PDF.
                    Font textblockFont = new Font(SystemFontsName, 9, PdfFontStyle.Regular);
                    // Wrapping text is redrawn in 9pt using the TextBlock's own horizontal
                    // alignment, top anchoring and a negative line spacing that tightens the
                    // lines.
                    StringFormat format = new StringFormat()
                    {
                        Alignment = textblock.HorizontalAlignment,
                        LineAlignment = VerticalAlignment.Top,
                        LineSpacing = -0.85,
                    };
                    // The foreground is cast directly to SolidColorBrush so that its single color
                    // can be passed to DrawString.
                    var color = (SolidColorBrush)textblock.Foreground;

                    // 文字の大きさ固定・他の要素が重なる問題があり下にずらす
                    Rect originalRect = e.Bounds;
                    // The rectangle moves up 2 and grows 5 taller; for example, Y=100 and
                    // Height=20 become Y=98 and Height=25.
                    Rect rect = new Rect(originalRect.X,originalRect.Y-2,originalRect.Width,originalRect.Height+5);
                    doc.DrawString(textblock.Text, textblockFont, color.Color, rect, format);
                    e.Handled = true;
                }
                else // テキストが1行で改行しないTextBlockは、縦位置を上に出力される。使われているのは、選定結果とかUnitくらい
                {

                    // A non-wrapping TextBlock is not handled; a Stretch vertical alignment is
                    // changed to Center on the live control, and the default drawing continues.
                    if (textblock.VerticalAlignment == VerticalAlignment.Stretch)
                    {
                        textblock.VerticalAlignment = VerticalAlignment.Center;
                    }
                }
            }
        }
    }
}
