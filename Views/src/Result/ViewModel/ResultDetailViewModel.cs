/*
 * Shows the details and waveform chart of the single-axis result chosen in the result table.
 * Initialize stores the axis setting and load mechanism, then hands the mechanism's caption and
 * unit functions to the base class, which builds the chart. Overrides of CreateWaveCaption and
 * CreateChartPoints give motor-end speed and torque fixed units that depend on whether the axis is
 * a linear servo and on the current speed unit. A SpeedUnit message redraws captions and points so
 * they stay in step. FrontModule and RelayModule build purchase text for linear motors from the
 * selected item's motor info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using ModelService;
using ModelService.Component;
using ModelService.Component.Mechanism;
using ModelService.Component.MModel;
using ModelService.Component.Motion;
using ModelService.Component.Project;
using ModelService.Component.Result;
using ModelService.Component.Unit;
using ModelService.Component.UnitSetting;
using SyneRia;
using SyneRia.Extensions;
using SyneRia.Math;
using BrareTraService.Chart;
using SpeedUnit = ModelService.Component.Motion.SpeedUnit;

namespace Views.Result.ViewModel
{
    /// <summary>
    /// ResultListに対応した結果詳細情報のViewModel
    /// </summary>
    [DataContract(Namespace = "")]
    public partial class ResultDetailViewModel : ResultDetailViewModelAbs<ResultItem>
    {
        /// <summary>
        /// プロットグラフのYアイテム
        /// </summary>
        private IEnumerable<SpecificationType> _yItems;

        /// <summary>
        /// 携わってる軸情報
        /// </summary>
        private MAxisSetting AxisSetting { get; set; }

        /// <summary>
        /// 負荷機構
        /// </summary>
        private LoadMechanism LoadMechanism { get; set; }

        /// <summary>
        /// アンプ前段のモジュールを取得します。
        /// </summary>
        public string FrontModule
        {
            get
            {
                // An empty string is returned when nothing is selected, when the motor info is not
                // LinearMotorInfo, or when PurchaseName has no value (the first Match branch).
                if (SelectedItem != null)
                {
                    var linearMotorInfo = SelectedItem.MotorizeAxisKey.MotorInfo as LinearMotorInfo;
                    if (linearMotorInfo != null)
                    {
                        return linearMotorInfo.PurchaseName.Match(() => string.Empty,
                                          v => v.FrontModule + " `@FrontSetsorRelaySet");
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 中継モジュールを取得します。
        /// </summary>
        public string RelayModule
        {
            get
            {
                if (SelectedItem != null)
                {
                    var linearMotorInfo = SelectedItem.MotorizeAxisKey.MotorInfo as LinearMotorInfo;
                    if (linearMotorInfo != null)
                    {
                        // The text depends on RelayModuleNumber. If it is 1, the module name, a
                        // space and the singular suffix are returned. If it is more than 1, say 3,
                        // the result is the module name, a space, "3" and the plural suffix with
                        // no space before it. If it is 0 or negative, "-" is returned.
                        return linearMotorInfo.PurchaseName.Match(() => string.Empty,
                                          v => { if (v.RelayModuleNumber == 1) { return v.RelayModule + " `@FrontSetsorRelaySet"; } else if (v.RelayModuleNumber > 1) { return v.RelayModule + " " + v.RelayModuleNumber.ToString() + "`@FrontSetsorRelaySets"; } return "-"; });
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// SpeedUnit automatically changed
        /// </summary>
        /// <param name="unit">SpeedUnit</param>
        private void OnSpeedUnitChanged(SpeedUnit unit)
        {
            // The speed caption and the speed points both depend on the current speed unit, so
            // both are rebuilt together. Each call does nothing while no item is selected.
            UpdateChartCaptions();
            UpdateChartPoints();
        }

        /// <summary>
        /// 結果テーブルのカラム情報
        /// </summary>
        protected override ResultListInfo ResultListInfo => ApplicationInfo.ResultListInfo;

        /// <summary>
        /// プロットグラフのXアイテム
        /// ResultDetailViewModelはモータ回転数固定
        /// </summary>
        protected override SpecificationType XItem => SpecificationType.Time;

        /// <summary>
        /// 計算過程を表示するコマンドです。
        /// </summary>
        private RelayCommand _showCalculationProcessCommand;

        /// <summary>
        /// 計算過程を表示するコマンドを取得します。
        /// </summary>
        public RelayCommand ShowCalculationProcessCommand
        {
            get
            {
                // The command is created once, on first access. When run, it sends true on the
                // "HierarchicalCalculationProcess" token of the default messenger.
                if (_showCalculationProcessCommand == null)
                    _showCalculationProcessCommand = new RelayCommand(() =>
                        Messenger.Default.Send(true, "HierarchicalCalculationProcess"));
                return _showCalculationProcessCommand;
            }
        }

        /// <summary>
        /// 計算過程を表示するコマンドの有効/無効を取得します
        /// </summary>
        public bool IsEnabledCalculationProcess => LoadMechanism.MechType != MechanismType.contact_link && 
                                                   LoadMechanism.MechType != MechanismType.gear;

        /// <summary>
        /// 軸情報を与えて初期処理をする
        /// </summary>
        /// <param name="axisSetting"></param>
        /// <param name="loadMechanism"></param>
        public void Initialize(MAxisSetting axisSetting, LoadMechanism loadMechanism)
        {
            // These fields must be set before the base Initialize runs. Building the chart there
            // calls the CreateWaveCaption override, which reads AxisSetting.
            AxisSetting = axisSetting;
            LoadMechanism = loadMechanism;

            // The mechanism's methods are passed as delegates. Captions and unit types for the
            // items this class does not override are resolved through the load mechanism, using
            // the axis's unit list.
            Initialize(loadMechanism.CreateWaveCaption, loadMechanism.GetSpecificationUnitType, axisSetting.AxisUnitList, axisSetting.WaveDisplaySettings);
        }

        /// <summary>
        /// イベント登録
        /// </summary>
        /// <param name="onResultUpdated">ResultDetailのSelectedItemが変更された時に実行するアクション</param>
        public override void RegisterEvent(Action<MotorizeCommonKeyAbs, bool> onResultUpdated)
        {
            // The base stores the update callback and the secret-function subscription. This class
            // adds only the speed unit message.
            base.RegisterEvent(onResultUpdated);
            this.Register<SpeedUnit>(this, OnSpeedUnitChanged);
        }

        /// <summary>
        /// イベント登録解除
        /// </summary>
        public override void UnregisterEvent()
        {
            // This class's own registration is removed first, then the base removes this instance
            // from Messenger.Default.
            Unregister(this);
            base.UnregisterEvent();
        }

        #region Chart関連

        /// <summary>
        /// LinearMotionによって単位を変える特殊な場合は、CreateWaveCaptionをoverrideしています。
        /// </summary>
        protected override WaveCaption CreateWaveCaption(SpecificationType type)
        {
            // Only MotorEndSpeed and Torque get fixed units here. Every other item falls through
            // to the base, which uses the user's selected unit.
            switch (type)
            {
                case SpecificationType.MotorEndSpeed:
                    // A linear servo is checked before the speed unit, so a linear axis is always
                    // labelled in m/s, even when the operating-frequency unit is chosen.
                    if(AxisSetting.IsLinearServo)
                    {
                        return WaveCaptionHelper.CreateWaveCaption("MotorEndSpeed", "m/s");
                    }

                    if (AxisSetting.SpeedUnitGetter() == SpeedUnit.OperatingFrequency)
                    {
                        return WaveCaptionHelper.CreateWaveCaption("MotorEndSpeed", "Hz");
                    }
                    return WaveCaptionHelper.CreateWaveCaption("MotorEndSpeed", "r/min");

                case SpecificationType.Torque:
                    if (AxisSetting.IsLinearServo)
                    {
                        return WaveCaptionHelper.CreateWaveCaption("MotorEndThrust", "N");
                    }
                    // The rotary case shows torque in N・m. The linear case above shows thrust in N
                    // under a different caption name.
                    return WaveCaptionHelper.CreateWaveCaption("MotorEndTorque", "N・m");
            }

            return base.CreateWaveCaption(type);
        }

        /// <summary>
        /// LinearMotionによって単位を変える特殊な場合は、CreateChartPointsをoverrideする
        /// </summary>
        /// <param name="points"></param>
        protected override IEnumerable<Point> CreateChartPoints(SpecificationType type, StandardValuePoints points)
        {
            // The X values still use the user's selected unit for the X item. Only the Y unit is
            // fixed in the cases below.
            var xUnit = UnitInfoHelper.GetUnitType(AxisSetting.AxisUnitList, LoadMechanism.GetSpecificationUnitType(XItem)).SystemSelectedUnit;

            // Each branch mirrors one in CreateWaveCaption, so the values plotted are in the unit
            // the caption shows. A new case added in one method needs the matching case in the
            // other.
            switch (type)
            {
                case SpecificationType.MotorEndSpeed:
                    if(AxisSetting.IsLinearServo)
                    {
                        return StandardValuePointHelper.ConvertFromStandardValuePoints(points, xUnit, UnitInfoHelper.GetUnitType(AxisSetting.AxisUnitList, UnitUtility.UnitType.Speed).GetUnit("m/s"));
                    }

                    if (AxisSetting.SpeedUnitGetter() == SpeedUnit.OperatingFrequency)
                    {
                        // This cast requires the selected item's MotorizeKey to be a
                        // MotorizeKeyInverter. Any other key type throws InvalidCastException
                        // here.
                        var pole = ((MotorizeKeyInverter)SelectedItem.MotorizeKey).Pole;
                        // In this branch the X values are taken as stored, with no unit
                        // conversion. Each Y value is converted with UnitConvert.ConvertRadsToHz
                        // using the pole count.
                        return points.Points.Select((p) => new Point((double)p.X.Value, (double)UnitConvert.ConvertRadsToHz(p.Y.Value, pole)));
                    }
                    return StandardValuePointHelper.ConvertFromStandardValuePoints(points, xUnit, UnitInfoHelper.GetUnitType(AxisSetting.AxisUnitList, UnitUtility.UnitType.AngularSpeed).GetUnit("r/min"));

                case SpecificationType.Torque:
                    if (AxisSetting.IsLinearServo)
                    {
                        return StandardValuePointHelper.ConvertFromStandardValuePoints(points, xUnit, UnitInfoHelper.GetUnitType(AxisSetting.AxisUnitList, UnitUtility.UnitType.Force).GetUnit("N"));
                    }
                    return StandardValuePointHelper.ConvertFromStandardValuePoints(points, xUnit, UnitInfoHelper.GetUnitType(AxisSetting.AxisUnitList, UnitUtility.UnitType.Torque).GetUnit("N・m"));
            }

            // Items not handled above are converted with the user's selected units by the base.
            return base.CreateChartPoints(type, points);
        }

        #endregion
    }
}
