/*
 * Shows a borderless, transparent window holding a C1ProgressIndicator on its own STA thread with
 * its own dispatcher loop, so it keeps running while the caller's thread is busy. Activate starts
 * that thread and blocks until the window exists. Deactivate closes the window through its
 * dispatcher, which ends the loop and the thread, and clears both fields so a later Activate can
 * start again. Set ActualSize, Header and the brush factories before Activate, since the thread
 * reads them when it builds the window.
 */
using BrareTra.Localization;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace BrareTra.Controls
{
    public class ProgressIndicator
    {
        private Window _window;
        private System.Threading.Thread _thread;

        public string Header { get; set; }
        public Rect ActualSize { get; set; }
        public Func<SolidColorBrush> Foreground { get; set; }
        public Func<SolidColorBrush> Background { get; set; }

        public ProgressIndicator()
        {
            _window = null;
            _thread = null;
            // A key passed through TranslateExtension.Translate when the window is built.
            Header = "UpdatingIndicatorMessage";
            Foreground = () => new SolidColorBrush(Colors.LightSkyBlue);
            Background = () => new SolidColorBrush(new Color() { A = 178, R = 255, G = 255, B = 255 });
        }

        public void Activate()
        {
            // While a thread exists, further calls do nothing.
            if (_thread == null)
            {
                _thread = new System.Threading.Thread(() =>
                {
                    _window = new Window()
                    {
                        AllowsTransparency = true,
                        WindowStyle = WindowStyle.None,
                        ShowInTaskbar = false,
                    };
                    _window.WindowStartupLocation = WindowStartupLocation.Manual;
                    _window.Width = ActualSize.Width;
                    _window.Height = ActualSize.Height;
                    _window.Left = ActualSize.X;
                    _window.Top = ActualSize.Y;
                    _window.Background = new SolidColorBrush() { Opacity = 0 };
                    _window.Content = new C1.WPF.C1ProgressIndicator()
                    {
                        IsActive = true,
                        Header = TranslateExtension.Translate(Header, false),
                        Foreground = Foreground(),
                        Background = Background(),
                    };
                    // Shutting the dispatcher down on close lets Dispatcher.Run return and the
                    // thread end.
                    _window.Closed += (s, e) => Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
                    _window.Show();
                    Dispatcher.Run();
                });
                _thread.SetApartmentState(System.Threading.ApartmentState.STA);
                _thread.Start();
                // Polls every 100 ms until the new thread has assigned the window.
                while (_window == null)
                    System.Threading.Thread.Sleep(100);
            }
        }

        public void Activate(ContentControl parent)
        {
            ActualSize = new Rect(parent.PointToScreen(new Point()), new Size(parent.ActualWidth, parent.ActualHeight));
            Activate();
        }

        public void Deactivate()
        {
            if (_window != null)
                _window.Dispatcher.Invoke(() => _window.Close());
            _window = null;
            _thread = null;
        }
    }
}
