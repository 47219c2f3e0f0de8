/*
 * Extension helpers that lay a ProgressIndicator over a parent control and later hide it.
 */
using System.Windows;
using BrareTra.Controls;

namespace Views.Motion.View
{
    /// <summary>
    /// <see cref="ProgressIndicator"/> の便利メソッドを提供する
    /// </summary>
    public static class MotionProgressIndicatorHelper
    {
        /// <summary>
        /// <see cref="ProgressIndicator"/> を親コントロールのサイズで表示する
        /// </summary>
        public static void ProgressIndicatorActive(this ProgressIndicator self, System.Windows.Controls.Control parentControl)
        {
            // The parent's top-left corner in screen coordinates plus its actual size gives a
            // rectangle covering exactly the parent.
            self.ActualSize = new Rect(parentControl.PointToScreen(new Point()), new Size(parentControl.ActualWidth, parentControl.ActualHeight));
            self.Activate();
        }

        /// <summary>
        /// <see cref="ProgressIndicator"/> を非表示にする
        /// </summary>
        public static void ProgressIndicatorDeactive(this ProgressIndicator self) => self?.Deactivate();
    }
}
