/*
 * Holds the project file path given on the command line at startup. SetArgs keeps the first
 * argument only if a file exists at that path; otherwise ProjectFile stays null, and
 * IsProjectFileBoot reports false.
 */
using System.IO;

namespace Views.Common
{
    /// <summary>
    /// アプリケーション起動時に設定値が格納される静的クラス
    /// </summary>
    public static class AppStoreData
    {
        /// <summary>
        /// プロジェクトファイル
        /// </summary>
        public static string ProjectFile { get; private set; }

        /// <summary>
        /// プロジェクトファイルからブートされたかどうか
        /// </summary>
        public static bool IsProjectFileBoot
        {
            get { return ProjectFile != null; }
        }

        /// <summary>
        /// 起動時の引数を設定する
        /// </summary>
        public static void SetArgs(string[] args)
        {
            // Any further arguments are ignored, and an empty array leaves ProjectFile null
            // without checking the file system.
            ProjectFile = args.Length > 0 ? ExistsFilePath(args[0]) : null;
        }

        // 実在するファイルパスを返す
        #region static method

        private static string ExistsFilePath(string path)
        {
            return File.Exists(path) ? path : null;
        }

        #endregion
    }
}
