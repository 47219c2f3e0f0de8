/*
 * Imports motion point data as a chain of steps: the user picks a file using a filter chosen by
 * the current import type, the file is extracted, a loader view model is built from the file and
 * the request message, a modal dialog shows it, and on acceptance the dialog's current setting is
 * saved back to the user setting. Each step returns an Either, and SelectMany runs the next step
 * only after a Right, so a cancel or failure at any point skips the rest. Show then either raises
 * an alert for the failure or sends the imported points to the requester.
 */
using BrareTra.UIKit;
using ModelService;
using ModelService.Component.Motion;
using ModelService.Component.Motion.Import;
using ModelService.Component.Motion.Log;
using ModelService.Exceptions;
using SyneRia.Core;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Views.Motion.View;
using Views.Motion.ViewModel;
using Views.MainFrame.View;
using ModelService.Component.Mechanism;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight;
using BrareTra.Win32;

namespace Views.Motion
{
    /// <summary>
    /// データ読込みダイアログ
    /// </summary>
    public class MotionPointLoadDialogViewer : DialogViewer<MotionPointLoaderView>
    {
        public MotionPointLoadDialogViewer(Window parent, MotionPointLoaderViewModel content) : base(parent, new MotionPointLoaderView(content))
        {
        }

        /// <summary>
        /// Runs the import and routes its outcome; a Wrong without an exception, such as a dialog
        /// closed without accepting, shows nothing.
        /// </summary>
        public static void Show(PointDataRequestMessage request, int count, MechanismType mechanismType)
        {
            var result = MotionPointLoader.Execute(request, count, mechanismType);

            // 画面表示(CallBackがあるのでどのダイアログでも同じものが使える)
            result.Fold(
                wrong =>
                {
                    // 中断
                    if (wrong.Exception != null)
                    {
                        // Exceptions reaching here are treated as AlertException, whose alert
                        // number and commands drive the message box.
                        AlertException exception = (AlertException)wrong.Exception;
                        AlertMessenger.Show((int)exception.AlertNo, wrong.ToString(), exception.GetCommands());
                    }
                },
                points =>
                {
                    // Only recipients registered with the request's ReceiverToken receive the
                    // points.
                    Messenger.Default.Send(points, request.ReceiverToken);
                } 
            );
        }
    }

    /// <summary>
    /// Each filter table entry holds a description and a semicolon-separated pattern list; only Csv
    /// and Lv are mapped, so any other import type makes the dictionary indexer throw
    /// KeyNotFoundException.
    /// </summary>
    public static class MotionPointLoader
    {
        /// <summary>
        /// ファイルタイプごとのインポートタイプ
        /// </summary>
        static readonly IDictionary<ImportedFileType, string[]> SelectFileType = new Dictionary<ImportedFileType, string[]>
        {
            { ImportedFileType.Csv, new string[]{"CommaTextFile", "*.csv"} },
            { ImportedFileType.Lv, new string[]{"LogViewerFile", "*.csv;*.txt"}
        } };

        /// <summary>
        /// The final projector keeps only the points, so the save step's object is discarded and
        /// only decides success.
        /// </summary>
        public static Either<Wrong, ImportedResult> Execute(
            PointDataRequestMessage msg,
            int prjTotalCount,
            MechanismType mechanismType)
        {
            // ファイルパス取得
            Either<Wrong, string> selectFilePath = SelectFilePath(msg.UserSetting.CurrentType());
            
            // ファイル抽出
            var fileExtraction =
                selectFilePath.SelectMany(
                            path => FileExtraction(path, msg.UserSetting.CurrentType()),
                            (path, file) => new { path, file });

            // 設定値作成
            var setting =
                fileExtraction.SelectMany(
                    a => CreateSetting(a.path, a.file, msg, prjTotalCount, mechanismType),
                    (a, vm) => new { a, vm });

            // データ取得
            var data =
                setting.SelectMany(
                    a => ShowDialog(a.vm),
                    (a, points) => new { setting = a, points });

            // ユーザ設定値保存
            return data.SelectMany(
                    a => SetUserSetting(a.setting.vm, msg.UserSetting),
                    (a, obj) => a.points);
        }

        /// <summary>
        /// If no file is picked, the factory supplies a Cancel alert; the collection is then
        /// reduced to its first Wrong, or to an exception-less Wrong when it holds none.
        /// </summary>
        static Either<Wrong, string> SelectFilePath(ImportedFileType importType)
        {
            // type[0] is the filter description and type[1] its pattern.
            var type = SelectFileType[importType];

            // 何もパスを取得できなかった場合処理を中断する
            Either<WrongCollection, string> selectFilePath = FileDialogHelper.SelectFilePath(false,
                type[0], type[1], string.Empty,
                typeof(MainFrameView),
                () => new WrongCollection(new Wrong(new AlertException(AlertNo.Cancel), 0)));

            // 全てのWrongを畳む
            return selectFilePath.BindTrans(wrongs => wrongs.HasWrong ? wrongs.ElementAt(0) : new Wrong(null, 0));
        }


        internal static Either<Wrong, ImportedFileData> FileExtraction(string path, ImportedFileType importType)
        {
            return ImportFileExtraction.Extraction(path, importType);
        }

        internal static Either<Wrong, MotionPointLoaderViewModel> CreateSetting(
            string filePath,
            ImportedFileData fileData,
            PointDataRequestMessage msg,
            int prjTotalCount,
            MechanismType mechanismType)
        {
            // Always succeeds; it only wraps the view model so it fits the chain.
            return Either.Right<Wrong, MotionPointLoaderViewModel>(new MotionPointLoaderViewModel(
                filePath,
                fileData,
                msg.UnitTypes,
                prjTotalCount,
                msg.SectionTime,
                msg.UserSetting,
                mechanismType));
        }

        static Either<Wrong, ImportedResult> ShowDialog(MotionPointLoaderViewModel viewModel)
        {
            // The dialog is owned by the application's main window.
            var dialog = new MotionPointLoadDialogViewer(Application.Current.MainWindow, viewModel);

            bool? result = dialog.ShowDialog();

            // Any result other than true, whether false or null, yields an exception-less Wrong,
            // so cancelling raises no alert.
            return Either.AsEither<Wrong, ImportedResult>(
                result != true,
                () => new Wrong(null, 0),
                () => CreatePointData(viewModel));
        }

        internal static ImportedResult CreatePointData(MotionPointLoaderViewModel viewModel)
        {
            return viewModel.CreateMotionPointData();
        }

        internal static Either<Wrong, object> SetUserSetting(
            MotionPointLoaderViewModel viewModel,
            IImportUserSetting userSetting)
        {
            var currentSetting = viewModel.GetCurrentSetting();

            // Runs only after the dialog was accepted, because this step comes last in the chain.
            userSetting.Save(currentSetting.Setting, currentSetting.SelectedTabItem);

            // The returned object carries no data; it only marks success.
            return Either.Right<Wrong, object>(new object());
        }
    }
}
