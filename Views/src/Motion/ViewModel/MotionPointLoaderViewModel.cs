/*
 * Drives the two-page motion point import wizard. The constructor picks a CSV or log viewer point
 * manager based on the file type. It then builds an import setting page and a smoothing page that
 * share that manager and wraps them in a back/next page list. Next raises PageChanged, whose
 * handler calls OnSmoothingSetting on the manager, before moving on. Apply checks the combined
 * point count against the project limit before invoking the callback given to Initialize, and
 * Cancel invokes the other callback.
 */
using System;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ModelService.Component.Motion.Import;
using ModelService.Component.Project;
using ModelService.Component;
using ModelService.Component.Mechanism;
using SyneRia.Core;
using SyneRia.Collections;
using System.Collections.Generic;
using BrareTra.UIKit;

namespace Views.Motion.ViewModel
{
    public class MotionPointLoaderViewModel : ViewModelBase
    {
        public event EventHandler PageChanged;

        public MotionPointLoaderViewModel(
            string filePath,
            ImportedFileData fileData,
            IEnumerable<LoadUnitType> units,
            int prjTotalCount,
            Option<StandardValue> sectionTime,
            IImportUserSetting userSetting,
            MechanismType mechanismType)
        {

            MotionPointManagerAbs motionPointManager = null;
            // Every non-CSV file is treated as log viewer data, so fileData must then be an
            // ImportedLogViewerData or the cast throws InvalidCastException.
            if (fileData.GetImportedFileType() == ImportedFileType.Csv)
            {
                motionPointManager = new MotionPointManager(
                    fileData,
                    units, 
                    sectionTime,
                    userSetting,
                    mechanismType
                    );
            }
            else
            {
                motionPointManager = new MotionPointManagerLV(
                    (ImportedLogViewerData)fileData,
                    units,
                    sectionTime,
                    userSetting,
                    mechanismType
                    );
            }

            // Only NextCommand raises this event, so OnSmoothingSetting runs when moving forward
            // and never on Prev.
            PageChanged += (s, e) => motionPointManager.OnSmoothingSetting();

            ISwitchViewModel[] viewModels = CreateViewModels(filePath, userSetting, motionPointManager);

            // Relies on CreateViewModels putting the ImportSettingViewModel first; with another
            // page at index 0 the as-cast gives null and this line throws.
            GetCurrentSetting = (viewModels[0] as ImportSettingViewModel).GetCurrentSetting;
            // Stored as a delegate, so each call, including each ApplyCommand check, invokes
            // CreateImportedPoints again.
            CreateMotionPointData = motionPointManager.CreateImportedPoints;
            PageList = new MoveBackAndNextList<ISwitchViewModel>(viewModels);
            // Count of points already in the project; ApplyCommand adds the new points to it when
            // checking the limit.
            TotalCount = prjTotalCount;
        }

        public MoveBackAndNextList<ISwitchViewModel> PageList { get; }
        public Func<ImportedResult> CreateMotionPointData { get; }
        public Func<ICurrentSetting> GetCurrentSetting { get; }
        int TotalCount { get; }
        // 読込み完了時のコールバック
        Action OnApply { get; set; }
        // キャンセル押下時のコールバック
        Action OnCancel { get; set; }

        RelayCommand _prevCommand;
        public RelayCommand PrevCommand
        {
            get => _prevCommand
                            ?? (_prevCommand = new RelayCommand(
                                        () => PageList.MoveBack()));
        }

        RelayCommand _nextCommand;
        public RelayCommand NextCommand
        {
            get => _nextCommand
                            ?? (_nextCommand = new RelayCommand(
                                        () =>
                                        {
                                            // PageChanged is raised before MoveNext, so
                                            // OnSmoothingSetting runs before the next page is
                                            // reached.
                                            PageChanged?.Invoke(this, new EventArgs());
                                            PageList.MoveNext();
                                        }));
        }


        RelayCommand _applyCommand;
        public RelayCommand ApplyCommand
        {
            get => _applyCommand
                            ?? (_applyCommand = new RelayCommand(
                                        () =>
                                        {
                                            // Example: with 900 points already in the project, 150
                                            // imported points and a limit of 1000, the total of
                                            // 1050 exceeds the limit. The alert is shown and
                                            // OnApply is not called. At exactly the limit, the
                                            // import proceeds.
                                            if (TotalCount + CreateMotionPointData().Points.Points.Count() > ProjectSetting.UpperLimitOfPoints)
                                            {
                                                AlertMessenger.Show(
                                                    ModelService.AlertNo.TooManyTotalMotionPatternError,
                                                    s => { });
                                            }
                                            else
                                            {
                                                OnApply();
                                            }
                                        }));
        }

        RelayCommand _cancelCommand;
        public RelayCommand CancelCommand
        {
            get => _cancelCommand
                            ?? (_cancelCommand = new RelayCommand(
                                        () => OnCancel()));
        }

        /// <summary>
        /// Must be called before ApplyCommand or CancelCommand executes, since both invoke these
        /// callbacks directly.
        /// </summary>
        public void Initialize(Action onApply, Action onCancel)
        {
            OnApply = onApply;
            OnCancel = onCancel;
        }

        /// <summary>
        /// Order matters: the constructor reads index 0 as the ImportSettingViewModel for
        /// GetCurrentSetting.
        /// </summary>
        static ISwitchViewModel[] CreateViewModels(string filePath, IImportUserSetting userSetting, MotionPointManagerAbs motionPointManager)
            => new ISwitchViewModel[]
            {
                new ImportSettingViewModel(filePath, userSetting, motionPointManager),
                new SmoothingSettingViewModel(motionPointManager)
            };

    }
}
