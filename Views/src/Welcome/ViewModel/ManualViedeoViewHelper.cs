/*
 * Builds video file paths under System\Welcome in the application's base directory, using a name
 * pattern per video type with the culture name inserted and .mp4 appended. ExistsMovieFiles
 * reports whether any of four candidate files exists: the basic and group videos under the current
 * UI culture and under the default culture. The two Get methods prefer the current culture's file
 * and otherwise return the default culture's path. Static fields initialize in declaration order,
 * so the extension must stay declared before the two name patterns that append it.
 */
using System;
using Views;                    //!< パス関連
using System.IO;
using System.Globalization;
using SyneRia.Globalization;
using SyneRia.Localization;

namespace Views.Welcome.ViewModel
{
    /// <summary>
    /// マニュアル動画画面のヘルパークラスです。
    /// </summary>
    public static class ManualViedeoViewHelper
    {
        /// <summary>
        /// 動画ファイルディレクトリのパス
        /// </summary>
        static string dirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"System\Welcome");

        /// <summary>
        /// ファイル拡張子
        /// </summary>
        private static string movieFileExtension = ".mp4";

        /// <summary>
        /// 基本操作動画ファイル名
        /// </summary>
        private static string basicMovieFileName = "BasicOperation_{0}" + movieFileExtension;

        /// <summary>
        /// グループ選択動画ファイル名
        /// </summary>
        private static string groupMovieFileName = "GroupSelection_{0}" + movieFileExtension;
        
        /// <summary>
        /// 基本操作動画のパスを取得します。
        /// </summary>
        private static Func<string, string> basicMoviePath = (culture) => Path.Combine(dirPath, string.Format(basicMovieFileName, culture));

        /// <summary>
        /// グループ選択動画のパスを取得します。
        /// </summary>
        private static Func<string, string> groupMoviePath = (culture) => Path.Combine(dirPath, string.Format(groupMovieFileName, culture));

        /// <summary>
        /// どちらかの動画ファイルが存在するかを取得します。
        /// </summary>
        public static bool ExistsMovieFiles
        {
            get
            {
                // CurrentUICulture is read on every call, so the result follows whatever UI
                // language is in effect at that moment.
                return ExistsMovieFilesInner(CultureInfo.CurrentUICulture, CultureData.DefaultCultureData.CultureInfo);
            }
        }

        /// <summary>
        /// どちらかの動画ファイルが存在するかを判定します。
        /// </summary>
        /// <param name="currentCulture">現在の言語コード</param>
        /// <param name="defaultCulture">デフォルトの言語コード</param>
        /// <returns>判定結果</returns>
        private static bool ExistsMovieFilesInner(CultureInfo currentCulture, CultureInfo defaultCulture)
        {
            // With UI culture ja-JP and default en-US, for example, the candidates are
            // BasicOperation_en-US.mp4, BasicOperation_ja-JP.mp4, GroupSelection_en-US.mp4 and
            // GroupSelection_ja-JP.mp4 in that folder.
            var defaultBasicMovePath = new FileInfo(basicMoviePath(defaultCulture.Name));
            var currentBasicMovePath = new FileInfo(basicMoviePath(currentCulture.Name));
            var defaultUnitSelectMovePath = new FileInfo(groupMoviePath(defaultCulture.Name));
            var currentUnitSelectMovePath = new FileInfo(groupMoviePath(currentCulture.Name));

            //1つでも動画ファイルがあればtrue
            return (defaultBasicMovePath.Exists || currentBasicMovePath.Exists || defaultUnitSelectMovePath.Exists)
                || currentUnitSelectMovePath.Exists;
        }

        /// <summary>
        /// 基本操作動画のパスを取得します。
        /// </summary>
        /// <param name="currentCulture">現在の言語コード</param>
        /// <param name="defaultCulture">デフォルトの言語コード</param>
        /// <returns>基本操作動画後のパス</returns>
        public static string GetBasicOperationMoviePath(CultureInfo currentCulture, CultureInfo defaultCulture)
        {
            // Only the current culture's file is checked; if it exists, its full path is returned.
            var currentMovePath = new FileInfo(basicMoviePath(currentCulture.Name));
            if (currentMovePath.Exists)
            {
                return currentMovePath.FullName;
            }
            else
            {
                // The default culture's path is returned without an existence check.
                return basicMoviePath(defaultCulture.Name);
            }
        }

        /// <summary>
        /// グループ選択動画のパスを取得します。
        /// </summary>
        /// <param name="currentCulture">現在の言語コード</param>
        /// <param name="defaultCulture">デフォルトの言語コード</param>
        /// <returns>グループ選択動画のパス</returns>
        public static string GetGroupSelectionMoviePath(CultureInfo currentCulture, CultureInfo defaultCulture)
        {
            // Same rule as the basic-operation video: the current culture's file if it exists,
            // otherwise the default culture's path, unchecked.
            var currentMovePath = new FileInfo(groupMoviePath(currentCulture.Name));
            if (currentMovePath.Exists)
            {
                return currentMovePath.FullName;
            }
            else
            {
                return groupMoviePath(defaultCulture.Name);
            }
        }

               
    }
}
