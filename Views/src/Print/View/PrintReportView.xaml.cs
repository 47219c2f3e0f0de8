/*
 * Print preview page that renders the report layout to a PDF, shows it in the viewer and sends it
 * to a printer or a file. The constructor fills the printer combo box. Each time the view becomes
 * visible, IndicatorAction subscribes to the print settings, binds the layout and renders once;
 * when it is hidden, the same method unsubscribes and releases the document. A settings change
 * only sets selectionUpdated and disables printing. The next LayoutUpdated pass then reloads the
 * document at idle priority, and that reload enables printing again when the PDF has pages.
 */
using C1.WPF;
using C1.WPF.Document;
using C1.WPF.FlexViewer;
using C1.WPF.Pdf;
using GalaSoft.MvvmLight.CommandWpf;
using ModelService;
using SyneRia.Extensions;
using BrareTra;
using BrareTra.Controls;
using BrareTra.C1Controls;
using BrareTra.Extensions;
using BrareTra.UIKit;
using BrareTraService;
using BrareTraService.Component;
using Sprache;
using Views.MainFrame.ViewModel;
using Views.Project;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;

namespace Views.Print.View
{
    public partial class PrintReportView
    {
        #region 定数 ==============================================================

        /// <summary>
        /// Name of the extra combo entry appended after the installed printers; btnPrint_Click
        /// compares the selected name with it to save a file instead of printing.
        /// </summary>
        private const string PRINT_TO_PDF = "Motorizer Print to PDF";

        #endregion ================================================================

        #region 変数 ==============================================================
        
        /// <summary>
        /// activeになったぐらいで描画させないためのフラグ
        /// Check操作、SelectionChanged操作を行った時だけ処理させる
        /// </summary>
        private bool selectionUpdated;

        /// <summary>
        /// Created anew on every show and disposed on every hide; the viewer displays it.
        /// </summary>
        private C1PdfDocumentSource documentSource;

        /// <summary>
        /// Last PDF built by LoadDocument; it is saved directly when the PDF entry is chosen.
        /// </summary>
        private C1PdfDocument pdf;

        #endregion ================================================================

        #region プロパティ =========================================================

        private MPrinters mfprinters = new MPrinters();

        #endregion ================================================================

        #region コンストラクタ =====================================================

        public PrintReportView()
        {
            this.InitializeComponent();
            Header = "PrintIndicatorMessage";
            this.SetPrinters();
        }

        /// <summary>
        /// Installed printers come first and the PDF entry last. With no printers, index 0 is the
        /// PDF entry, so it becomes the selection.
        /// </summary>
        private void SetPrinters()
        {
            mfprinters.List.ForEach(item => cbPrinter.Items.Add(item));
            cbPrinter.Items.Add(new MPrinter(PRINT_TO_PDF));
            cbPrinter.SelectedItem = mfprinters.Selected;
            if (!mfprinters.List.Any())
            {
                cbPrinter.SelectedIndex = 0;
            }
        }

        #endregion ================================================================

        #region 基本処理 ===========================================================

        /// <summary>
        /// Runs for both showing and hiding; IsVisible chooses which branch.
        /// </summary>
        protected override void IndicatorAction()
        {
            if (IsVisible)
            {
                this.LayoutUpdated += DocumentUpdate;

                // 設定を共有するためなどの理由でインスタンス破棄をしないため
                var tmp = Application.Current.MainWindow.DataContext as MainFrameViewModel;
                tmp.Project.PrintSetting = UserSettingInfo.PrintSetting;
                // Each handler is removed before it is added, so showing the view again does not
                // subscribe twice to any of the four objects.
                tmp.Project.PrintSetting.PropertyChanged -= OnPropertyChanged;
                tmp.Project.PrintSetting.PropertyChanged += OnPropertyChanged;
                tmp.Project.PrintSetting.DestinationInfo.PropertyChanged -= OnPropertyChanged;
                tmp.Project.PrintSetting.DestinationInfo.PropertyChanged += OnPropertyChanged;
                tmp.Project.PrintSetting.SenderInfo.PropertyChanged -= OnPropertyChanged;
                tmp.Project.PrintSetting.SenderInfo.PropertyChanged += OnPropertyChanged;
                tmp.Project.PrintSetting.SelectReportType.PropertyChanged -= OnPropertyChanged;
                tmp.Project.PrintSetting.SelectReportType.PropertyChanged += OnPropertyChanged;

                ReportLayout.SetBinding(ContentControl.ContentProperty, new Binding() { Source = tmp });

                // A fresh source is needed because the hide branch disposes the previous one.
                this.documentSource = new C1PdfDocumentSource();
                this.LoadDocument();
                // Focus is queued at Loaded priority so it happens after the button is laid out.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() => btnPrint.Focus()));
            }
            else
            {
                // Detaches the four handlers and the layout hook added when the view was shown,
                // then releases the content, viewer source and PDF.
                var tmp = Application.Current.MainWindow.DataContext as MainFrameViewModel;
                tmp.Project.PrintSetting.SelectReportType.PropertyChanged -= OnPropertyChanged;
                tmp.Project.PrintSetting.SenderInfo.PropertyChanged -= OnPropertyChanged;
                tmp.Project.PrintSetting.DestinationInfo.PropertyChanged -= OnPropertyChanged;
                tmp.Project.PrintSetting.PropertyChanged -= OnPropertyChanged;

                this.LayoutUpdated -= DocumentUpdate;

                var chartItems = ReportLayout.GetChildren().Where(c => c is LightChartControl);
                if (chartItems.Any())
                {
                    chartItems.ForEach(chart => ((LightChartControl)chart).ChartSetting = null);
                }

                ReportLayout.Content = null;
                viewer.DocumentSource = null;
                this.documentSource.ClearContent();
                this.documentSource.Dispose();
                this.pdf.Clear();
            }
        }

