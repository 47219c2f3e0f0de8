/*
 * Builds a modal alert window from code alone: an optional system icon and a wrapped message above
 * a right-aligned row of buttons, one per caption in the given order. Each button's click handler
 * writes its position into ChosenIndex and closes the window, so callers read ChosenIndex after
 * ShowDialog returns. CreateIcon turns the AlertIcon value into a WPF image from the matching
 * Windows system icon, or into no image.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BrareTra.UIKit
{
    /// <summary>
    /// The alert window: an icon, the message and one button per caption. A button closes the
    /// window and records its index in <see cref="ChosenIndex"/>.
    /// </summary>
    public class AlertView : Window
    {
        public AlertView(Window owner, string title, string message, AlertIcon icon, IList<string> buttonCaptions)
        {
            this.Owner = owner;
            this.Title = title;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            this.ShowInTaskbar = false;
            // CenterOwner has nothing to center on without an owner, so a null owner centers the
            // window on the screen instead.
            this.WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;

            var buttons = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(12, 0, 12, 12),
            };
            for (int i = 0; i < buttonCaptions.Count; i++)
            {
                // A for loop shares one variable across iterations, so without this copy every
                // handler would read i after the loop, which is buttonCaptions.Count.
                var index = i;
                // Enter presses the first button and Escape the last; with a single caption that
                // button takes both roles.
                var button = new Button
                {
                    Content = buttonCaptions[i],
                    MinWidth = 80,
                    Margin = new Thickness(6, 0, 0, 0),
                    IsDefault = i == 0,
                    IsCancel = i == buttonCaptions.Count - 1,
                };
                button.Click += (s, e) =>
                {
                    this.ChosenIndex = index;
                    this.Close();
                };
                buttons.Children.Add(button);
            }

            var body = new DockPanel { Margin = new Thickness(12) };
            var image = CreateIcon(icon);
            // For an icon value that gets no image, the message fills the body alone.
            if (image != null)
            {
                var iconImage = new Image { Source = image, Width = 32, Height = 32, Margin = new Thickness(0, 0, 12, 0), VerticalAlignment = VerticalAlignment.Top };
                DockPanel.SetDock(iconImage, Dock.Left);
                body.Children.Add(iconImage);
            }
            body.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 480, VerticalAlignment = VerticalAlignment.Center });

            var root = new DockPanel();
            // The buttons are docked before the body is added because the DockPanel's last child
            // fills the space that remains.
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(body);
            this.Content = root;
        }

        /// <summary>
        /// Index of the button pressed; -1 while none was pressed, also after closing the window
        /// without a button.
        /// </summary>
        public int ChosenIndex { get; private set; } = -1;

        private static ImageSource CreateIcon(AlertIcon icon)
        {
            System.Drawing.Icon systemIcon;
            switch (icon)
            {
                case AlertIcon.Information:
                    systemIcon = System.Drawing.SystemIcons.Information;
                    break;
                case AlertIcon.Question:
                    systemIcon = System.Drawing.SystemIcons.Question;
                    break;
                case AlertIcon.Warning:
                    systemIcon = System.Drawing.SystemIcons.Warning;
                    break;
                case AlertIcon.Error:
                    systemIcon = System.Drawing.SystemIcons.Error;
                    break;
                default:
                    return null;
            }

            // Int32Rect.Empty converts the whole icon rather than a part of it.
            return Imaging.CreateBitmapSourceFromHIcon(systemIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
