using System;
using System.ComponentModel;
using BrareTraService.MMvvmLight;
using ModelService.Component.Unit;
using SyneRia.Extensions;

namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// 取り込んだ点列の平滑化（ノイズ除去・間引き）の設定
    /// The noise cut takes a cut-off frequency [Hz] and is offered only for evenly spaced points
    /// whose interval is not too big; its upper limit is the Nyquist frequency 1/(2·interval).
    /// Thinning takes the number of points to keep, from 2 up to the number of imported points.
    /// Every valid change of a setting runs the smoothing again.
    /// </summary>
    public class SmoothingSetting : SerializableObservableObject
    {
        private const decimal MinCutoffFrequency = 0.001m;
        private const int MinThinningPoints = 2;

        private readonly Action _onSmoothing;

        public SmoothingSetting(ImportedFileType importedFileType, Action onSmoothing)
        {
            ImportedFileType = importedFileType;
            _onSmoothing = onSmoothing;

            CutoffFrequency = new ImportSettingElement(UnitUtility.UnitType.None) { Caption = nameof(CutoffFrequency), StaticUnitText = "Hz" };
            CutoffFrequency.ValueProvider.DisplayDecimalScale = 3;
            CutoffFrequency.ValueProvider.DisplayValue = 1m.ToInvariantString();
            ThinningPoints = new ImportSettingElement(UnitUtility.UnitType.None) { Caption = nameof(ThinningPoints), StaticUnitText = "-" };
            ThinningPoints.ValueProvider.DisplayDecimalScale = 0;
            ThinningPoints.ValueProvider.DisplayValue = MinThinningPoints.ToString();

            CutoffFrequency.ValueProvider.PropertyChanged += OnElementValueChanged;
            ThinningPoints.ValueProvider.PropertyChanged += OnElementValueChanged;
        }

        public ImportedFileType ImportedFileType { get; }

        /// <summary>
        /// カットオフ周波数 [Hz]
        /// </summary>
        public ImportSettingElement CutoffFrequency { get; }

        /// <summary>
        /// 間引き後の点数
        /// </summary>
        public ImportSettingElement ThinningPoints { get; }

        public virtual bool HasError
        {
            get { return (CutoffFrequency.IsVisible && CutoffFrequency.HasError) || (ThinningPoints.IsVisible && ThinningPoints.HasError); }
        }

        /// <summary>
        /// Sets which settings are offered and their ranges for newly imported points.
        /// </summary>
        public void UpdateElement(bool isIntervalEven, bool isIntervalNotBigger, decimal interval, int pointCount)
        {
            CutoffFrequency.IsVisible = isIntervalEven && isIntervalNotBigger && interval > 0m;
            if (CutoffFrequency.IsVisible)
            {
                UpdateCutoffFrequencyRange(interval);
            }

            ThinningPoints.IsVisible = pointCount > MinThinningPoints;
            if (ThinningPoints.IsVisible)
            {
                ThinningPoints.ValueProvider.DisplayValue = pointCount.ToString();
                ThinningPoints.SetValidationInfoAndValidate(MinThinningPoints, pointCount);
            }
            RaisePropertyChanged(nameof(HasError));
        }

        /// <summary>
        /// The cut-off frequency may go up to the Nyquist frequency of the interval [s].
        /// </summary>
        public void UpdateCutoffFrequencyRange(decimal interval)
        {
            if (interval > 0m)
            {
                CutoffFrequency.SetValidationInfoAndValidate(MinCutoffFrequency, 1m / (2m * interval));
            }
        }

        protected void OnElementValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ValueProvider.StandardValue) || e.PropertyName == nameof(ValueProvider.HasError))
            {
                RaisePropertyChanged(nameof(HasError));
                if (!HasError)
                {
                    _onSmoothing?.Invoke();
                }
            }
        }
    }
}
