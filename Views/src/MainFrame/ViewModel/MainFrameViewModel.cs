/*
 * Acts as the view model behind the main window. It owns the active ProjectManager and routes menu
 * actions (new, open, save, print, tools, edit, calculation stop and start) onto it. Every path
 * that replaces the project goes through the Project setter. That setter moves event subscriptions
 * from the old project to the new one and points the five sizing tab view models and the two
 * result view models at the current axis's SizingModel. Actions that could discard edits pass
 * through ConfirmSaveProject, which asks the user first. Failures come back as the left side of
 * Either.Fold and are shown as alerts, except when startup cannot create a default project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using C1.WPF;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using ModelService;
using ModelService.Calculation;
using ModelService.Component.Project;
using ModelService.Exceptions;
using SyneRia.Core;
using BrareTra.MMvvmLight;
using BrareTra.Resource;
using BrareTra.UIKit;
using Views;
using Views.DriveSelection.ViewModel;
using Views.Motion.ViewModel;
using Views.Mechanism.ViewModel;
using Views.MotorSelection.ViewModel;
using Views.Project;
using Views.Result.ViewModel;
using Views.Transmission.ViewModel;
using Views.Common;
using System.ServiceProcess;

namespace Views.MainFrame.ViewModel
{
    /// <summary>
    /// Exposes the current project, its per-axis sub view models and the print pagination to the
    /// main window bindings. It also exposes commands that act on the project's current item or
    /// current axis. Most commands dereference Project directly, so they assume a project has
    /// already been set, normally by SetInitialProject at startup.
    /// </summary>
    public class MainFrameViewModel : ViewModelBase
    {
        #region Private

        /// <summary>
        /// 設定メニューの開閉状態
        /// </summary>
        private bool _isOptionSetting = false;

        /// <summary>
        /// Print
        /// </summary>
        private bool _showsPrintView = false;

        /// <summary>
        /// Tools
        /// </summary>
        private bool _showToolsView = false;

        /// <summary>
        /// メインプロジェクト
        /// </summary>
        private ProjectManager _project;



        /// <summary>
        /// Holds the five sizing tab view models of the current axis in a fixed order: mechanism,
        /// transmission, motion pattern, motor selection, drive selection. It is rebuilt as a new
        /// list on each axis switch.
        /// </summary>
        IEnumerable<SubViewModelBase> _sizingModelList;


        /// <summary>
        /// 計算結果リスト領域
        /// </summary>
        private ResultListViewModel _resultListViewModel;

        /// <summary>
        /// 計算結果詳細領域
        /// </summary>
        private ResultDetailViewModel _resultDetailViewModel;

        /// <summary>
        /// メニューの状態が開き状態かを取得または設定する値
        /// </summary>
        private bool _isMenuOpen;

        // Count of Model List

        int _frontPage1ContentCount;
        /// <summary>
        /// Each FrontPageNContentCount holds how many print targets fit on front page N. The counts
        /// are summed to find where the next page's slice of PrintSource starts.
        /// </summary>
        int _frontPage2ContentCount;
        int _frontPage3ContentCount;
        int _frontPage4ContentCount;
        int _frontPage5ContentCount;

        // フロントページに表示するコンテンツゾーンの高さ計算=データ行数計算用。
        public static double PrintContentWidth { get { return 330; } }
        /// <summary>
        /// Fixed heights of the content zone per front page. Page 1 has less room than pages 2 to
        /// 5, so it takes fewer rows.
        /// </summary>
        public static double FrontPage1ConentHeight { get { return 190; } }
        public static double FrontPage2ConentHeight { get { return 920; } }
        public static double FrontPage3ConentHeight { get { return 920; } }
        public static double FrontPage4ConentHeight { get { return 920; } }
        public static double FrontPage5ConentHeight { get { return 920; } }




        /// <summary>
        /// サイジング機構ゾーン(タブ)
        /// </summary>
        private MechanismViewModel _mechanismViewModel;

        /// <summary>
        /// サイジング伝達要素ゾーン(タブ)
        /// </summary>
        private TransmissionViewModel _transmissionViewModel;

        /// <summary>
        /// サイジング動作パターンゾーン(タブ)
        /// </summary>
        private MotionPatternViewModel _motionPatternViewModel;

        /// <summary>
        /// サイジングモーター選択ゾーン(タブ)
        /// </summary>
        private MotorSelectionViewModel _motorSelectionViewModel;

        /// <summary>
        /// サイジング駆動機器選択ゾーン(タブ)
        /// </summary>
        private DriveSelectionViewModel _driveSelectionViewModel;

        #endregion

        #region Public

        #region 初期化処理

        /// <summary>
        /// ウィンドウの初期表示プロジェクトを設定
        /// </summary>
        /// <param name="projectFile">初期表示プロジェクトファイルのフルパス</param>
        public void SetInitialProject(string projectFile)
        {
            // プロジェクトファイルのフルパスがコマンドライン引数より取得できた場合
            if (!string.IsNullOrEmpty(projectFile))
            {
                // 拡張子チェック
                if (Path.GetExtension(projectFile).ToLowerInvariant().Equals(".mz"))
                {
                    // プロジェクトファイル読み込み処理を行う。失敗時は新規プロジェクト作成。
                    if (LoadProcess(projectFile))
                    {
                        // A successful load has already set Project through LoadProcess, so the
                        // default-project fallback below must be skipped.
                        return;
                    }
                }
                else
                {
                    // プロジェクトファイル以外をコマンドラインより受け取った旨のアラートを表示する必要がある。
                    AlertMessenger.Show((int)AlertNo.ProjectLoadInvalidFile, _ => { });
                     
                }
            }

            // 新規プロジェクト作成
            NewProject(true, 0 );
        }

        #endregion

        #region プロジェクト処理

        /// <summary>
        /// 単一軸プロジェクトの生成
        /// </summary>
        public void CreateSingleAXPrj()
        {
            // Passes 0 as the MultiAxisType, the same value used at startup. Unlike startup,
            // isThrowException is false, so a failure is shown as an alert instead of thrown.
            ConfirmSaveProject(AlertNo.SaveByNewProject, () => NewProject(false, 0));
        }

        /// <summary>
        /// 多軸プロジェクトの生成
        /// </summary>
        public void CreateMultiAXPrj()
        {
            // Runs only after the user has dealt with unsaved changes; NewProject replaces Project
            // only when creation succeeds.
            ConfirmSaveProject(AlertNo.SaveByNewProject, () => NewProject(false, MultiAxisType.MultiAxis));
        }

        /// <summary>
        /// Shared body of Save and SaveAs. On success it records the target path and clears the
        /// modified state. On failure it shows the reported problem as an alert and returns false,
        /// leaving the file path unchanged. Callers such as ConfirmSaveProject treat false as a
        /// reason to stop their follow-up action.
        /// </summary>
        private bool SaveInner(bool isOverwrite)
        {
            // 上書き保存用メソッドを呼ぶ。
            return Project.SaveProject(isOverwrite).Fold(wrongs =>
            {
                // 保存不備情報一覧から最初のものを取り出してダイアログを表示する。（mfc踏襲）
                if (wrongs.HasWrong)
                {
                    // Single expects exactly one entry in the collection. The cast below expects
                    // its exception to be an AlertException, since the alert number and commands
                    // come from it.
                    Wrong w = wrongs.Single();
                    AlertException ex = (AlertException)w.Exception;

                    // Uses the wrong's text as the alert option string, unlike FailedMessage,
                    // which passes an empty string.
                    AlertMessenger.Show((int)ex.AlertNo, w.ToString(), ex.GetCommands());
                }

                // Returned both when no problem is listed and after an alert is shown, so any left
                // result counts as "not saved".
                return false;
            },
            saveTargetFile =>
            {
                // プロジェクトファイルパスを保存先に指定し直す。
                Project.ProjectFilePath = saveTargetFile;
                // プロジェクトのモデフィファイ状態をリセット
                Project.AcceptChanges();

                // Reaching here means the save completed, so ConfirmSaveProject may go on to run
                // its pending action.
                return true;
            });
        }

        /// <summary>
        /// プロジェクトファイルを上書き保存する。
        /// </summary>
        public bool Save()
        {
            // Overwrites the file at the current path; whatever SaveProject does when no path is
            // set yet is decided inside ProjectManager.
            return SaveInner(true);
        }

        /// <summary>
        /// プロジェクトファイルを別名保存する。
        /// </summary>
        public bool SaveAs()
        {
            // Same flow as Save with isOverwrite false. A successful save-as changes
            // Project.ProjectFilePath to the chosen file.
            return SaveInner(false);
        }


        /// <summary>
        /// Print view show
        /// </summary>
        public void Print()
        {
            // Printerのサービス確認
            using (ServiceController sc = new ServiceController("Spooler"))
            {
                // The Windows print spooler service must be running for printing. When it is
                // stopped or stopping, a localized message is shown and the print view is not
                // toggled.
                if (sc.Status.Equals(ServiceControllerStatus.Stopped) || sc.Status.Equals(ServiceControllerStatus.StopPending))
                {
                    // Uses a plain MessageBox with localized strings instead of AlertMessenger.
                    MessageBox.Show(MultiLanguageManager.GetString("MSG_SpoolerStoped"), MultiLanguageManager.GetString("MSG_Printer"), MessageBoxButton.OK, MessageBoxImage.Stop);
                    return;
                }
            }

            // Print and tools views are mutually exclusive, so opening one always closes the other
            // first.
            ShowToolsView = false;

            // Toggles rather than sets the view. Invoking Print twice while the spooler runs opens
            // and then closes the print view.
            ShowsPrintView = !_showsPrintView;

            // PrintViewの可視状態の設定を通知する。
            Messenger.Default.Send(ShowsPrintView, "ShowsPrintView");
        }

        /// <summary>
        /// Tools view show
        /// </summary>
        public void ShowTools()
        {
            // Mirrors Print. It closes the print view before toggling tools, but has no spooler
            // check and no calculating guard.
            ShowsPrintView = false;

            // Toggles the tools view. The new state is then broadcast under the "ShowToolsView"
            // token so the view can show or hide it.
            ShowToolsView = !_showToolsView;

            // ToolViewの可視状態の設定を通知する。
            Messenger.Default.Send(ShowToolsView, "ShowToolsView");
        }

        /// <summary>
        /// Menuから呼ばれるload
        /// </summary>
        public void Load()
        {
            // An empty path makes LoadProcess call the parameterless ProjectManager.LoadProject
            // overload instead of loading a given file.
            LoadProject(string.Empty);
        }

        /// <summary>
        /// Used both by the menu (empty path) and by drag-and-drop (dropped file path). The load
        /// runs only after unsaved changes have been handled.
        /// </summary>
        public void LoadProject(string path)
        {
            ConfirmSaveProject(AlertNo.SaveByOpen, () =>
            {
                // The bool result is dropped here; on failure LoadProcess has already shown the
                // problem and the current project stays in place.
                LoadProcess(path);
            });

        }

        /// <summary>
        /// Loads a project and makes it the active one. Returns true only when Project was
        /// replaced. The path must not be null, since its Length is read. An empty string selects
        /// the parameterless loader.
        /// </summary>
        private bool LoadProcess(string path)
        {
            Either<WrongCollection, ProjectManager> either;
            if (path.Length == 0)
            {
                either = ProjectManager.LoadProject();
            }
            else
            {
                either = ProjectManager.LoadProject(path);
            }

            // Left side: problems are shown sorted by ShowWrong and false is returned. Right side:
            // the loaded project goes through the Project setter, which rewires events and view
            // models.
            return either.Fold(l =>
            {
                ShowWrong(l);
                return false;
            },
            r =>
            {
                Project = r;
                return true;
            });
        }

        /// <summary>
        /// プロジェクト変更の確認アラートを表示し、mainActionの実行を制御する。
        /// 確認アラートの各選択で処理を分ける。保存を選択した場合は上書き保存処理を行い、保存に成功した場合のみmainActionを実行する。
        /// </summary>
        /// <param name="msgNo">表示する確認アラートのメッセージ番号</param>
        /// <param name="mainAction">プロジェクトの変更の確認アラートの後に実行したいアクション</param>
        /// <returns>mainActionを実行したらtrue</returns>
        public bool ConfirmSaveProject(AlertNo msgNo, Action mainAction)
        {
            // mainActionが実行されたかどうか
            bool performed = false;

            // mainActionに実行したことを記録する処理を加える。
            mainAction += () => { performed = true; };

            // With no unsaved edits the action runs at once and no alert appears.
            if (!Project.IsModify())
            {
                // Invokes the combined delegate, so the original action runs first and then the
                // appended lambda marks performed as true.
                mainAction();

                // Here performed is true unless the original action threw, in which case the
                // exception propagates before this line.
                return performed;
            }

            // Save option: the pending action runs only when the overwrite save succeeds. A failed
            // or aborted save leaves the user where they were.
            Action<string> saveAction = _ =>
            {
                if (!Save())
                {
                    return;
                }
                else mainAction();
            };
            // Don't-save option: the pending action runs and the unsaved edits are not written.
            Action<string> notSaveAction = _ => mainAction();
            // Cancel option: does nothing, so the pending action never runs.
            Action<string> cancelAction = _ => { };

            // The action runs from one of these callbacks, not from this method.
            AlertMessenger.Show((int)msgNo, saveAction, notSaveAction, cancelAction);

            // Reports true only if a callback has already run mainAction by the time Show returns.
            // CloseConfirmCommand relies on this value.
            return performed;
        }
        #endregion

        #region オプション設定処理

        /// <summary>
        /// 設定メニューが開かれたか、閉じられたかを取得または設定する値
        /// </summary>
        public Boolean IsOptionSetting
        {
            // Reflects whether the settings menu is open.
            get { return _isOptionSetting; }
            set
            {
                // Passes false for broadcast, so only the "IsOptionSetting" PropertyChanged
                // notification is raised.
                this.Set<bool>(ref _isOptionSetting, value, false, "IsOptionSetting");
            }
        }
        /// <summary>
        /// Only opens the settings menu; nothing in this class sets IsOptionSetting back to false.
        /// </summary>
        public void SettingMenuOpen()
        {
            // Goes through the property so bindings are notified.
            IsOptionSetting = true;
        }

        /// <summary>
        /// 「目次」メニューのクリック時に呼ばれる処理
        /// </summary>
        public void ShowCatalog()
        {
            // Sends the whole current project under the "Catalog" token; the receiver decides what
            // to show from it.
            Messenger.Default.Send<ProjectManager>(Project, "Catalog");
        }

        #endregion

        /// <summary>
        /// 新しいプロジェクトを生成し、アクティブなプロジェクトとして設定する。
        /// 初回起動時（#SetInitialProject）と新規プロジェクト作成メニュー選択時（CreateSingleAXPrj / CreateMultiAXPrj）に使用する。
        /// </summary>
        /// <param name="isThrowException">デフォルトのプロジェクトの生成に失敗した場合に例外を上げたい場合にtrue</param>
        private bool NewProject(bool isThrowException, MultiAxisType sys )
        {
            // Creates a project of the given MultiAxisType. Startup passes true for
            // isThrowException, because no project exists yet to fall back on. Menu creation
            // passes false, which keeps the current project and shows an alert.
            return ProjectManager.NewProject( sys ).Fold(
                l =>
                {
                    // Takes the first reported problem; its MessageId is used only on the alert
                    // path below.
                    Wrong w = l.First();

                    if (isThrowException)
                    {
                        // プロジェクト生成に失敗した場合
                        throw MApplicationException.Create("DefaultProjectLoadFail", l.ToException());
                    }
                    else
                    {
                        // Converts the wrong's MessageId to a
                        // ProjectFileManagerCommon.WrongNumber. NewProjectUnknownError is passed
                        // as the fallback alert number to ToWrong.
                        ShowWrong(new WrongCollection(ProjectFileManagerCommon.ToWrong((ProjectFileManagerCommon.WrongNumber)w.MessageId, AlertNo.NewProjectUnknownError)));
                        return false;
                    }                  
                },
                r =>
                {
                    // The Project setter rewires events and view models for the new project.
                    Project = r;


                    return true;
                });
        }

        /// <summary>
        /// 計算処理期スコの例外処理
        /// </summary>
        /// <param name="ex"></param>
        public void HandleCalculationException(CalculationException ex)
        {
            // 未保存のプロジェクトがいなければ、プロジェクトを破棄して新規プロジェクト作成。
            // プロジェクトファイルが未保存かどうかはプロジェクトファイル名で判定する。
            if (!Project.IsModify() && !string.IsNullOrEmpty(Project.ProjectFilePath))
            {
                // Reached only when the project has no unsaved edits and has a file path, so
                // discarding it loses nothing. A failure here throws, as at startup.
                NewProject(true, 0);

                // Tells the user that the project was replaced with a new one after the
                // calculation exception.
                AlertMessenger.Show((int)AlertNo.CalculationExceptionNewPrj, _ => { });

            }
            else
            {
                // メニューAlertで上げられた例外を再結格して上げる。               
                throw ex.InnerException;
            }
        }
        /// <summary>
        /// Closes the main menu along with the print and tools views. Unlike Print and ShowTools,
        /// nothing is sent through Messenger, so only the property bindings see the change.
        /// </summary>
        public void MenuClose()
        {
            // Checks the flag first, so the false assignment and its change notification happen
            // only when the menu is open.
            if (IsMenuOpen)
            {
                IsMenuOpen = false;
            }

            // Both setters raise IsShowedSubWindow, which re-enables the edit commands guarded by
            // it.
            ShowsPrintView = false;
            ShowToolsView = false;
        }

        #region 計算機所選択リスト領域データ

        #region UI領域：プロジェクト（SelectingModelと同義）
        /// <summary>
        /// メインプロジェクト
        /// </summary>
        public ProjectManager Project
        {
            // Null until SetInitialProject or another load path assigns it; most commands below
            // assume it is set.
            get { return _project; }
            set
            {
                // The old project's handler is removed and its events are unregistered before the
                // swap. This keeps a replaced project from driving this view model through
                // OnPropertyChanged.
                if (_project != null)
                {
                    _project.PropertyChanged -= OnPropertyChanged;
                    _project.UnregisterEvent();
                }

                // The follow-up wiring runs only when Set reports a real change of instance.
                if (Set<ProjectManager>(ref _project, value, false, "Project"))
                {
                    // Points the tab and result view models at the axis saved as selected in the
                    // project file. This happens before events are registered.
                    OnCurrentAxisChanging(_project.FileSelectedAxis);

                    // プロジェクトの変更通知を開始する。
                    _project.RegisterEvent();

                    // 最後の変更通知対象の設定
                    _project.PropertyChanged += OnPropertyChanged;

                    // Selects the file's saved axis through the dispatcher at Input priority,
                    // after the bindings have been given the new project.
                    Application.Current.Dispatcher.Invoke(() => _project.CurrentItem = _project.FileSelectedAxis,
                        System.Windows.Threading.DispatcherPriority.Input);

                    // The project tree is visible only for multi-axis projects.
                    App.ViewStateManager.MainFrameView.IsVisibleTree = _project.IsMultiPrj;
                }


            }
        }

        /// <summary>
        /// 通知されたプロパティ名がCurrentAxisなら各種ViewModelに変更を通知できるようにする。
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        private void OnPropertyChanged(object s, PropertyChangedEventArgs e)
        {
            // Only CurrentAxis changes matter here; all other project property changes are
            // ignored.
            if (e.PropertyName == "CurrentAxis")
            {
                // Keeps the sizing tabs and result areas in step whenever the user selects another
                // axis.
                OnCurrentAxisChanging(Project.CurrentAxis);
            }
        }


        /// <summary>
        /// Shows the first problem from a failed edit (add, paste). AlertException wrongs are shown
        /// directly with their own number and options. Any other wrong is mapped from its
        /// MessageId, with ProjectError as the fallback, and sent through ShowWrong.
        /// </summary>
        private static void FailedMessage(WrongCollection wrongs)
        {
            if (wrongs.HasWrong)
            {
                Wrong w = wrongs.First();

                AlertException ex = w.Exception as AlertException;
                if (ex == null)
                {
                    ShowWrong(new WrongCollection(ProjectFileManagerCommon.ToWrong((ProjectFileManagerCommon.WrongNumber)w.MessageId, AlertNo.ProjectError)));
                }
                else
                {
                    // Passes an empty option text, unlike ShowWrong, which passes the wrong's
                    // text.
                    AlertMessenger.Show((int)ex.AlertNo, string.Empty, ex.AlertOption, ex.GetCommands());
                }

            }

        }

        /// <summary>
        /// Bound by the main frame to present the sizing tabs in the list's fixed order.
        /// </summary>
        public IEnumerable<SubViewModelBase> SizingModelList
        {
            get { return _sizingModelList; }
            // Set raises PropertyChanged only when the reference changes; each axis switch assigns
            // a new list.
            set { Set<IEnumerable<SubViewModelBase>>(ref _sizingModelList, value); }
        }


        /// <summary>
        /// The result list of the current axis, replaced by OnCurrentAxisChanging on each axis
        /// switch.
        /// </summary>
        public ResultListViewModel ResultListViewModel
        {
            get { return _resultListViewModel; }
            private set { Set<ResultListViewModel>(ref _resultListViewModel, value); }
        }
        /// <summary>
        /// The result detail of the current axis, replaced on each axis switch.
        /// </summary>
        public ResultDetailViewModel ResultDetailViewModel
        {
            get { return _resultDetailViewModel; }
            private set { Set<ResultDetailViewModel>(ref _resultDetailViewModel, value); }
        }
        /// <summary>
        /// Two-way flag for the main menu's open state. MenuClose sets it to false.
        /// </summary>
        public Boolean IsMenuOpen
        {
            get { return _isMenuOpen; }
            set { Set<Boolean>(ref _isMenuOpen, value); }
        }

        #region if you need you can rebuilding

        /// <summary>
        /// Keeps every axis whose IsPrintTarget is not false. It is recomputed on each read, so the
        /// front-page slices below always start from the current tree.
        /// </summary>
        public IEnumerable<Views.Project.MAxisAbs> PrintSource
        {
            // ToArray takes a snapshot, so later changes to the tree need UpdatePrintSource to
            // reach the bindings.
            get { return Project.Root.GetMAxisAbsList().Where(ax=>ax.IsPrintTarget != false).ToArray(); }
        }

        /// <summary>
        /// The count is presumably reported back by the print layout. A change shifts where pages 2
        /// to 5 start, so all later slices are re-notified.
        /// </summary>
        public int FrontPage1ContentCount
        {
            get { return _frontPage1ContentCount; }
            set { if (Set<int>(ref _frontPage1ContentCount, value)) { RaisePropertyChanged("PrintSourceForFrontPage2"); RaisePropertyChanged("PrintSourceForFrontPage3"); RaisePropertyChanged("PrintSourceForFrontPage4"); RaisePropertyChanged("PrintSourceForFrontPage5"); } }
        }
        /// <summary>
        /// Starts after the rows page 1 shows. With 10 targets and FrontPage1ContentCount 3, this
        /// yields targets 4 to 10.
        /// </summary>
        public IEnumerable<Views.Project.MAxisAbs> PrintSourceForFrontPage2
        {
            get
            {
                return PrintSource.Skip(FrontPage1ContentCount);
            }
        }
        /// <summary>
        /// A change moves the start of pages 3 to 5, so only those later slices are re-notified.
        /// </summary>
        public int FrontPage2ContentCount
        {
            get { return _frontPage2ContentCount; }
            set { if (Set<int>(ref _frontPage2ContentCount, value)) { RaisePropertyChanged("PrintSourceForFrontPage3"); RaisePropertyChanged("PrintSourceForFrontPage4"); RaisePropertyChanged("PrintSourceForFrontPage5"); } }
        }

        /// <summary>
        /// Skips the rows of pages 1 and 2. With counts 3 and 4, page 3 starts at the eighth
        /// target.
        /// </summary>
        public IEnumerable<Views.Project.MAxisAbs> PrintSourceForFrontPage3
        {
            get { return PrintSource.Skip(FrontPage1ContentCount + FrontPage2ContentCount); }
        }
        /// <summary>
        /// Only pages 4 and 5 start after page 3, so only they are re-notified.
        /// </summary>
        public int FrontPage3ContentCount
        {
            get { return _frontPage3ContentCount; }
            set { if (Set<int>(ref _frontPage3ContentCount, value)) { RaisePropertyChanged("PrintSourceForFrontPage4"); RaisePropertyChanged("PrintSourceForFrontPage5"); } }
        }
        /// <summary>
        /// Skips the rows of pages 1 to 3; the slice is re-evaluated each time it is read.
        /// </summary>
        public IEnumerable<Views.Project.MAxisAbs> PrintSourceForFrontPage4
        {
            get { return PrintSource.Skip(FrontPage1ContentCount + FrontPage2ContentCount + FrontPage3ContentCount); }
        }
        /// <summary>
        /// Only page 5 depends on this count.
        /// </summary>
        public int FrontPage4ContentCount
        {
            get { return _frontPage4ContentCount; }
            set { if (Set<int>(ref _frontPage4ContentCount, value)) { RaisePropertyChanged("PrintSourceForFrontPage5"); } }
        }
        /// <summary>
        /// Skips the rows of pages 1 to 4. When the counts already cover every target, the slice is
        /// empty.
        /// </summary>
        public IEnumerable<Views.Project.MAxisAbs> PrintSourceForFrontPage5
        {
            get { return PrintSource.Skip(FrontPage1ContentCount + FrontPage2ContentCount + FrontPage3ContentCount + FrontPage4ContentCount); }
        }
        /// <summary>
        /// No page follows page 5, so a change notifies only this property.
        /// </summary>
        public int FrontPage5ContentCount
        {
            get { return _frontPage5ContentCount; }
            set { if (Set<int>(ref _frontPage5ContentCount, value)) { } }
        }
        #endregion

        /// <summary>
        /// プリント情報、フロントページコンテンツの位置情報の更新を行う。
        /// </summary>
        public void UpdatePrintSource()
        {
            // Called after the axis tree or print targets change. It refreshes PrintSource and
            // every page slice, since the counts alone would not signal a change in the underlying
            // list.
            RaisePropertyChanged("PrintSource");
            RaisePropertyChanged("PrintSourceForFrontPage2");
            RaisePropertyChanged("PrintSourceForFrontPage3");
            RaisePropertyChanged("PrintSourceForFrontPage4");
            RaisePropertyChanged("PrintSourceForFrontPage5");
        }


        /// <summary>
        /// Print
        /// </summary>
        public bool ShowsPrintView
        {
            // Whether the print view is shown. Print toggles it and MenuClose clears it.
            get { return _showsPrintView; }
            // IsShowedSubWindow is raised even when the value did not change, because it depends
            // on both this flag and ShowToolsView.
            set { Set<bool>(ref _showsPrintView, value);
            RaisePropertyChanged("IsShowedSubWindow");
            }
        }

        /// <summary>
        /// Tools
        /// </summary>
        public bool ShowToolsView
        {
            // Whether the tools view is shown. ShowTools toggles it and MenuClose clears it.
            get { return _showToolsView; }
            // Raises the combined flag every time, as ShowsPrintView does.
            set { Set<bool>(ref _showToolsView, value);
            RaisePropertyChanged("IsShowedSubWindow");
            }
        }

        /// <summary>
        /// True while either the print or tools view is open. Remove, cut, copy and paste are
        /// blocked while it holds.
        /// </summary>
        private bool IsShowedSubWindow { get { return ShowsPrintView || ShowToolsView; } }

        #region 機構

        /// <summary>
        /// Mechanism tab of the current axis; reassigned by OnCurrentAxisChanging only.
        /// </summary>
        public MechanismViewModel MechanismViewModel
        {
            get { return _mechanismViewModel; }
            private set { Set<MechanismViewModel>(ref _mechanismViewModel, value); }
        }


        #endregion

        #region 伝達要素

        /// <summary>
        /// Transmission tab of the current axis; reassigned on axis switch.
        /// </summary>
        public TransmissionViewModel TransmissionViewModel
        {
            get { return _transmissionViewModel; }
            private set { Set<TransmissionViewModel>(ref _transmissionViewModel, value); }
        }

        #endregion

        #region 動作パターン
        /// <summary>
        /// Motion pattern tab of the current axis; reassigned on axis switch.
        /// </summary>
        public MotionPatternViewModel MotionPatternViewModel
        {
            get { return _motionPatternViewModel; }
            private set { Set<MotionPatternViewModel>(ref _motionPatternViewModel, value); }
        }

        #endregion

        #region モーター選択
        /// <summary>
        /// Motor selection tab of the current axis; reassigned on axis switch.
        /// </summary>
        public MotorSelectionViewModel MotorSelectionViewModel
        {
            get { return _motorSelectionViewModel; }
            private set { Set<MotorSelectionViewModel>(ref _motorSelectionViewModel, value); }
        }

        #endregion

        #region ドライブ選択
        /// <summary>
        /// Drive selection tab of the current axis; reassigned on axis switch.
        /// </summary>
        public DriveSelectionViewModel DriveSelectionViewModel
        {
            get { return _driveSelectionViewModel; }
            private set { Set<DriveSelectionViewModel>(ref _driveSelectionViewModel, value); }
        }

        #endregion
        #endregion

        #region コマンド

        #region ファイル領域で利用するメソッドのラッピング

        /// <summary>
        /// Commands are created lazily on first access and then reused, so bindings always get the
        /// same instance.
        /// </summary>
        private RelayCommand<GroupCategory> _addGroupCommand;
        public RelayCommand<GroupCategory> AddGroupCommand
        {
            get
            {
                if (_addGroupCommand == null)
                {
                    // Does nothing for single-axis projects. On success the new group becomes the
                    // current item, so the tree selects it.
                    _addGroupCommand = new RelayCommand<GroupCategory>(category =>
                    {
                        // Group editing exists only in multi-axis projects.
                        if (!Project.IsMultiPrj) return;

                        Project.AddGroup(category).Fold(l => FailedMessage(l), r => Project.CurrentItem = r);
                    });
                }

                return _addGroupCommand;
            }
        }

        /// <summary>
        /// Adds a child group whose category depends on the current group's type.
        /// </summary>
        private RelayCommand _addMultiAxisDriveGroupCommand;
        public RelayCommand AddMultiAxisDriveGroupCommand
        {
            get
            {
                if (_addMultiAxisDriveGroupCommand == null)
                {
                    _addMultiAxisDriveGroupCommand = new RelayCommand(() =>
                    {
                        // Ignored for single-axis projects, like the other tree-editing commands.
                        if (!Project.IsMultiPrj) return;

                        // ここでカテゴリを返ってくるグループによって変更する

                        MultiAxisType groupType = Project.CurrentGroup.GroupSetting.GroupCategory.Type;
                        // Default when the current group type matches none of the cases below: a
                        // Drive group with ParentType.None.
                        var category =
                            new GroupCategory(MultiAxisType.Drive, ParentType.None, 0);
                        // A Mechanism parent gets a Drive child. A MultiAxis parent gets a
                        // Mechanism child. A DriveTransmission parent gets a Drive child marked
                        // with its parent type. Every category is built with 0 as its last
                        // argument.
                        if (groupType == MultiAxisType.Mechanism)
                        {
                            category =
                            new GroupCategory(MultiAxisType.Drive, ParentType.MechanismParent, 0);
                        }
                        else if (groupType == MultiAxisType.MultiAxis)
                        {   
                            category =
                            new GroupCategory(MultiAxisType.Mechanism, ParentType.MultiAxisParent, 0);
                        }
                        else if (groupType == MultiAxisType.DriveTransmission)
                        {
                            category =
                            new GroupCategory(MultiAxisType.Drive, ParentType.DriveTransmissionParent, 0);
                        }

                        // Same result handling as AddGroupCommand: failures are shown by
                        // FailedMessage, success selects the new group.
                        Project.AddGroup(category).Fold(l => FailedMessage(l), r => Project.CurrentItem = r);
                    });
                }

                return _addMultiAxisDriveGroupCommand;
            }
        }


        /// <summary>
        /// Adds an axis to the multi-axis project and selects it.
        /// </summary>
        private RelayCommand _addAxisCommand;
        public RelayCommand AddAxisCommand
        {
            get
            {
                if (_addAxisCommand == null)
                {
                    _addAxisCommand = new RelayCommand(() =>
                    {
                        if (!Project.IsMultiPrj) return;


                        // The new axis becomes the current item; the resulting CurrentAxis change
                        // then rewires the tab view models through OnPropertyChanged.
                        Project.AddAxis().Fold(l => FailedMessage(l), r => Project.CurrentItem = r);


                    });
                }

                return _addAxisCommand;
            }
        }

        /// <summary>
        /// Changes the group's category and reinitializes it, but only after the user confirms.
        /// </summary>
        private RelayCommand<GroupCategory> _changeGroupAndInitialzeCommand;
        public RelayCommand<GroupCategory> ChangeGroupAndInitialzeCommand
        {
            get
            {
                if (_changeGroupAndInitialzeCommand == null)
                {
                    _changeGroupAndInitialzeCommand = new RelayCommand<GroupCategory>(category =>
                    {
                        if (!Project.IsMultiPrj) return;
                        
                        // Runs only when the user confirms the alert. FailedMessage is handed over
                        // as the error callback, so failures inside the change are shown the same
                        // way as for add and paste.
                        Action<string> action = _ => Project.ChangeGroupAndInitialze(category, FailedMessage);
                        Action<string> cancel = _ => { };
                        // The category's TypeName is passed as alert option text with the prefix
                        // shown. Cancel leaves the group unchanged.
                        AlertMessenger.Show((int)AlertNo.ChangeGroupAndInitialize, string.Empty, "`@" + category.TypeName, action, cancel);
                    });
                }

                return _changeGroupAndInitialzeCommand;
            }
        }


        #endregion

        #region 編集メニュー

        /// <summary>
        /// Deletes the current tree item after confirmation.
        /// </summary>
        private RelayCommand _removeCommand;
        public RelayCommand RemoveCommand
        {
            get
            {
                if (_removeCommand == null)
                {
                    _removeCommand = new RelayCommand(() =>
                    {
                        // Skipped when the item cannot be removed or when a print or tools view is
                        // open.
                        if (Project.CurrentItem.CanRemove&&!IsShowedSubWindow)
                        {
                            int alertNo = 0;
                            // Axes and groups use different confirmation texts; any item that is
                            // not an MAxis counts as a group.
                            if (Project.CurrentItem is MAxis)
                            {
                                alertNo = (int)AlertNo.ConfirmDeleteAxis;
                            }
                            else
                            {
                                alertNo = (int)AlertNo.ConfirmDeleteGroup;
                            }
                            // Reads Project.CurrentItem when the user confirms, not when the
                            // command starts.
                            Action<string> action = _ => Project.Remove(Project.CurrentItem);
                            Action<string> cancel = _ => { };
                            AlertMessenger.Show(alertNo, action, cancel);
                        } 
                    });
                }

                return _removeCommand;
            }
        }

        /// <summary>
        /// Cut is enabled only when a project exists, its copy-paste controller allows cutting, and
        /// no print or tools view is open.
        /// </summary>
        private RelayCommand _cutCommand;
        public RelayCommand CutCommand
        {
            get { return _cutCommand ?? (_cutCommand = new RelayCommand(() => Project.CopyPasteController.Cut(), () => Project?.CopyPasteController.CanCut == true && !IsShowedSubWindow)); }
        }

        /// <summary>
        /// Copy follows the same enabling rule as cut, using CanCopy.
        /// </summary>
        private RelayCommand _copyCommand;
        public RelayCommand CopyCommand
        {
            get { return _copyCommand ?? (_copyCommand = new RelayCommand(() => Project.CopyPasteController.Copy(), () => Project?.CopyPasteController.CanCopy == true && !IsShowedSubWindow)); }
        }

        /// <summary>
        /// Pastes through the project and selects the pasted item. Failures go through
        /// FailedMessage like the add commands.
        /// </summary>
        private RelayCommand _pasetCommand;
        public RelayCommand PasteCommand
        {
            get
            {
                if (_pasetCommand == null)
                {
                    _pasetCommand = new RelayCommand(() =>
                    {
                        Project.Paste().Fold(l => FailedMessage(l), r => Project.CurrentItem = r);
                    }, () => Project?.CopyPasteController.CanPaste == true && !IsShowedSubWindow);
                }

                return _pasetCommand;
            }
        }
        #endregion

        #region メニューの開閉
        /// <summary>
        /// Closes the menu and sub views. Whether it can run is controlled through
        /// EnabledMenuCommand.
        /// </summary>
        private ICommand _menuCommand;
        public ICommand MenuCommand
        {
            get
            {
                if (_menuCommand == null)
                {
                    // The can-execute delegate reads the field each time, so changing
                    // EnabledMenuCommand takes effect on the next query.
                    _menuCommand = new InvokeCommand(this, () => MenuClose(), _ => _enabledMenuCommand);
                }
                return _menuCommand;
            }
        }

        /// <summary>
        /// Starts as true, so the menu command is usable until something disables it.
        /// </summary>
        private bool _enabledMenuCommand = true;
        public bool EnabledMenuCommand
        {
            get { return _enabledMenuCommand; }
            // Notifies bindings of the new value.
            set { Set(ref _enabledMenuCommand, value); }
        }
        #endregion

        #region 印刷ビューコマンド
        /// <summary>
        /// 印刷ビュー表示のコマンド
        /// </summary>
        private RelayCommand _showsPrintViewCommand;
        /// <summary>
        /// Toggles the print view through Print, but not while the project is calculating.
        /// </summary>
        public RelayCommand ShowsPrintViewCommand
        {
            get
            {
                if (_showsPrintViewCommand == null)
                {
                    _showsPrintViewCommand = new RelayCommand(() =>
                    {
                        // While a calculation runs, the request is ignored without any message.
                        if (Project.IsCalculating)
                        {
                            return;
                        }

                        Print();

                    });
                }

                return _showsPrintViewCommand;
            }
        }
        #endregion

        #region ツールビューコマンド
        /// <summary>
        /// ツールビュー表示のコマンド
        /// </summary>
        private RelayCommand _showToolsViewCommand;
        /// <summary>
        /// Toggles the tools view; unlike the print command it is not blocked while calculating.
        /// </summary>
        public RelayCommand ShowToolsViewCommand
        {
            get
            {
                if (_showToolsViewCommand == null)
                {
                    _showToolsViewCommand = new RelayCommand(() =>
                    {
                        ShowTools();

                    });
                }

                return _showToolsViewCommand;
            }
        }
        #endregion
        #region ドロップオープンコマンド
        /// <summary>
        /// ドラックオープンファイルに対しての挙動ＰＧ
        /// </summary>
        private RelayCommand<string> _dropOpenCommand;
        /// <summary>
        /// Opens a dropped file after the usual unsaved-changes confirmation.
        /// </summary>
        public RelayCommand<string> DropOpenCommand
        {
            get
            {
                if (_dropOpenCommand == null)
                {
                    // The can-execute delegate below rejects null or empty paths, so LoadProject
                    // always receives a real path.
                    _dropOpenCommand = new RelayCommand<string>(path =>
                    {
                        try
                        {
                            LoadProject(path);
                        }
                        catch (Exception ex)
                        {
                            // Any exception from the load is recorded through App.SetException.
                            // The SystemError alert then offers to write the error log; the other
                            // choice only closes the alert.
                            App.SetException(ex);
                            AlertMessenger.Show((int)AlertNo.SystemError, _ => App.SaveErrorLog(), _ => { });
                        }

                    }, path => !string.IsNullOrEmpty(path));
                }

                return _dropOpenCommand;
            }
        }
        #endregion
        #region DataGridボタン　はてな？

        /// <summary>
        /// 計算停止 バグNo:145　仕様を調整。未計算を計算中にするのではダメだった
        /// </summary>
        private RelayCommand _calcCancelCommand;
        /// <summary>
        /// Stops the current axis's calculation, but only if it is not already cancelled.
        /// </summary>
        public RelayCommand CalcCancelCommand
        {
            get
            {

                if (_calcCancelCommand == null)
                {
                    _calcCancelCommand = new RelayCommand(() =>
                    {
                        if (!Project.CurrentAxis.IsCalculationCancel)
                        {
                            // Sends the stop status before calculation is disabled.
                            Project.CurrentAxis.Send(CalculationStatus.StopCalcCalcurate);
                            Project.CurrentAxis.CanCalculation = false;
                            // Keeps IsCalculationCancel as the negation of CanCalculation; after
                            // this it is true.
                            Project.CurrentAxis.IsCalculationCancel = !Project.CurrentAxis.CanCalculation;
                        }
                    });
                }

                return _calcCancelCommand;
            }
        }

        /// <summary>
        /// 計算スタート
        /// </summary>
        private RelayCommand _calcStartCommand;
        /// <summary>
        /// Resumes a cancelled calculation on the current axis; it does nothing if the axis was not
        /// cancelled.
        /// </summary>
        public RelayCommand CalcStartCommand
        {
            get
            {

                if (_calcStartCommand == null)
                {
                    _calcStartCommand = new RelayCommand(() =>
                    {
                        if (Project.CurrentAxis.IsCalculationCancel)
                        {
                            // 計算を止めている場合に、こんどは計算スタートさせたい場合は
                            Project.CurrentAxis.CanCalculation = true;
                            // Derived from CanCalculation again, so the cancel flag is now false
                            // and CalcCancelCommand can act later.
                            Project.CurrentAxis.IsCalculationCancel = !Project.CurrentAxis.CanCalculation;
                            // ここで計算中にする
                            Project.CurrentAxis.Send(CalculationStatus.Calculating);

                            // The Calculating status is sent first, then the restart event.
                            Project.CurrentAxis.Send(CalculationEvent.CalculationRestarted);
                        }
                    });
                }

                return _calcStartCommand;
            }
        }
        #endregion


        /// <summary>
        /// Called by the window when it closes. It runs the unsaved-changes prompt with an empty
        /// action, so the result only reports whether the user settled the prompt.
        /// </summary>
        private Func<bool> _closeConfirmCommand;
        public Func<bool> CloseConfirmCommand
        {
            // Returns true straight away for an unmodified project. Otherwise it returns true only
            // if the save or don't-save choice ran before AlertMessenger.Show returned.
            get { return _closeConfirmCommand ?? (_closeConfirmCommand = () => ConfirmSaveProject(AlertNo.SaveByClose, () => { })); }
        }

        #endregion

        #endregion

        #endregion

        #region カレント切り替え前処理
        /// <summary>
        /// Reads the axis's SizingModel and copies its sub view models into this view model's bound
        /// properties. Each tab and result area then shows that axis. The axis must not be null,
        /// since its SizingModel is read at once.
        /// </summary>
        private void OnCurrentAxisChanging(MAxis axis)
        {
            SizingModel model = axis.SizingModel;

            // The list order sets the tab order seen by SizingModelList bindings.
            SizingModelList = new List<SubViewModelBase>
                {
                    model.MechanismViewModel,
                    model.TransmissionViewModel,
                    model.MotionPatternViewModel,
                    model.MotorSelectionViewModel,
                    model.DriveSelectionViewModel
                };

            // Result views are switched together with the sizing tabs so both describe the same
            // axis.
            ResultListViewModel = model.ResultListViewModel;
            ResultDetailViewModel = model.ResultDetailViewModel;

            // The individual tab properties are set as well as the list, for bindings that use
            // them by name.
            MechanismViewModel = model.MechanismViewModel;
            TransmissionViewModel = model.TransmissionViewModel;

            MotionPatternViewModel = model.MotionPatternViewModel;
            MotorSelectionViewModel = model.MotorSelectionViewModel;
            DriveSelectionViewModel = model.DriveSelectionViewModel;
        }

        #region 例外データハンドリング
        /// <summary>
        /// Shows one alert for a collection of problems, but only when it is non-empty and every
        /// entry carries an AlertException. Any other collection is ignored without a message.
        /// </summary>
        private static void ShowWrong(WrongCollection wrongs)
        {
            if (wrongs.All(w => w.Exception is AlertException) && wrongs.HasWrong)
            {
                // Picks the lowest AxisNo first, with entries that are not AxisWrong counted as 0.
                // Ties go to the lowest ModelType, with entries lacking a ModelLoadException
                // counted as -1. For entries from axis 2 and axis 1 plus one without an axis, the
                // one without an axis is shown.
                Wrong w = wrongs.OrderBy(wrong => ((wrong as AxisWrong)?.AxisNo ?? 0)).ThenBy(wrong => (int?)((wrong.Exception as ModelLoadException)?.ModelType) ?? -1).First();

                AlertException ex = w.Exception as AlertException;
                // The wrong's own text is shown as the alert option, together with the exception's
                // option and commands.
                string option = w.ToString();
                AlertMessenger.Show((int)ex.AlertNo, option, ex.AlertOption, ex.GetCommands());
            }

        }

        #endregion
    }

        #endregion
}
