using System;
using System.IO;

namespace Views.HelpViewer.View
{
    /// <summary>
    /// Finds the help page that Description shows for a help id.
    /// </summary>
    internal static class HelpFile
    {
        /// <summary>
        /// Fallback order is the culture folder, then en-US, then HelpNotFound.xaml in the culture
        /// folder: under ja-JP "X.xaml" is Help\ja-JP\X.xaml, else Help\en-US\X.xaml, else
        /// Help\ja-JP\HelpNotFound.xaml.
        /// </summary>
        /// <param name="cultureName">読み込みに使う文化環境</param>
        /// <param name="fileName">helpもファイル名</param>
        internal static string GetPath(string cultureName, string fileName)
        {
            //指定した文化フォルダからhelpファイル読み込む
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Help\", cultureName, fileName);
            if (!File.Exists(path))
            {
                //それが見つからなければ英語で
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Help\", @"en-US\", fileName);
                if (!File.Exists(path))
                {
                    //それでもなかったら文化フォルダのみで「HelpNotFound」と出力
                    path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Help\", cultureName, @"HelpNotFound.xaml");
                }
            }

            return path;
        }
    }
}
