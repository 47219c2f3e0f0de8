using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace BrareTra
{
    /// <summary>
    /// Keeps the modeless child windows (<see cref="IModelessWindow"/>) of the application: one
    /// window per type, hidden while their owner is minimized and closed with it.
    /// </summary>
    public static class WindowManager
    {
        /// <summary>
        /// Children hidden by ChangeChildrenVisibility, by the name of the owner that hid them.
        /// </summary>
        private static readonly IDictionary<string, List<Window>> hiddenChildren = new Dictionary<string, List<Window>>();

        /// <summary>
        /// The application whose windows are managed; set once at startup.
        /// </summary>
        public static Application App { get; set; }

        private static IEnumerable<Window> Children
            => App.Windows.OfType<Window>().Where(w => w is IModelessWindow).ToArray();

        /// <summary>
        /// Brings an open window of type T to the front, restoring it when minimized; only when
        /// none is open a new one is created and shown, owned by owner when one is given.
        /// </summary>
        public static void ShowOrActivate<T>(Func<T> create, Window owner = null)
            where T : Window
        {
            var window = App.Windows.OfType<T>().FirstOrDefault();
            if (window == null)
            {
                window = create();
                if (owner != null)
                {
                    window.Owner = owner;
                }

                window.Show();
            }
            else
            {
                if (window.WindowState == WindowState.Minimized)
                {
                    window.WindowState = WindowState.Normal;
                }

                window.Activate();
            }
        }

        /// <summary>
        /// With hide true, hides the visible child windows and keeps them under ownerName; with
        /// hide false, shows again the children ownerName hid that are still open.
        /// </summary>
        public static void ChangeChildrenVisibility(string ownerName, bool hide)
        {
            if (hide)
            {
                var visibleChildren = Children.Where(w => w.IsVisible).ToList();
                visibleChildren.ForEach(w => w.Hide());

                if (!hiddenChildren.ContainsKey(ownerName))
                {
                    hiddenChildren[ownerName] = new List<Window>();
                }

                hiddenChildren[ownerName].AddRange(visibleChildren);
            }
            else if (hiddenChildren.TryGetValue(ownerName, out var hidden))
            {
                hiddenChildren.Remove(ownerName);
                var open = Children.ToList();
                hidden.Where(w => open.Contains(w)).ToList().ForEach(w => w.Show());
            }
        }

        /// <summary>
        /// Closes every child window, hidden ones included.
        /// </summary>
        public static void CloseChildren()
        {
            hiddenChildren.Clear();
            Children.ToList().ForEach(w => w.Close());
        }
    }
}
