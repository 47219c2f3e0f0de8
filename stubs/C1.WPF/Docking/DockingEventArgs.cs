// Stand-in for ComponentOne (C1.WPF.Docking): a plain stand-in.
using System;
using System.Windows;

namespace C1.WPF.Docking
{
    /// <summary>
    /// A tab control's dock mode changed to NewValue.
    /// </summary>
    public class ItemDockModeChangedEventArgs : EventArgs
    {
        public ItemDockModeChangedEventArgs(C1DockTabControl tabControl, DockMode newValue)
        {
            TabControl = tabControl;
            NewValue = newValue;
        }

        public C1DockTabControl TabControl { get; }

        public DockMode NewValue { get; }
    }

    /// <summary>
    /// The docking guides about to be shown for Target; each part can be switched off.
    /// </summary>
    public class PickerLoadingEventArgs : EventArgs
    {
        public PickerLoadingEventArgs(FrameworkElement target)
        {
            Target = target;
        }

        public FrameworkElement Target { get; }

        public bool ShowLeftInnerPart { get; set; } = true;

        public bool ShowTopInnerPart { get; set; } = true;

        public bool ShowRightInnerPart { get; set; } = true;

        public bool ShowBottomInnerPart { get; set; } = true;

        public bool ShowLeftOuterPart { get; set; } = true;

        public bool ShowTopOuterPart { get; set; } = true;

        public bool ShowRightOuterPart { get; set; } = true;

        public bool ShowBottomOuterPart { get; set; } = true;
    }
}
