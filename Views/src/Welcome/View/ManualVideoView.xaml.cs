/*
 * Welcome page that plays the manual videos. It exposes two string dependency properties for video
 * paths. When BasicMoviePath changes to a non-empty value, a media item is added to the
 * mpOperationMovie player, titled with the translated basic-operation description and pointing at
 * that path.
 */
using System;
using System.Windows;                                   //!< アプリケーション
using System.Windows.Controls;                          //!< コントロール

using C1.WPF.MediaPlayer;                               //!< 動画プレイヤーで使用
using SyneRia.Localization;                               //!< Translater
using BrareTra.Controls;                                //!< MUSBGroupBox

namespace Views.Welcome.View
{
    /// <summary>
    /// ManualVideoView.xaml の相互作用ロジック
    /// </summary>
    public partial class ManualVideoView : UserControl
    {
        /// <summary>
        /// ManualVideoViewの新規インスタンス
        /// </summary>
        public ManualVideoView()
        {
            // InitializeComponent creates mpOperationMovie, which must exist before any path
            // change reaches the callback that adds items to it.
            this.InitializeComponent();
        }

        /// <summary>
        /// 基本操作動画のパスを所有する依存プロパティです。
        /// </summary>
        public static readonly DependencyProperty BasicMoviePathProperty
            = DependencyProperty.Register("BasicMoviePath", typeof(string), typeof(ManualVideoView),
                new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnBasicMoviePathChanged)));

        /// <summary>
        /// 基本操作動画のパスを取得、または設定します。
        /// </summary>
        public string BasicMoviePath
        {
            get
            {
                return this.GetValue(ManualVideoView.BasicMoviePathProperty) as string;
            }
            set
            {
                // SetValue triggers OnBasicMoviePathChanged only when the effective value actually
                // changes. Setting the same path again adds nothing.
                this.SetValue(ManualVideoView.BasicMoviePathProperty, value);
            }
        }

        /// <summary>
        /// 基本操作動画のパスの変更を通知するメソッドです。
        /// </summary>
        /// <param name="d">通知オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private static void OnBasicMoviePathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered with ManualVideoView as its owner, so d is that control.
            var manualVideoView = d as ManualVideoView;
            var moviePath = e.NewValue as string;
            // A null or empty path adds nothing. Each non-empty change appends another item rather
            // than replacing the list; for example, setting two different paths in turn leaves two
            // items in the player.
            if (!string.IsNullOrEmpty(moviePath))
            {
                manualVideoView.mpOperationMovie.Items.Add(new C1MediaItem(){Title = Translater.Translate("BasicOperationDescription"), MediaSource = new Uri(moviePath)});
            }
        }

        /// <summary>
        /// グループ選択動画のパスを所有する依存プロパティです。
        /// </summary>
        public static readonly DependencyProperty GroupMoviePathProperty
                     = DependencyProperty.Register("GroupMoviePath", typeof(string), typeof(ManualVideoView),
                         new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnGroupMoviePathChanged)));

        /// <summary>
        /// グループ選択動画のパスを取得、または設定します。
        /// </summary>
        public string GroupMoviePath
        {
            get
            {
                return this.GetValue(ManualVideoView.GroupMoviePathProperty) as string;
            }
            set
            {
                this.SetValue(ManualVideoView.GroupMoviePathProperty, value);
            }
        }

        /// <summary>
        /// グループ選択操作動画のパスの変更を通知するメソッドです。
        /// </summary>
        /// <param name="d">通知オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private static void OnGroupMoviePathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
