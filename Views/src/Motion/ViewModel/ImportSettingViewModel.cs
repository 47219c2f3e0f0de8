/*
 * Backs the first page of the import wizard. It exposes the file path, import setting, data table,
 * chart and error state of a shared MotionPointManagerAbs. The constructor hooks chart plot
 * changes and the setting and error notifications, so DataCount, CanMove and IsOverPoints are
 * re-raised when their sources change. GetCurrentSetting hands back this instance as the
 * ICurrentSetting.
 */
using System.Linq;
using GalaSoft.MvvmLight;
using ModelService.Component.Motion.Import;
using BrareTra.Input;
using BrareTraService.Chart;

namespace Views.Motion.ViewModel
{
    public class ImportSettingViewModel : ViewModelBase, ISwitchViewModel, ICurrentSetting
    {
        public ImportSettingViewModel(string filePath, IImportUserSetting userSetting, MotionPointManagerAbs motionPointManager)
        {
            FilePath = filePath;
            SelectedTabItem = userSetting.SelectedTabItem;
            MotionPointManager = motionPointManager;

            ChartSettingManager.WaveSetting.WavePlots.WavePlotsChanged += (s, e) =>
            {
                RaisePropertyChanged(nameof(DataCount));
            };

            Setting.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Setting.HasError)) { RaisePropertyChanged(nameof(CanMove)); }
            };

            ErrorInfos.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(ErrorInfos.HasError))
                {
                    RaisePropertyChanged(nameof(CanMove));
                    RaisePropertyChanged(nameof(IsOverPoints));
                }
            };
        }
        public string Header => MotionPointManager.Header;
        public string FilePath { get; }
        /// <summary>
        /// False when the setting has an error, or when ErrorInfos.WhetherOtherErrorItem returns
        /// true for OverPoints. The OverPoints case itself is surfaced through IsOverPoints rather
        /// than here.
        /// </summary>
        public bool CanMove => !Setting.HasError && !ErrorInfos.WhetherOtherErrorItem(ImportPointError.OverPoints);
        /// <summary>
        /// Seeded from the user setting; assigning it raises no change notification.
        /// </summary>
        public int SelectedTabItem { get; set; }
        public bool IsOverPoints => ErrorInfos.WhetherErrorItem(ImportPointError.OverPoints);
        MotionPointManagerAbs MotionPointManager { get; }
        public ImportSettingAbs Setting => MotionPointManager.ImportSetting;
        public DataTableManager DataTableManager => MotionPointManager.DataTableManager;
        public ChartSettingManager ChartSettingManager => MotionPointManager.ChartSettingManager;
        public int DataCount => MotionPointManager.CalculationPoints.ImportedPoints.Count();
        public ImportErrorInfos ErrorInfos => MotionPointManager.ImportSettingErrorInfos;

        public ICurrentSetting GetCurrentSetting() => this;
    }
}