        /// <summary>
        /// Any setting change marks the preview stale and blocks printing until DocumentUpdate
        /// reloads it.
        /// </summary>
        private void OnPropertyChanged(object s, PropertyChangedEventArgs e)
        {
            selectionUpdated = true;
            btnPrint.IsEnabled = false;
        }


        private void ClosePrintView(object sender, ExecutedRoutedEventArgs e)
        {
            var mainFrameViewModel = Application.Current.MainWindow.DataContext as MainFrameViewModel;
            mainFrameViewModel.Print();
        }

        /// <summary>
        /// Any exception in either branch, including a failed save or print, shows the same
        /// NoPrinterToOutput alert with an empty callback.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            var selected = (MPrinter)cbPrinter.SelectedItem;
            try
            {
                if (selected.Name == PRINT_TO_PDF)
                {
                    var dialog = new SaveFileDialog();
                    dialog.Filter = @"(*.pdf)|*.pdf";
                    // Cancelling the dialog saves nothing.
                    if (dialog.ShowDialog() == true)
                    {
                        this.pdf.Save(dialog.FileName);
                    }
                }
                else
                {
                    var opt = new C1PrintOptions();
                    opt.PrintQueue = selected.PrintQueue;
                    opt.OutputRange = OutputRange.All;

                    // One print job per copy: nbCopies 3 calls Print three times; a value of 0
                    // prints nothing.
                    for (int i = 0; i < nbCopies.Value; i++)
                    {
                        this.documentSource.Print(opt);
                    }
                }
            }
            catch
            {
                AlertMessenger.Show(AlertType.NoPrinterToOutput, message => { });
            }
        }
        
        private void hyperlink_Click(object sender, RoutedEventArgs e)
        {
            var mainWindow = Application.Current.MainWindow;
            PrinterDialog.ShowProperties(mainWindow, (PrintQueue)(MPrinter)cbPrinter.SelectedItem);
        }
        
        
        /// <summary>
        /// Called on show, on each checkbox click and on stale layout passes. UpdateLayout comes
        /// first so pending visual changes are measured before the layout is captured.
        /// </summary>
        public void LoadDocument()
        {
            // Apply changes to the visual tree before converting to Pdf
            // https://docs.microsoft.com/en-us/dotnet/api/system.windows.uielement.updatelayout?view=netframework-4.7.2
            this.ReportLayout.UpdateLayout();
            
            // ReportModel -> Pdf
            this.pdf = C1DocumentForProject.GetPdfDocument(this.ReportLayout);

            // Pdf -> DocumentSource
            if (this.pdf.Pages.Count == 0)
            {
                // An empty document leaves nothing to print, so the button stays disabled.
                this.btnPrint.IsEnabled = false;
                this.documentSource.ClearContent();
            }
            else
            {
                this.btnPrint.IsEnabled = true;
                using (var stream = new MemoryStream())
                {
                    this.pdf.Save(stream);
                    // Save leaves the stream at its end, so it is rewound before LoadFromStream
                    // reads it.
                    stream.Position = 0;
                    this.documentSource.LoadFromStream(stream);
                    this.viewer.DocumentSource = this.documentSource;
                }
            }
        }
        
        
        // ロードすると余計な描画が走るので表示されてから更新する
        private void DocumentUpdate(object sender, EventArgs e)
        {
            // LayoutUpdated fires often. The work is queued at idle priority and reloads only when
            // a change set the flag. The flag is cleared after LoadDocument, so callbacks queued
            // by that reload's own layout pass find it false.
            this.Dispatcher.InvokeAsync(() =>
            {
                if (selectionUpdated)
                {
                    this.LoadDocument();
                    this.selectionUpdated = false;
                }
            }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }
        
        /// <summary>
        /// With Ctrl alone, every key except C, X and V is swallowed: Ctrl+P is blocked and Ctrl+C
        /// passes. Any combination holding both Ctrl and Shift is always swallowed, for example
        /// Ctrl+Shift+C. The first test needs exactly Ctrl, so Ctrl+Alt+P is not blocked by it.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (e.Key != Key.C && e.Key != Key.X && e.Key != Key.V)
                {
                    e.Handled = true;
                }
            }
            
            if ((Keyboard.Modifiers & ModifierKeys.Shift) > 0 
                && (Keyboard.Modifiers & ModifierKeys.Control) > 0)
            {
                e.Handled = true;
            }
        }

        #endregion ================================================================
    }
}
