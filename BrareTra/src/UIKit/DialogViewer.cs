using System.Windows;

namespace BrareTra.UIKit
{
    /// <summary>
    /// Base of modal dialogs: shows the given view owned by the given window.
    /// </summary>
    /// <typeparam name="TView">The dialog window.</typeparam>
    public abstract class DialogViewer<TView>
        where TView : Window
    {
        private readonly TView view;

        protected DialogViewer(Window owner, TView view)
        {
            this.view = view;
            this.view.Owner = owner;
            this.view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// Shows the view modally and returns its DialogResult once it has closed.
        /// </summary>
        public bool? ShowDialog() => this.view.ShowDialog();
    }
}
