/*
 * Restores the docking layout: from any set of controls it picks the C1DockControl instances,
 * loads the given layout into them, then broadcasts a notification.
 */
using GalaSoft.MvvmLight.Messaging;
using BrareTra.C1Controls;
using BrareTraService.Docking;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using C1.WPF.Docking;
using SyneRia.Extensions;

namespace BrareTra.Controls
{
    public static class DockingWindowController
    {
        public static void Reset(IEnumerable<DependencyObject> allControls, DockControlSettingData initialLayout)
        {
            var dockControls = allControls.OfType<C1DockControl>();
            dockControls.LoadLayoutSetting(initialLayout);
            // Sent after the layout load, through MVVM Light's shared messenger with
            // typeof(DockingWindowController) as token, so only recipients registered with that
            // token get the empty-string message.
            Messenger.Default.Send(string.Empty, typeof(DockingWindowController));
        }
    }
}
