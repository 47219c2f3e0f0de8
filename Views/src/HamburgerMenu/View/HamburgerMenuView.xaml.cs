/*
 * Code-behind for the hamburger menu. When the mouse leaves the control it unchecks
 * HamburgerButton, which the code's own comment treats as closing the menu.
 */
using System.Windows.Input;

namespace Views.HamburgerMenu.View
{
    /// <summary>
    /// HamburgerMenuView.xaml の相互作用ロジック
    /// </summary>
    public partial class HamburgerMenuView
    {
        public HamburgerMenuView()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            //ハンバーガーメニュー外にいるなら閉じる
            HamburgerButton.IsChecked = false;
        }
    }
}
