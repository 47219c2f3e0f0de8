/*
 * Shows a dialog title. Setting the Title dependency property wraps the new text in a read-only
 * TitleCaption and makes it the DataContext of TitleTextBlock, so the markup reads the text from
 * that object rather than from the control. Changes flow one way only, from Title to the text
 * block.
 */
using BrareTraService.Component;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Views.Assets
{
    /// <summary>
    /// DialogTitle.xaml の相互作用ロジック
    /// </summary>
    public partial class DialogTitle : UserControl
    {
        #region DependencyProperty
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(DialogTitle), new PropertyMetadata(null, OnExpanderStyleChanged));
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DialogTitle()
        {
            InitializeComponent();
        }

        /// <summary>
        /// タイトル
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        #region OnChange - Title
        /// <summary>
        /// タイトルが変化したときに通知される
        /// </summary>
        /// <param name="obj">ダイアログタイトル</param>
        /// <param name="args">イベント引数</param>
        static void OnExpanderStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // A null new value fails this pattern test, so clearing Title leaves the previous
            // caption showing.
            if (args.NewValue is string newVal)
            {
                var expSize = obj as DialogTitle;
                expSize.TitleTextBlock.DataContext = new TitleCaption(newVal);
            }
        }
        #endregion
    }

    /// <summary>
    /// Immutable holder whose text is fixed when it is constructed.
    /// </summary>
    public class TitleCaption
    {
        string _title;

        public TitleCaption(string title)
        {
            _title = title;
        }

        public string Title { get { return _title; } }
    }
}
