/*
 * Carries the display state of one section drawn as a rectangle on a chart: its horizontal extent,
 * selection, error and cut marks. Begin and end are kept in standard units and scaled by XFactor
 * when read. Setting either the interval or the factor therefore raises change notifications for
 * the derived BeginX and EndX. A non-empty CutID marks the section as cut, and ReleaseCutID clears
 * the mark.
 */
using GalaSoft.MvvmLight;
using BrareTraService.Chart;
using ModelService.Component.Unit;
using System;
using System.ComponentModel;
using ModelService.Calculation.Motion;

namespace ModelService.Component.Motion
{
    public class SectionStatus : ObservableObject, IStatusRectangle, INotifyPropertyChanged
    {
        decimal _xFactor;
        StandardValue _beginXInner;
        StandardValue _endXInner;

        //Waveform_OverWriteSection    cutID
        public Guid CutID
        {
            get => _cutID;
            set
            {
                // Only IsCutted is notified, as the value derived from the ID.
                _cutID = value;
                RaisePropertyChanged(nameof(IsCutted));
            }
        }

        public void ReleaseCutID()
        {
            CutID = Guid.Empty;
        }

        /// <summary>
        /// XFactor starts at zero, so BeginX and EndX read as 0 until a factor is set.
        /// </summary>
        public decimal XFactor
        {
            get => _xFactor;
            set
            {
                _xFactor = value;
                //Inner値から算出するので、Factor変更を通知するとプロパティの再取得が行われる
                RaisePropertyChanged(nameof(EndX));
                RaisePropertyChanged(nameof(BeginX));
            }
        }
        private StandardValue BeginXInner
        {
            get => _beginXInner;
            set { _beginXInner = value; RaisePropertyChanged(nameof(BeginX)); }
        }
        private StandardValue EndXInner
        {
            get => _endXInner;
            set { _endXInner = value; RaisePropertyChanged(nameof(EndX)); }
        }
        /// <summary>
        /// For example, BeginXInner 2.5 with XFactor 1000 gives BeginX 2500.0.
        /// </summary>
        public double BeginX => (double)(BeginXInner * XFactor).Value;
        public double EndX => (double)(EndXInner * XFactor).Value;

        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        public bool IsError
        {
            get => _isError;
            set => Set(ref _isError, value);
        }

        public bool IsCutted => (CutID != Guid.Empty);

        public void UpdateIntervel(SectionInterval waveformInterval)
        {
            // Each assignment raises its own notification, so BeginX and EndX are refreshed
            // separately.
            BeginXInner = waveformInterval.BeginX;
            EndXInner = waveformInterval.EndX;
        }

        // Waveform_OverWriteSection    cutID の初期値は Empty
        private Guid _cutID = Guid.Empty;

        private bool _isSelected = false;
        private bool _isError = false;
    }
}
