/*
 * Holds the state of one chart: its X and Y items, captions, plots, slider, Y-scale and display
 * settings, and the full and zoomed axis ranges. The constructor wires plot, slider, Y-scale and
 * visibility changes to one shared recalculation, UpdateChartRange. That method recomputes the
 * full X range, the zoomed X window from the slider fractions, and a Y range for each visible Y
 * item. SetStatusRectangles stores status rectangles together with a selection callback, and
 * OnRectangleSelected forwards a selection to that callback.
 */
using GalaSoft.MvvmLight.Command;
using BrareTraService.MMvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareTraService.Chart {

  public class ChartSetting : SerializableObservableObject {
    public Action SetFocusOnRectangle { get; set; }

    public ChartSetting(string xItem, IEnumerable<string> yItems, WaveCaption xCaption, IDictionary<string, WaveCaption> yCaptions,
                        SliderSetting sliderSetting, WaveYScaleSettings scaleSettings, WaveDisplaySettings displaySettings,WaveExpanderSetting waveExpanderSetting) {
      this.XAxisItem = xItem;
      this.YAxisItems = yItems;

      this.WaveDisplaySettings = displaySettings;
      this.SliderSetting = sliderSetting;
      this.WaveYScaleSettings = scaleSettings;
      this.WaveExpanderSetting = waveExpanderSetting;

      this.WaveCaptions = new WaveCaptions(xCaption, yCaptions);
      this.WavePlots = new WavePlots(yItems);

      // Both X ranges start at the plots' full XMin..XMax, so until the first change event the
      // zoom range ignores the slider's current bounds.
      this.FullChartXRange = new ChartRange(this.WavePlots.XMin, this.WavePlots.XMax, 0);
      this.ZoomChartXRange = new ChartRange(this.WavePlots.XMin, this.WavePlots.XMax, 0);
      this.ZoomChartYRanges = new ChartRanges(yItems, this.WavePlots, 0.1);


      // Handlers are attached only after every range object exists, because each handler calls
      // UpdateChartRange, which writes to all three of them.
      this.WavePlots.WavePlotsChanged += this.OnPlotsUpdated;

      this.SliderSetting.SliderSettingChanged += this.OnSliderSettingChanged;

      this.WaveYScaleSettings.WaveYScaleSettingsChanged += this.OnYScaleSettingChanged;

      displaySettings.RegisterVisibltyChangedWeakEvent(this, this.OnWaveIsVisibleChanged);
    }

    /// <summary>
    /// Stays null until SetStatusRectangles runs, so OnRectangleSelected does nothing before then.
    /// </summary>
    private Action<IStatusRectangle> rectangleSelected;
    private IList<IStatusRectangle> _statusRectangles;


    public void OnRectangleSelected(IStatusRectangle status) {
      this.rectangleSelected?.Invoke(status);
    }

    /// <summary>
    /// Returns null until SetStatusRectangles has been called.
    /// </summary>
    public IEnumerable<IStatusRectangle> StatusRectangles => this._statusRectangles;

    public void SetStatusRectangles(IEnumerable<IStatusRectangle> statusRectangles, Action<IStatusRectangle> selectedAction) {
      rectangleSelected = selectedAction;
      // ToList copies the sequence, so later changes to the caller's collection are not seen until
      // this method is called again.
      this._statusRectangles = statusRectangles.ToList();
      // The property name is passed as a literal, so renaming StatusRectangles also requires
      // changing this string.
      this.RaisePropertyChanged("StatusRectangles");
    }

    public string XAxisItem { get; }

    public IEnumerable<string> YAxisItems { get; }

    /// <summary>ラベルと現在表示中の波形のセット</summary>
    public WaveCaptions WaveCaptions { get; }

    public WavePlots WavePlots { get; }

    public SliderSetting SliderSetting { get; }

    /// <summary>軸範囲</summary>
    public WaveYScaleSettings WaveYScaleSettings { get; }

    public WaveDisplaySettings WaveDisplaySettings { get; }
    public WaveExpanderSetting WaveExpanderSetting { get; }

    public ChartRange FullChartXRange { get; }

    /// <summary>拡大中のX位置範囲</summary>
    public ChartRange ZoomChartXRange { get; }

    public ChartRanges ZoomChartYRanges { get; }

    private RelayCommand _optimizeScaleCommand;    // 軸範囲最適化コマンド

    /// <summary>
    /// Built on first access and reused afterwards.
    /// </summary>
    public RelayCommand OptimizeScaleCommand =>
      this._optimizeScaleCommand ?? ( this._optimizeScaleCommand = new RelayCommand(() => this.WaveYScaleSettings.Optimisation())
    );



    private void UpdateChartRange() {
      this.FullChartXRange.Update(this.WavePlots.XMin, this.WavePlots.XMax);

      // Slider bounds are fractions of XMax - XMin, offset by XMin, e.g. XMin 0, XMax 200, Lower 0.25, Upper
      // 0.5 gives 50..100.
      var zoomChartXMin = this.WavePlots.XMin + (this.WavePlots.XMax - this.WavePlots.XMin) * this.SliderSetting.Lower;
      var zoomChartXMax = this.WavePlots.XMin + (this.WavePlots.XMax - this.WavePlots.XMin) * this.SliderSetting.Upper;
      this.ZoomChartXRange.Update(zoomChartXMin, zoomChartXMax);

      // This is a lazy query that is evaluated twice below. Hidden items end up in neither group,
      // so they get no Y range at all.
      var visiblePlots = this.YAxisItems.Where(t => this.WaveDisplaySettings[t].IsVisible);

      // Manual items take their range from their Y-scale setting, regardless of the zoom window.
      var manualPlots = visiblePlots.Where(t => !(this.WaveYScaleSettings[t].Auto))
                                    .ToDictionary(t => t, t => ChartSettingHelper.CreateRange(this.WaveYScaleSettings[t]));

      // Auto items are sized from plot data inside the zoomed X window, and AlignZeroPosition is
      // applied to all of them together.
      var range = ChartSettingHelper.AlignZeroPosition(
                                     visiblePlots.Where(t => this.WaveYScaleSettings[t].Auto)
                                                 .ToDictionary(t => t, t => ChartSettingHelper.CreateRange(this.WavePlots[t], zoomChartXMin, zoomChartXMax)));

      // Merges the manual ranges and the aligned auto ranges into the single map handed to
      // ZoomChartYRanges.
      var newRanges = manualPlots.Concat(range).ToDictionary(i => i.Key, i => i.Value);

      this.ZoomChartYRanges.Update(newRanges);
    }

    /// <summary>
    /// All four change handlers take this same path and recalculate every range, whichever setting
    /// changed.
    /// </summary>
    private void OnPlotsUpdated(object sender, EventArgs args) {
      this.UpdateChartRange();
    }

    private void OnSliderSettingChanged(object sender, EventArgs args) {
      this.UpdateChartRange();
    }

    private void OnYScaleSettingChanged(object sender, EventArgs args) {
      this.UpdateChartRange();
    }

    private void OnWaveIsVisibleChanged(WaveDisplaySetting setting) {
      this.UpdateChartRange();
    }


  }
}
