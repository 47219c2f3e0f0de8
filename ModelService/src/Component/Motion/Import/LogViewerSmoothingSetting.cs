using ModelService.Component.Unit;
using SyneRia.Extensions;

namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// LogViewer ファイルの平滑化設定
    /// The sampling interval of a LogViewer file may vary, so the interval the noise cut works
    /// with is a setting of its own, starting at the most frequent interval of the file.
    /// </summary>
    public class LogViewerSmoothingSetting : SmoothingSetting
    {
        public LogViewerSmoothingSetting(ImportedFileType importedFileType, System.Action onSmoothing, UnitTypeProvider timeUnitProvider, decimal mostInterval)
            : base(importedFileType, onSmoothing)
        {
            TimeInterval = new ImportSettingElement(UnitUtility.UnitType.Time) { Caption = nameof(TimeInterval) };
            TimeInterval.UnitTypeProvider.SelectedUnit = timeUnitProvider.SelectedUnit;
            TimeInterval.ValueProvider.DisplayValue = mostInterval.ToInvariantString();
            TimeInterval.SetValidationInfoAndValidate(0.001m, 999.999m);
            TimeInterval.ValueProvider.PropertyChanged += OnElementValueChanged;
        }

        /// <summary>
        /// 時間間隔（ノイズ除去に使う）
        /// </summary>
        public ImportSettingElement TimeInterval { get; }

        public override bool HasError
        {
            get { return base.HasError || (TimeInterval.IsVisible && TimeInterval.HasError); }
        }
    }
}
