/*
 * Dialog window for the welcome pages. The constructor loads the XAML and sets the window icon.
 * The static Show creates a fresh window on each call and shows it modally.
 */
using System;
using System.Threading.Tasks;                           //!< Task
using System.Windows;                                   //!< Window
using System.Windows.Controls;                          //!< udpTarget
using System.Windows.Media;                             //!< ImageSource
using System.Windows.Media.Animation;                   //!<アニメーション
using System.Windows.Threading;                         //!< DispatcherTimer
using ModelService;                                     //!< ModelService
using SyneRia;                                            //!< SyneRia
using BrareTra;
using BrareTra.Controls;                                //!< MUSBGroupBox
using BrareTra.Win32;                                   //!< API
using BrareTraService.Extensions;                       //!< API
using Views.Common;                                     //!< AppCommand
using Views.Welcome.ViewModel;
using ModelService.Component.Unit;                      //!< Unit

namespace Views.Welcome.View
{
    /// <summary>
    /// WelcomeView.xaml の相互作用ロジック
    /// </summary>
    public partial class WelcomeView
    {
        /// <summary>
        /// WelcomeViewの新規インスタンス
        /// </summary>
        /// <param name="icon">ウインドウのアイコン</param>
        public WelcomeView(ImageSource icon)
        {
            this.InitializeComponent();
            // The icon is set after InitializeComponent, so it replaces any icon assigned in XAML.
            this.Icon = icon;
        }

        /// <summary>
        /// ウエルカムビューを表示します
        /// </summary>
        /// <param name="icon">ウインドウのアイコン</param>
        public static void Show(ImageSource icon)
        {
            WelcomeView wnd = new WelcomeView(icon);
            // ShowDialog blocks the caller until the window closes, so code after Show runs only
            // once the welcome pages have been dismissed.
            wnd.ShowDialog();
        }
    }
}
