/*
 * A flow-document Section that fills its Blocks with help content read from a XAML file chosen by
 * HelpId and the current UI culture. A change to HelpId, or the language-change callback given to
 * the TranslationSwitcher in the constructor, runs UpdateContent. UpdateContent asks GetContent
 * for the section and puts it in place of the old Blocks. GetContent caches each parsed section
 * per culture-and-file key, so a file is read at most once per instance. A failed load is cached
 * as a section holding one empty paragraph.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using BrareTra.Localization;

namespace Views.HelpViewer.View
{
    /// <summary>
    /// Help情報を書くためのクラス
    /// </summary>
    /// <remarks>
    /// Xamlでの使用方法
    ///     <view:Description
    ///         HelpId="HelpId"/>
    /// 
    /// 要るフォルダ、ファイル構成
    ///  Debugフォルドの下
    ///      ＼Help
    ///          ＼Language
    ///              ＼Description
    ///                  ＼HelpId.xaml
    ///   ・HelpIdは上の使用方法のHelpId
    /// </remarks>
    public class Description : Section
    {
        #region HelpId

        /// <summary>
        /// The default is an empty string, and HelpIdChanged does not run for the default value, so
        /// no content is loaded until HelpId is actually assigned.
        /// </summary>
        public static readonly DependencyProperty HelpIdProperty =
            DependencyProperty.Register(
                "HelpId",
                typeof(string),
                typeof(Description),
                new FrameworkPropertyMetadata(string.Empty, HelpIdChanged));

        /// <summary>
        /// Section.Blocksに表示するHelpRouteDataができるIdに
        /// 設定してください
        /// </summary>
        public string HelpId
        {
            get { return (string)GetValue(HelpIdProperty); }
            set { SetValue(HelpIdProperty, value); }
        }

        /// <summary>
        /// HelpIdが変更された処理
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void HelpIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var helpRoute = d as Description;

            if (helpRoute != null)
                helpRoute.UpdateContent();
        }

        #endregion

        #region Language

        /// <summary>
        /// 言語変更のときに処理が走るように
        /// </summary>
        private TranslationSwitcher languageChangedReceiver;

        public Description()
        {
            // Passing UpdateContent as the callback makes a language change reload the section for
            // the new CurrentUICulture, using the cache when that culture was loaded before.
            languageChangedReceiver = new TranslationSwitcher(UpdateContent);
        }

        #endregion

        /// <summary>
        /// 読み込んだparagraphを格納
        /// </summary>
        private Dictionary<string, Section> contents = new Dictionary<string, Section>();

        /// <summary>
        /// helpの内容を更新する
        /// </summary>
        private void UpdateContent()
        {
            var section = GetContent(CultureInfo.CurrentUICulture.Name, HelpId + ".xaml");

            // Clearing first keeps exactly one section in Blocks no matter how often the help id
            // or language changes.
            this.Blocks.Clear();
            this.Blocks.Add(section);
        }

        /// <summary>
        /// helpの内容を持ってくる
        /// </summary>
        /// <param name="cultureName">読み込みに使う文化環境</param>
        /// <param name="fileName">helpもファイル名</param>
        /// <returns></returns>
        private Section GetContent(string cultureName, string fileName)
        {
            // Culture and file name together form the cache key, e.g. culture "ja-JP" with HelpId
            // "Gear" gives "ja-JP_Gear.xaml".
            var key = cultureName + "_" + fileName;

            //すでに読み込んだことがあるなら
            if (contents.ContainsKey(key))
            {
                // A cached section is returned as-is, so repeated requests share one instance.
                return contents[key];
            }
            else
            {
                // Created before the try so the catch block has a section to add the placeholder
                // paragraph to.
                Section helpContent = new Section();

                try
                {
                    string path = HelpFile.GetPath(cultureName, fileName);

                    string helpText = File.ReadAllText(path);
                    helpContent = XamlReader.Parse(helpText) as Section;
                }
                catch
                {
                    //フォルダ、ファイルの読み込みに失敗したら空のものを返す
                    Paragraph helpNotFound = new Paragraph();
                    // The empty paragraph stands in for missing help, so the view shows a blank
                    // section instead of failing.
                    helpContent.Blocks.Add(helpNotFound);
                }

                // Failures are cached too, so a missing or broken file is not retried for this key
                // while the instance lives.
                contents.Add(key, helpContent);

                return helpContent;
            }
        }
    }
}
