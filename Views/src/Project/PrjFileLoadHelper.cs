using System;
using System.IO;
using GalaSoft.MvvmLight.Messaging;
using C1.C1Zip;
using BrareTra.UIKit;
using ModelService;
using SyneRia.Extensions;

namespace Views.Project
{
    /// <summary>
    /// プロジェクトファイル読み込みの補助処理です。
    /// </summary>
    public static class PrjFileLoadHelper
    {
        /// <summary>
        /// プロジェクトファイル（zip）内のエントリを読み込みます。エントリは保存時と同じ DataContract の XML です。
        /// </summary>
        /// <typeparam name="T">読み込む型</typeparam>
        /// <param name="entry">zip のエントリ</param>
        /// <returns>読み込んだオブジェクト</returns>
        public static T Desirialize<T>(C1ZipEntry entry)
        {
            using (var stream = entry.OpenReader())
            {
                return RuntimeSerializationExtensions.Deserialize<T>(stream);
            }
        }

        /// <summary>
        /// 読み込み中にアラートを表示します。
        /// The loading indicator is taken down while the alert is open, so the alert is not hidden
        /// behind it, and put up again afterwards.
        /// </summary>
        /// <param name="alertNo">アラート番号</param>
        /// <param name="option">アラート文に埋め込む文字列</param>
        /// <param name="actions">ボタンごとの処理</param>
        public static void ShowMessageForLoading(AlertNo alertNo, string option, params Action<string>[] actions)
        {
            Messenger.Default.Send(ProjectFileManagerCommon.FileLoadState.Loaded);
            AlertMessenger.Show((int)alertNo, string.Empty, option, actions);
            Messenger.Default.Send(ProjectFileManagerCommon.FileLoadState.Loading);
        }

        /// <summary>
        /// 読み込み中にアラートを表示します。
        /// </summary>
        /// <param name="alertNo">アラート番号</param>
        /// <param name="actions">ボタンごとの処理</param>
        public static void ShowMessageForLoading(AlertNo alertNo, params Action<string>[] actions)
        {
            ShowMessageForLoading(alertNo, string.Empty, actions);
        }

        /// <summary>
        /// 読み込みで発生した例外に対応するアラート番号を返します。
        /// </summary>
        /// <param name="ex">例外</param>
        /// <returns>アラート番号</returns>
        public static AlertNo GetAlertNoByException(Exception ex)
        {
            if (ex is PathTooLongException)
                return AlertNo.FileLoadPathTooLong;

            if (ex is UnauthorizedAccessException)
                return AlertNo.FileLoadUnauthorizedAccess;

            return AlertNo.FileLoadUnknownError;
        }
    }
}
