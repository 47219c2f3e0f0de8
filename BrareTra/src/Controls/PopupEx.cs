/*
 * While open, listens to cursor queries on the placement target and nudges HorizontalOffset there
 * and back each time. The handler is attached on open and removed on close.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BrareTra.Controls
{
    public class PopupEx : Popup
    {
        protected override void OnOpened(EventArgs e)
        {
            this.PlacementTarget.QueryCursor += this.PlacementTarget_QueryCursor;
            base.OnOpened(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            this.PlacementTarget.QueryCursor -= this.PlacementTarget_QueryCursor;
            base.OnClosed(e);
        }

        void PlacementTarget_QueryCursor(object sender, QueryCursorEventArgs e)
        {
            // Each change makes the popup recompute its position; the two cancel out, up to
            // floating-point rounding.
            this.HorizontalOffset += 0.1;
            this.HorizontalOffset += -0.1;
        }
    }
}
