/*
 * Holds the application's startup, save and error-handling logic. OnStartup registers an assembly
 * resolver and a hyperlink handler, then initializes indicators, the project loader, application
 * info, language resources, culture data, startup arguments and view defaults in a fixed order,
 * because later steps read what earlier ones set; for example, language setup checks
 * ApplicationInfo, which is initialized just before it. SaveUserData writes view state, dock
 * layout and user settings while holding a named mutex. AppDispatcherUnhandledException handles
 * each unhandled UI exception by its type and writes error logs. The last exception is kept in a
 * static field so that SaveErrorLog can write it later.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Windows.Threading;
using SyneRia;
using SyneRia.CategoryTheory.MIO;
using SyneRia.Core;
using SyneRia.Diagnostics;
using SyneRia.Extensions;
using SyneRia.Extensions.ExceptionExt;
using SyneRia.Globalization;
using SyneRia.IO;
using BrareTra;
using BrareTra.C1Controls;
using BrareTra.Controls;
using BrareTra.Data;
using BrareTra.Exceptions;
using BrareTra.Resource;
using BrareTra.UIKit;
using BrareTra.Win32;
using BrareTraService.Extensions;
using ModelService;
using ModelService.Component.Motion;
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.MModel;
using ModelService.Component.Unit;
using SyneRia.Extensions.Object;
using ModelService.Exceptions;
using Views.Catalog.View;
using Views.Common;
using Views.MainFrame.ViewModel;
using Views.Project;
using Views.MainFrame.View;

namespace Views
{
    /// <summary>
    /// アプリケーションクラスです。
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 画面の状態
        /// </summary>
        private static ViewStateManager _viewStateManager;

        /// <summary>
        /// 発生例外
        /// </summary>
        private static Exception ex;

        /// <summary>
        /// 画面状態の保存先
        /// </summary>
        private static string ViewStatePath => ModelService.UserSettingInfo.UserSettingPath + "ViewStateManager.xml";

        /// <summary>
        /// 言語リソースが存在するディレクトリのパス
        /// </summary>
        private static string LangDirPath => AppDomain.CurrentDomain.BaseDirectory + @"System\Language\";

        /// <summary>
        /// 画面の状態を取得します。
        /// </summary>
        public static ViewStateManager ViewStateManager => _viewStateManager ?? (_viewStateManager = ViewStatePath.DeserializeOrDefault<ViewStateManager>());

        /// <summary>
        /// カタログ画面の状態を取得します。
        /// </summary>
        public static CatalogViewState CatalogViewState { get; private set; }

        /// <summary>
        /// 本アプリが２重起動しているかを取得します。
        /// </summary>
        public static bool IsMultipleMotorizerRunning
        {
            get
            {
                // If this process runs under that name it is included in the count, so a result
                // above one means another instance is running.
                return Process.GetProcessesByName("Motorizer").Length > 1;
            }
        }

        /// <summary>
        /// 開く際に処理を行います。
        /// </summary>
        /// <param name="e">開くータ</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            //アセンブリリゾルバの登録
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;

            // A class handler lets every Hyperlink in any window open its URI through
            // ProcessEx.Start without each view wiring RequestNavigate itself.
            EventManager.RegisterClassHandler(typeof(Hyperlink), Hyperlink.RequestNavigateEvent,
                new RequestNavigateEventHandler((sender, en) => ProcessEx.Start(en.Uri.ToString(), () => { })));

            // The resolver and hyperlink handler are registered before the base call, so they are
            // in place before any Startup event handlers run.
            base.OnStartup(e);

            //インジケータのコントローラを初期化
            IndicatorController.Initialize();

            //プロジェクトデータローダを初期化
            DefalutProjectLoader.Initialize();

            //アプリケーション情報の初期化
            ApplicationInfo.Initialize((m) => DefalutProjectLoader.GetInitialMotorCondition(m), (m) => DefalutProjectLoader.GetInitialDriveCondition(m));

            //多国語リソース管理オブジェクトを初期化する
            InitializeMultiLanguageManager();

            //国情報の初期化
            CultureData.Init();

            //起動時引数の設定
            AppStoreData.SetArgs(e.Args);

            //文字列内のセパレータ文字列初期化
            StringExtensions.Separator = "_@_";

            //ウインドウマネージャーにAppオブジェクトを登録する
            WindowManager.App = Current;

            //ユーザーデータ読込
            LoadUserData();

            //画面描画に使用する値を初期化する
            InitViewModel();
        }

        /// <summary>
        /// アセンブリ解決処理を行います。
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="args">解決アセンブリ情報</param>
        /// <returns>アセンブリ情報</returns>
        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Only requests for the CUtil assembly are answered, with bytes that DecryptBinary
            // returns for CUtil.mdt beside the executable. Returning null for any other name
            // leaves the runtime's normal resolution failure in place.
            if (new AssemblyName(args.Name).Name == "CUtil")
            {
                return Assembly.Load((AppDomain.CurrentDomain.BaseDirectory + @"CUtil.mdt").DecryptBinary());
            }

            return null;
        }

        /// <summary>
        /// 多国語リソース管理オブジェクトを初期化する
        /// </summary>
        private void InitializeMultiLanguageManager()
        {
            // Loads every .csv file in the language directory. An error reported by the manager is
            // rethrown as MultiResourcesException on the dispatcher at Loaded priority, so it
            // reaches AppDispatcherUnhandledException, which shows a message box and lets the
            // application continue.
            MultiLanguageManager.Init(
                Directory.GetFiles(LangDirPath, "*.csv"),
                (msg, ex) =>
                    Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                    {
                        throw new MultiResourcesException(msg, ex);
                    }))
                );

            //パートナーギアボックスのクラスに保持した言語リソースを追加する。
            if (ApplicationInfo.HasPartnerGearBoxSeries)
            {
                // Each partner gear box's vendor name yields language resources, and these are
                // flattened into one sequence and added to the manager.
                MultiLanguageManager.AddResource(
                    ApplicationInfo.PartnerGearBoxSeries.SelectMany(
                        gear =>
                        {
                            //言語リソースから、Vendor名を取得する
                            return (gear.Value.PartnerProductInfo.Vendor.CreateLanguageResource());
                        })
                    );
            }
        }

        /// <summary>
        /// ビューで使用する値を初期化する
        /// </summary>
        private static void InitViewModel()
        {
            //セクションマネージャにプロファイルで指定したセクションを取得する関数を登録。
            SectionManager.GetProfileSection = (sectionType, speedUnitType, massUnitType, trustUnitType) =>
                    ApplicationInfo.InitialSectionsForEachUnit.GetInitSection(sectionType, speedUnitType, massUnitType, trustUnitType);

            //ImageConverterに「画像が見つからない時に返す画像」情報を渡す。
            ImageConverter.NotFoundImage = () => Views.Properties.Resources.NoImage;

        }

        /// <summary>
        /// ユーザーデータ読込
        /// </summary>
        private static void LoadUserData()
        {
            //保存されたユーザー設定の読込
            UserSettingInfo.LoadUserSetting();

            //カタログの画面状態
            CatalogViewState = new CatalogViewState();


        }

        /// <summary>
        /// ビューのユーザーデータを保存する。
        /// </summary>
        /// <param name="mainWindow">メインウインドウ</param>
        public static void SaveUserData(Window mainWindow)
        {
            // The mutex is named after the product, so saving is serialized across running
            // instances. If Lock(1000) fails, nothing is saved.
            using (var mutex = new Mutex(false, ModelService.ApplicationInfo.ProductName))
            {
                if (mutex.Lock(1000))
                {
                    try
                    {
                        //画面状態の保存
                        ViewStateManager.Serialize(ViewStatePath);

                        //画面情報の保存
                        mainWindow.SaveDockControlLayout(UserSettingInfo.SettingFilePath);

                        //ユーザーデータの保存
                        UserSettingInfo.SaveUserSetting();
                    }
                    finally
                    {
                        // Releasing in finally keeps a failing save from leaving other instances
                        // blocked on the mutex.
                        mutex.ReleaseMutex();
                    }
                }
            }
        }

        /// <summary>
        /// アプリケーションの処理されない例外をハンドルするイベント
        /// </summary>
        public async void AppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // The exception is stored for SaveErrorLog, which the alert callback runs later.
            // Marking it handled keeps the application running whichever branch follows.
            ex = e.Exception;
            e.Handled = true;

            //多言語リソース例外の場合
            if (ex is MultiResourcesException)
            {
                //エラーを表示
                MessageBox.Show(Current.MainWindow, ex.Message, "Language resource error", MessageBoxButton.OK, MessageBoxImage.Error);
                //アプリケーションは継続
            }

            //計算エラーの場合
            else if (ex is CalculationException)
            {
                //Viewに通知（計算結果の破棄等を行う）
                var viewModel = Current.MainWindow.DataContext as MainFrameViewModel;
                viewModel.HandleCalculationException((CalculationException)ex);
            }

            //ファイルサイズ超過による計算失敗の場合（計算途中に失敗するので優先度は低い）
            else if (ex.GetRecursion().Any(exception => exception is OutOfMemoryException))
            {
                // Every exception that GetRecursion yields is checked, so an OutOfMemoryException
                // wrapped inside another still selects this branch. The callback of alert 4122
                // runs the main view model's calculation cancel command.
                AlertMessenger.Show(4122, c =>
                {
                    var viewmodel = Current.MainWindow.DataContext as MainFrameViewModel;
                    viewmodel.CalcCancelCommand.Execute(null);
                });
             }
            else
            {
                // The first callback of alert 9 lets the user save a log of the stored exception
                // through SaveErrorLog; the second callback does nothing. The automatic log below
                // is written no matter which one the user picks.
                AlertMessenger.Show(9,//音声 「ソフトウェアエラーが発生しました。エラーログを保存しますか」
                    _ => SaveErrorLog(),
                    _ =>
                    {
                    });

                var dirInfo = DirectoryHelper.CreateDirectory(UserSettingInfo.UserSettingPath);

                // Product builds write one fixed-name ErrorLog.log. Other builds write a
                // timestamped log and a dump, then bundle both into a zip.
                if (UserData.Instance.IsProduct)
                {
                    MProcessor.Spawn(
                        FileIO.Write(dirInfo.FullName + @"ErrorLog.log", w => WriteBackTrace(w, e.Exception))
                        , _ => { });
                }
                else
                {
                    // The second-resolution timestamp keeps each failure's files apart from those
                    // of earlier failures.
                    var logFileName = dirInfo.FullName + string.Format($"ErrorLog-{DateTime.Now:yyyy-MM-dd-HH-mm-ss}.log");
                    var dmpFileName = dirInfo.FullName + string.Format($"ErrorDmp-{DateTime.Now:yyyy-MM-dd-HH-mm-ss}.dmp");
                    var zipFileName = dirInfo.FullName + string.Format($"Error-{DateTime.Now:yyyy-MM-dd-HH-mm-ss}.zip");

                    MProcessor.Spawn(
                        FileIO.Write(logFileName, w => WriteBackTrace(w, e.Exception))
                        , _ => { });
                    MProcessor.Spawn(
                        DumperIO.Write(dmpFileName)
                        , _ => { });
                    // Compression runs on a thread-pool thread, and awaiting it keeps the UI
                    // thread free. The log and dump files are deleted only after compression
                    // finishes.
                    var compressFileTasks = Task.Run(() =>
                        zipFileName.Compression(logFileName, dmpFileName));

                    await compressFileTasks;
                    File.Delete(logFileName);
                    File.Delete(dmpFileName);
                }
            }
        }

        /// <summary>
        /// バックトレースを書き込む
        /// </summary>
        /// <param name="writer">出力先</param>
        /// <param name="exception">例外オブジェクト</param>
        private static void WriteBackTrace(TextWriter writer, Exception exception)
        {
            // Machine and user identification comes first, ahead of the exception chain.
            writer.WriteLine(Environment.OSVersion);
            writer.WriteLine(Environment.UserDomainName);
            writer.WriteLine(Environment.MachineName);
            writer.WriteLine(Environment.UserName);
            writer.WriteLine();

            // For each exception from GetRecursion, this writes its type, message and stack trace.
            // Every block, the last one included, is followed by an "inner exception" marker line.
            foreach (var e in exception.GetRecursion())
            {
                writer.WriteLine(e.GetType());
                writer.WriteLine();
                writer.WriteLine(e.Message);
                writer.WriteLine(e.StackTrace);
                writer.WriteLine();
                writer.WriteLine("inner exception");
            }
        }

        /// <summary>
        /// バックトレースを保存する
        /// </summary>
        public static void SaveErrorLog()
        {
            // The left case of Fold is ignored. The right case is the chosen path, and the
            // exception last stored in ex is written there.
            FileDialogHelper.GetSavePath(false, "ErrorLog", "*.log", string.Empty, typeof(MainFrameView), () => new WrongCollection()).Fold(
                l =>
                {
                }
                , r =>
                {
                    MProcessor.Spawn(
                        FileIO.Write(r, w => WriteBackTrace(w, ex))
                        , _ => { });
                }
                );
        }

        /// <summary>
        /// 異常終了時の例外を設定
        /// </summary>
        /// <param name="exception">例外</param>
        public static void SetException(Exception exception) => ex = exception;
    }
}
