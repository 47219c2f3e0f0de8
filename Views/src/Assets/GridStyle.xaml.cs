/*
 * Code-behind for GridStyle that only loads the markup through InitializeComponent and adds no
 * behaviour.
 */
using BrareTra.Controls;
using BrareTra.Extensions;
using BrareTra.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;

namespace Views.Assets
{
    /// <summary>
    /// GridStyle.xaml の相互作用ロジック
    /// </summary>
    public partial class GridStyle
    {
        public GridStyle() : base()
        {
            InitializeComponent();
        }
    }
}
