/*
 * Builds and maintains the chart setting for imported motion data. OnUnitTypeChanged creates a new
 * SmoothingWaveSetting for the chosen X and Y unit types. For each Y item, it styles the
 * unprocessed and the smoothed series from the static tables. It then forwards the plot-change
 * events of the new setting to ChartSettingChanged. OnXAxisChanged and OnYAxisChanged only rewrite
 * axis captions with the selected unit text. They, like RegisterPropertyChangedEvent, dereference
 * WaveSetting, so OnUnitTypeChanged has to run first.
 */
using SyneRia;
using BrareTraService.Chart;
using BrareTraService.Component;
using BrareTraService.Localization;
using ModelService.Component.Mechanism;
using ModelService.Component.Unit;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ModelService.Component.Motion.Import
{
    public class ChartSettingManager : ObservableObject
    {
        private SmoothingWaveSetting _waveSetting;
        public event EventHandler ChartSettingChanged;

        public SmoothingWaveSetting WaveSetting
        {
            get { return _waveSetting; }
            private set { Set(ref _waveSetting, value); }
        }

        /// <summary>
        /// Returns the application's initial display settings on each access; the class keeps no
        /// field of its own for them.
        /// </summary>
        public static WaveDisplaySettings WaveDisplaySettings => ApplicationInfo.InitialWaveDisplaySettings;

        /// <summary>
        /// Colors for the unprocessed series, keyed by item type; Position and SpeedCommand share
        /// one value. Only the five listed types have entries, so CreateChartSetting throws
        /// KeyNotFoundException for any other Y item type.
        /// </summary>
        private static readonly IDictionary<SpecificationType, CustomColor> BeforeColors = new Dictionary<SpecificationType, CustomColor>()
        {
            { SpecificationType.Position, new CustomColor(){A=0xff, R=0x00, G=0x41, B=0xff } },
            { SpecificationType.SpeedCommand, new CustomColor(){A=0xff, R=0x00, G=0x41, B=0xff } },
            { SpecificationType.Acceleration, new CustomColor(){A=0xff, R=0xff, G=0x28, B=0x00 } },
            { SpecificationType.MassOfLoad, new CustomColor(){A=0xff, R=0x66, G=0x33, B=0x00 } },
            { SpecificationType.Thrustload, new CustomColor(){A=0xff, R=0xFF, G=0x99, B=0x00 } },
            };
        /// <summary>
        /// Colors for the smoothed series; every listed type except Acceleration uses the same
        /// value.
        /// </summary>
        private static readonly IDictionary<SpecificationType, CustomColor> AfterColors = new Dictionary<SpecificationType, CustomColor>()
        {
            { SpecificationType.Position, new CustomColor(){A=0xff, R=0x35, G=0xa1, B=0x6b } },
            { SpecificationType.SpeedCommand, new CustomColor(){A=0xff, R=0x35, G=0xa1, B=0x6b } },
            { SpecificationType.Acceleration, new CustomColor(){A=0xff, R=0x00, G=0x00, B=0x00 } },
            { SpecificationType.MassOfLoad, new CustomColor(){A=0xff, R=0x35, G=0xa1, B=0x6b } },
            { SpecificationType.Thrustload, new CustomColor(){A=0xff, R=0x35, G=0xa1, B=0x6b } },
            };

        /// <summary>
        /// Line styles are applied to the smoothed series only: Acceleration is a plain line, and
        /// the others are smoothed lines with symbols.
        /// </summary>
        private static readonly IDictionary<SpecificationType, LineType> LineTypes = new Dictionary<SpecificationType, LineType>()
        {
            { SpecificationType.Position, LineType.LineSymbolsSmoothed  },
            { SpecificationType.SpeedCommand, LineType.LineSymbolsSmoothed },
            { SpecificationType.Acceleration, LineType.Line },
            { SpecificationType.MassOfLoad, LineType.LineSymbolsSmoothed },
            { SpecificationType.Thrustload, LineType.LineSymbolsSmoothed },
        };

        /// <summary>
        /// GraphでのイベントのRaisePropertyChanged⇒CalculationChanged⇒ChartSettingChanged
        /// </summary>
        public void RegisterPropertyChangedEvent()
        {
            // Using += with an event field adds the delegate list as it is at this moment.
            // Handlers subscribed to ChartSettingChanged afterwards are not forwarded, and nothing
            // is attached if it has no subscribers yet.
            WaveSetting.WavePlots.WavePlotsChanged += ChartSettingChanged;
            WaveSetting.SmoothedPlots.WavePlotsChanged += ChartSettingChanged;
        }

        public void OnUnitTypeChanged(LoadUnitType xItem, IEnumerable<LoadUnitType> yItems)
        {
            // The whole setting is replaced, so the forwarding has to be attached again to the new
            // plot collections right after.
            WaveSetting = CreateChartSetting(xItem, yItems);
            RegisterPropertyChangedEvent();
        }

        public void OnXAxisChanged(UnitTypeProvider provider)
        {
            var xAxisCaption = WaveSetting.WaveCaptions.XAxisCaption;
            // Keeps the caption's existing name and swaps in the selected unit's own Text.
            xAxisCaption.Update(WaveCaptionHelper.CreateWaveCaption(xAxisCaption.Name, provider.SelectedUnit.Text));
        }

        public void OnYAxisChanged(IEnumerable<LoadUnitType> items)
        {
            foreach (var item in items)
            {
                // Captions are looked up by item name, the same key CreateChartSetting uses for
                // display settings. The unit text goes through LogViewerPulseUnitHelper instead of
                // the unit's Text, unlike the X axis.
                var waveCaption = WaveSetting.WaveCaptions[item.Name];
                waveCaption.Update(WaveCaptionHelper.CreateWaveCaption(item.Name, LogViewerPulseUnitHelper.GetUnitText(item.Provider.SelectedUnit)));
            }
        }

        private static SmoothingWaveSetting CreateChartSetting(LoadUnitType xItem, IEnumerable<LoadUnitType> yItems)
        {
            var setting = new SmoothingWaveSetting(xItem, yItems);

            var beforeDisplaySetting = setting.WaveDisplaySettings;
            var afterDisplaySetting = setting.SmoothedDisplaySettings;
            foreach (var item in yItems)
            {
                beforeDisplaySetting[item.Name].LineColor = BeforeColors[item.Type];
                // Labels put the item name and a stage key into the form name(stage), both passed
                // as translation options. The unprocessed series keeps its default line type.
                beforeDisplaySetting[item.Name].Label = TranslateKeyFormter.ConvertArgumentFormat("{0}({1})", TranslateKeyFormter.ToTransOption(item.Name), TranslateKeyFormter.ToTransOption("BeforeProcessing"));

                afterDisplaySetting[item.Name].LineColor = AfterColors[item.Type];
                afterDisplaySetting[item.Name].LineType = LineTypes[item.Type];
                afterDisplaySetting[item.Name].Label = TranslateKeyFormter.ConvertArgumentFormat("{0}({1})", TranslateKeyFormter.ToTransOption(item.Name), TranslateKeyFormter.ToTransOption("AfterProcessing"));
            }

            return setting;
        }
    }
}
