/*
 * Collects the import screen's error and information messages, each keyed so that a key appears at
 * most once, and exposes the earliest message of each kind for display. Add and remove calls raise
 * PropertyChanged for the message and, for errors, also for HasError, so bound views refresh. The
 * helper class lets callers pass a key and a text instead of building ImportError or
 * ImportInformation themselves.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;

namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// 取込み画面で共通のエラー, Information情報を持つクラス
    /// Usecase : エラー情報の表示
    /// </summary>
    public class ImportErrorInfos : ObservableObject
    {
        /// <summary>
        /// エラーメッセージを保持するリスト
        /// このリストに何かが含まれていた場合は、HasErrorがtrueになる。
        /// </summary>
        private List<ImportError> _errors;

        /// <summary>
        /// infoを保持するリスト
        /// </summary>
        private List<ImportInformation> _informations;

        /// <summary>
        /// <see cref="ImportErrorInfos"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public ImportErrorInfos()
        {
            _errors = new();
            _informations = new();
        }

        /// <summary>
        /// 最初に登録されたエラーメッセージを取得する
        /// </summary>
        public string ErrorMessage => _errors.Any() ? _errors.First().Message : string.Empty;

        /// <summary>
        /// 最初に登録されたInformationメッセージを取得する
        /// </summary>
        public string InformationMessage => _informations.Any() ? _informations.First().Message : string.Empty;

        /// <summary>
        /// エラーがあるかどうかを取得する
        /// </summary>
        public bool HasError => _errors.Any();

        /// <summary>
        /// 特定のエラー項目があるかどうかを確認する
        /// </summary>
        /// <param name="key">検索したいkey</param>
        /// <returns>存在のあるなし</returns>
        public bool WhetherErrorItem(ImportPointError key) => _errors.Any(err => err.Key == key);

        /// <summary>
        /// 特定のエラー文以外のエラー文があるかどうかを確認する
        /// </summary>
        /// <param name="key">検索したいkey</param>
        /// <returns>存在のあるなし</returns>
        public bool WhetherOtherErrorItem(ImportPointError key) => _errors.Any(err => err.Key != key);

        /// <summary>
        /// 特定のInfoがあるかどうかを確認する
        /// </summary>
        /// <param name="key">検索したいkey</param>
        /// <returns>存在のあるなし</returns>
        public bool WhetherInfoItem(ImportPointInfo key) => _informations.Any(info => info.Key == key);

        /// <summary>
        /// エラーメッセージを追加する
        /// </summary>
        /// <param name="error">追加するエラー</param>
        public void AddErrorMessage(ImportError error)
        {
            // A second error with an existing key is dropped, so the first message stays: adding
            // key A with text x and then A with text y still shows x.
            if (!WhetherErrorItem(error.Key))
            {
                _errors.Add(error);
                RaisePropertyChanged(nameof(ErrorMessage));
                RaisePropertyChanged(nameof(HasError));
            }
        }

        /// <summary>
        /// Infoメッセージを追加する
        /// </summary>
        /// <param name="info">追加するInfo</param>
        public void AddInfoMessage(ImportInformation info)
        {
            // The same duplicate rule applies to information messages; they don't affect HasError,
            // so only InformationMessage is raised.
            if (!WhetherInfoItem(info.Key))
            {
                _informations.Add(info);
                RaisePropertyChanged(nameof(InformationMessage));
            }
        }

        /// <summary>
        /// エラーメッセージを削除する
        /// </summary>
        /// <param name="key">削除したいメッセージのkey</param>
        public void RemoveErrorMessage(ImportPointError key)
        {
            // Because Add keeps keys unique, Single finds exactly one entry here. Removing the
            // first-added error makes ErrorMessage show the next error in order of adding.
            if (_errors.Any(err => err.Key == key))
            {
                var errorItem = _errors.Single(err => err.Key == key);
                _errors.Remove(errorItem);
                RaisePropertyChanged(nameof(ErrorMessage));
                RaisePropertyChanged(nameof(HasError));
            }
        }

        /// <summary>
        /// Infoメッセージを削除する
        /// </summary>
        /// <param name="key">削除したいメッセージのkey</param>
        public void RemoveInfoMessage(ImportPointInfo key)
        {
            if (_informations.Any(info => info.Key == key))
            {
                // The uniqueness kept by AddInfoMessage ensures Single matches exactly one entry.
                var infoItem = _informations.Single(a => a.Key == key);
                _informations.Remove(infoItem);
                RaisePropertyChanged(nameof(InformationMessage));
            }
        }

        /// <summary>
        /// すべてのエラーを削除する
        /// </summary>
        public void RemoveAllErrors()
        {
            // Only errors are cleared and information messages stay. Both notifications are raised
            // even when the list was already empty.
            _errors.Clear();
            RaisePropertyChanged(nameof(ErrorMessage));
            RaisePropertyChanged(nameof(HasError));
        }
    }

    /// <summary>
    /// エラーメッセージの追加を容易にするための拡張メソッドまとめ
    /// </summary>
    public static class ImportErrorInfosHelper
    {
        /// <summary>
        /// エラーメッセージ追加を容易にするための拡張機能
        /// </summary>
        /// <param name="errorInfos">追加先</param>
        /// <param name="type">エラーの種類</param>
        /// <param name="message">メッセージ</param>
        public static void AddErrorMessage(this ImportErrorInfos errorInfos, ImportPointError type, string message) =>
            errorInfos.AddErrorMessage(new ImportError(type, message));

        /// <summary>
        /// Infoメッセージ追加を容易にするための拡張機能
        /// </summary>
        /// <param name="errorInfos">追加先</param>
        /// <param name="type">Infoの種類</param>
        /// <param name="message">メッセージ</param>
        public static void AddInformationMessage(this ImportErrorInfos errorInfos, ImportPointInfo type, string message) =>
            errorInfos.AddInfoMessage(new ImportInformation(type, message));
    }
}
