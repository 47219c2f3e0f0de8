/*
 * Shows the shared progress indicator over the application's active window while an action runs on
 * the calling thread. Initialize must run first: without it, or with no open windows, ShowStandby
 * returns without running the action at all.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace BrareTra.Controls
{
    public static class IndicatorController
    {
        private static ProgressIndicator _indicator;

        public static string DefaultHeader { get; private set; }

        public static void Initialize()
        {
            _indicator = new ProgressIndicator();
            DefaultHeader = _indicator.Header;
        }

        public static void ShowStandby(Action action, string header = "", int waitSecond = 0)
        {
            if (_indicator == null)
                return;
            var windows = Application.Current.Windows.OfType<Window>();
            if (!windows.Any())
                return;
            // Prefers the active window, else the first; the indicator is sized to cover it in
            // screen coordinates.
            var active = windows.Any(w => w.IsActive)
                ? windows.Single(w => w.IsActive)
                : windows.First();
            _indicator.ActualSize = new Rect(active.PointToScreen(new Point()), new Size(active.ActualWidth, active.ActualHeight));

            if (!string.IsNullOrEmpty(header) && header != DefaultHeader)
                _indicator.Header = header;
            var sw = new Stopwatch();
            sw.Start();
            // Polls in the background until waitSecond is reached, then shows the indicator. Once
            // the action ends the stopwatch stops and the loop exits, so it exits without showing
            // anything if the action finishes first.
            Task.Run(() => { while (sw.IsRunning) { if (sw.Elapsed.Seconds >= waitSecond) { _indicator.Activate(); return; } } });
            action.Invoke();
            sw.Stop();
            System.Threading.Thread.Sleep(100);
            _indicator.Deactivate();
            // Restores the default header so a custom one applies only to this call.
            _indicator.Header = DefaultHeader;
        }
    }
}
