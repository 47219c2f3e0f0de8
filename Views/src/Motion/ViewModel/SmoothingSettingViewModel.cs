/*
 * Backs the data processing page of the import wizard. It shows the smoothing setting, chart and
 * point counts of the same MotionPointManagerAbs used by the import setting page. Its constructor
 * hooks smoothed plot changes and the setting and error notifications, so SmoothedPointDataCount,
 * CanMove and IsOverPoints are re-raised. CanMove follows the same rule as on the import page, but
 * checks SmoothingSettingErrorInfos.
 */
using System.Linq;
using GalaSoft.MvvmLight;
using ModelService.Component.Motion.Import;

namespace Views.Motion.ViewModel
{
    public class SmoothingSettingViewModel : ViewModelBase, ISwitchViewModel
    {
        /// <summary>
        /// Fixed text, unlike the import page's header, which is read from the manager.
        /// </summary>
        public string Header { get; } = "DataProcessing";
        public SmoothingSettingViewModel(MotionPointManagerAbs motionPointManager)
        {
            MotionPointManager = motionPointManager;
            ChartSettingManager.WaveSetting.SmoothedPlots.WavePlotsChanged += (s, e) =>
            {
                RaisePropertyChanged(nameof(SmoothedPointDataCount));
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
        public bool CanMove => !Setting.HasError && !ErrorInfos.WhetherOtherErrorItem(ImportPointError.OverPoints);
        public bool IsOverPoints => ErrorInfos.WhetherErrorItem(ImportPointError.OverPoints);
        public MotionPointManagerAbs MotionPointManager { get; }
        public ImportedFileType Type => MotionPointManager.ImportedFileType;
        public SmoothingSetting Setting => MotionPointManager.SmoothingSetting;
        public ChartSettingManager ChartSettingManager => MotionPointManager.ChartSettingManager;
        /// <summary>
        /// No notification is raised for this count; bindings see a new value only when they
        /// re-read it.
        /// </summary>
        public int ImportPointDataCount => MotionPointManager.CalculationPoints.ImportedPoints.Count();
        public int SmoothedPointDataCount => MotionPointManager.CalculationPoints.SmoothedPoints.Count();
        public ImportErrorInfos ErrorInfos => MotionPointManager.SmoothingSettingErrorInfos;
    }
}
