// Stand-in for ComponentOne (C1.WPF): a plain stand-in deriving from the WPF Expander.
using System.Windows.Controls;

namespace C1.WPF
{
    /// <summary>
    /// An expander.
    /// </summary>
    public class C1Expander : Expander
    {
    }
}
