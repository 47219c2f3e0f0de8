using C1.WPF;
using System.Windows;

namespace BrareTra.C1Controls
{
    public static class C1TextBoxBaseHelper
    {
        /// <summary>
        /// Pushes the current value of dp on this box to its binding source on demand; nothing is
        /// pushed when dp is not bound.
        /// </summary>
        public static void UpdateSource(this C1TextBoxBase self, DependencyProperty dp)
        {
            var bindingExpression = self.GetBindingExpression(dp);
            bindingExpression?.UpdateSource();
        }
    }
}
