// Stand-in for ComponentOne (C1.WPF): a plain stand-in deriving from the WPF TextBox.
using System.Windows.Controls;

namespace C1.WPF
{
    /// <summary>
    /// A text box; C1Text is its text.
    /// </summary>
    public class C1TextBoxBase : TextBox
    {
        public string C1Text
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}
