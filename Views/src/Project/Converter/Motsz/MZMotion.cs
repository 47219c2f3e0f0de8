/*
 * Turns the per-step positioning or speed settings of a source project into sections appended to a
 * motion pattern view model, along with per-section load adjustments. EditParameter branches on
 * the control mode. Each branch walks the filtered step list in order, adds one section per step
 * at the right end of the pattern, and then edits whichever section is selected afterwards. The
 * static tables convert speeds to per-second base units. They also decide, per mechanism kind,
 * whether a step's load inertia and load thrust are adjusted and which element-setting position
 * supplies the value.
 */
using System.Collections.Generic;
using System.Linq;
using SyneRia.Extensions;
using ModelService;
using ModelService.Component;
using ModelService.Component.Motion;
using Views.Project.Converter.Helper;
using SpeedUnit = SyneRia.Math.SpeedUnit;

namespace Views.Project.Converter.Motsz
{
    /// <summary>
    /// .motsz -> .motd 変換に必要な定数と関数 (モーション機能)
    /// </summary>
    public static class MZMotion
    {
        /// <summary>
        /// 入力情報変更のためのパラメータ (速度単位ごとの周期速度との倍率)
        /// </summary>
        private static readonly IDictionary<SpeedUnit, decimal>
            FeedSpeedFactorMap = new Dictionary<SpeedUnit, decimal>
            {
                { SpeedUnit.MMPerMinute,    1M / 60 / 1000M },
                { SpeedUnit.MMPerSecond,    1 / 1000M       },
                { SpeedUnit.MPerMinute,     1 / 60M         },
                { SpeedUnit.MPerSecond,     1               },
                { SpeedUnit.DegreePerMinute,3.1416M / 180 / 60 },
            };

        /// <summary>
        /// 機構毎の負荷イナーシャの条件が機構固有パラメータか、機構非依存の初期値か
        /// </summary>
        private static readonly IDictionary<MechanismKind, bool>
            ConverterLoadMassMap = new Dictionary<MechanismKind, bool>
            {
                // 機構ごとにtrue / false
                { MechanismKind.BallScrewHrz, true },
                { MechanismKind.BallScrewVert, true },
                { MechanismKind.RackAndPinion, true },
                { MechanismKind.RollFeed, false },
                { MechanismKind.RotaryTable, true },
                { MechanismKind.Cart, true },
                { MechanismKind.Elevator, true },
                { MechanismKind.Conveyor, true },
                { MechanismKind.Generic, false },
                { MechanismKind.LinearServo, true },
            };

        /// <summary>
        /// 機構毎の負荷イナーシャの固有パラメータのインデックス
        /// </summary>
        private static readonly IDictionary<MechanismKind, int>
            LoadMassIndexMap = new Dictionary<MechanismKind, int>
            {
                // 機構毎の負荷イナーシャのインデックス
                { MechanismKind.BallScrewHrz, 1 },
                { MechanismKind.BallScrewVert, 1 },
                { MechanismKind.RackAndPinion, 1 },
                { MechanismKind.RotaryTable, 1 },
                { MechanismKind.Cart, 1 },
                { MechanismKind.Elevator, 1 },
                { MechanismKind.Conveyor, 1 },
                { MechanismKind.Generic, 1 },
                { MechanismKind.LinearServo, 1 },
            };

        /// <summary>
        /// 機構毎の負荷推力の条件が機構固有パラメータか、機構非依存の初期値か
        /// </summary>
        private static readonly IDictionary<MechanismKind, bool>
            ConverterLoadStressMap = new Dictionary<MechanismKind, bool>
            {
                // 機構ごとにtrue / false
                { MechanismKind.BallScrewHrz, true },
                { MechanismKind.BallScrewVert, true },
                { MechanismKind.RackAndPinion, true },
                { MechanismKind.RollFeed, false },
                { MechanismKind.RotaryTable, false },
                { MechanismKind.Cart, false },
                { MechanismKind.Elevator, true },
                { MechanismKind.Conveyor, false },
                { MechanismKind.Generic, false },
                { MechanismKind.LinearServo, true },
            };

        /// <summary>
        /// 機構毎の負荷推力の固有パラメータのインデックス
        /// </summary>
        private static readonly IDictionary<MechanismKind, int>
            LoadStressIndexMap = new Dictionary<MechanismKind, int>
            {
                // 機構毎の負荷推力の固有パラメータのインデックス
                { MechanismKind.BallScrewHrz, 2 },
                { MechanismKind.BallScrewVert, 3 },
                { MechanismKind.RackAndPinion, 2 },
                { MechanismKind.Elevator, 3 },
                { MechanismKind.Generic, 2 },
                { MechanismKind.LinearServo, 2 },
            };

        /// <summary>
        /// 動作パターンを編集する
        /// </summary>
        /// <param name="vm">ViewModel</param>
        /// <param name="content">変換元情報</param>
        public static void EditParameter(Motion.ViewModel.MotionPatternViewModel vm, MotszProject content)
        {
            switch (content.CalculationModeSettingData.ControlMode)
            {
                case ControlMode.Positioning: // 位置決め制御
                    EditParameterForPositioning(vm, content);
                    break;
                case ControlMode.Speed: // 速度制御
                    EditParameterForSpeed(vm, content);
                    break;
            }
        }

        /// <summary>
        /// 位置決め動作パターンを編集する
        /// </summary>
        /// <param name="vm">ViewModel</param>
        /// <param name="content">変換元情報</param>
        private static void EditParameterForPositioning(Motion.ViewModel.MotionPatternViewModel vm, MotszProject content)
        {
            // Steps without a feed distance are skipped. A step whose distance is zero still
            // yields a section, a constant-speed one below.
            var target = content.PositioningSettingData.DataList
                                        .Where(m => m.FeedDistanceData.FeedDistance.HasValue);

            // Sections are appended in list order, so the pattern's left-to-right order follows
            // the step order of the source data.
            foreach (var indexSetting in target)
            {
                MechanismKind mechanismKind = content.BasicSettingData.MechanismNumber;
                IEnumerable<ElementSetting> elementSetting = content.ElementSettingData;
                // Factor that turns the source feed rate into metres (or radians) per second. For
                // mm/min it is 1/60/1000, so 600 mm/min becomes 0.01. For a rotary table the
                // degree-per-minute factor is used whatever the stated unit, so 90 becomes 90 ×
                // 3.1416/180/60 ≈ 0.0262. A unit absent from the map throws KeyNotFoundException.
                decimal params_60 = mechanismKind == MechanismKind.RotaryTable
                                        ? FeedSpeedFactorMap[SpeedUnit.DegreePerMinute]
                                        : FeedSpeedFactorMap[content.PositioningSettingData.OperationStateData.FeedRateUnitAtTable];


                // A nonzero distance becomes a trapezoidal move. A zero distance becomes a
                // constant-speed section whose length is the step's dwell time.
                if (indexSetting.FeedDistanceData.FeedDistance.Value != 0M)
                {
                    // The cast on the next line expects AddRight to leave the new section
                    // selected. All later edits in this iteration, including the load edits, go
                    // through SelectedSection.
                    vm.MotionPattern.SectionManager.AddRight(SectionType.Trapezoid, null);
                    var tSection = (TrapezoidSection) vm.MotionPattern.SectionManager.SelectedSection;

                    // 速度設定
                    if (indexSetting.AccelerationData.FeedRateBackColor == 0xFFFFFF)
                    {
                        // 速度を入力する
                        tSection.Base.InputType.Type = TrapezoidSectionInputType.FeedSpeed;
                        // The feed-rate cell's back color picks the input mode. A value equal to
                        // 0xFFFFFF means the speed is entered; any other value means the
                        // positioning time is entered. In speed mode the rate is multiplied by the
                        // factor above.
                        tSection.Base.Speed.SetValue(
                            new StandardValue(indexSetting.AccelerationData.FeedRate.Value * params_60));
                    }
                    else
                    {
                        // 移動時間を入力する
                        tSection.Base.InputType.Type = TrapezoidSectionInputType.FeedTime;
                        // In time mode the positioning time is copied unchanged, with no unit
                        // conversion.
                        tSection.Base.Time.SetValue(
                            new StandardValue(indexSetting.FeedDistanceData.PositioningTime.Value));
                    }

                    // 移動距離
                    if (mechanismKind == MechanismKind.RotaryTable ||
                        content.PositioningSettingData.OperationStateData.FeedRateUnitAtTable ==
                        SpeedUnit.DegreePerMinute)
                    {
                        // Degrees are converted to radians, so 90 × 3.1416/180 = 1.5708. This
                        // branch applies for a rotary table or whenever the stated unit is degrees
                        // per minute.
                        tSection.Base.Feed.SetValue(new StandardValue(
                            indexSetting.FeedDistanceData.FeedDistance.Value * (3.1416M / 180)));
                    }
                    else
                    {
                        // Otherwise the distance is taken as millimetres and converted to metres,
                        // so 250 becomes 0.25.
                        tSection.Base.Feed.SetValue(
                            new StandardValue(indexSetting.FeedDistanceData.FeedDistance.Value * (1 / 1000M)));
                    }

                    // 加減速度
                    tSection.AccelDecel.InputType.Type = TrapezoidSectionAccelDecelInputType.Time;
                    // Acceleration is always entered as a time and copied as is.
                    tSection.AccelDecel.AccelTime.SetValue(
                        new StandardValue(indexSetting.AccelerationData.AccelerationTime.Value));


                    // 速度変化ありなしで設定するパラメータが変わる
                    tSection.Extension.InProcessSpeedChange.Value =
                        indexSetting.FeedDistanceData.SpeedChange == CheckState.On;
                    tSection.Extension.InProcessSpeedChange.IsEnabled = true;
                    // With in-process speed change on, deceleration time and dwell are left as
                    // created. Only when it is off are both copied from the step.
                    if (indexSetting.FeedDistanceData.SpeedChange != CheckState.On)
                    {
                        tSection.AccelDecel.DecelTime.SetValue(
                            new StandardValue(indexSetting.DecelerationData.DecelerationTime.Value));
                        tSection.Base.Dwell.SetValue(new StandardValue(indexSetting.DecelerationData.DwellTime.Value));
                    }
                }
                else
                {
                    vm.MotionPattern.SectionManager.AddRight(SectionType.ConstantSpeed, null);
                    var cSection = (ConstantSpeedSection) vm.MotionPattern.SectionManager.SelectedSection;
                    // The step's dwell time becomes the whole duration of this pause section.
                    cSection.Base.Time.SetValue(
                        new StandardValue(indexSetting.DecelerationData.DwellTime.Value));
                }

                // 負荷イナーシャの設定
                if (ConverterLoadMassMap[mechanismKind])
                {
                    // 機構固有パラメータの場合
                    var param = (LoadConstantData) vm.MotionPattern.SectionManager.SelectedSection.Load.Mass.Current;
                    // When the step's load-inertia option is off, the section's additional inertia
                    // is set to the negated standard value of the element at the mechanism's
                    // index, so an element value of 2 gives −2. With the option on, the value is
                    // left as created. Kinds mapped to false, such as roll feed and generic, skip
                    // this block. A kind absent from the map throws KeyNotFoundException.
                    if (indexSetting.OperationOptionData.LoadMass == CheckState.Off)
                    {
                        param.Additional.SetValue(
                            elementSetting.ElementAt(LoadMassIndexMap[mechanismKind]).StandardValue * -1);
                    }
                }

                // 負荷推力の設定
                if (ConverterLoadStressMap[mechanismKind])
                {
                    // 機構固有パラメータの場合
                    var param = (LoadConstantData) vm.MotionPattern.SectionManager.SelectedSection.Load.Thrust.Current;
                    // Same rule for thrust, using the thrust index: position 3 for a vertical ball
                    // screw or elevator, position 2 for the other enabled kinds.
                    if (indexSetting.OperationOptionData.LoadStress == CheckState.Off)
                    {
                        param.Additional.SetValue(
                            elementSetting.ElementAt(LoadStressIndexMap[mechanismKind]).StandardValue * -1);
                    }
                }

                // 汎用機構の場合
                if (mechanismKind == MechanismKind.Generic 
                    && elementSetting.ElementAt(8).UnitSelectionState == 1)
                {
                    // Handles a generic mechanism whose element at position 8 has unit selection
                    // state 1. Both maps hold false for Generic, so the blocks above did nothing,
                    // and the thrust adjustment is built here instead. Clearing comes first so the
                    // subtractions start from zero.
                    var param = (LoadConstantData) vm.MotionPattern.SectionManager.SelectedSection.Load.Thrust.Current;

                    // 付加負荷を一度クリアする
                    param.Additional.SetValue(new StandardValue(0));

                    // 負荷イナーシャ未選択時の処理
                    if (indexSetting.OperationOptionData.LoadMass == CheckState.Off)
                    {
                        param.Additional.Subtraction(
                            elementSetting.ElementAt(LoadMassIndexMap[mechanismKind]).StandardValue);
                    }

                    // Both subtractions can apply, so with both options off the additional thrust
                    // ends as minus the sum of the inertia element (position 1) and the thrust
                    // element (position 2), e.g. 0 − 3 − 5 = −8.
                    if (indexSetting.OperationOptionData.LoadStress == CheckState.Off)
                    {
                        param.Additional.Subtraction(
                            elementSetting.ElementAt(LoadStressIndexMap[mechanismKind]).StandardValue);
                    }
                }
            }
        }

        /// <summary>
        /// 速度制御動作パターンを編集する
        /// </summary>
        /// <param name="vm">ViewModel</param>
        /// <param name="content">変換元情報</param>
        private static void EditParameterForSpeed(Motion.ViewModel.MotionPatternViewModel vm, MotszProject content)
        {
            // Steps without an initial speed are skipped; the rest become sections in list order.
            var target = content.SpeedSettingData.DataList
                                .Where(m => m.SpeedOperationPointData.InitialSpeed.HasValue);

            foreach (var indexSetting in target)
            {
                MechanismKind mechanismKind = content.BasicSettingData.MechanismNumber;
                IEnumerable<ElementSetting> elementSetting = content.ElementSettingData;
                // Same factor choice as for positioning, but taken from the speed settings' stated
                // unit.
                decimal params_60 = mechanismKind == MechanismKind.RotaryTable
                                    ? FeedSpeedFactorMap[SpeedUnit.DegreePerMinute]
                                    : FeedSpeedFactorMap[content.SpeedSettingData.OperationState.FeedRateUnitAtTable];

                // This is a nullable comparison. Differing initial and end speeds give an
                // acceleration/deceleration section that reaches the converted end speed over the
                // step's time. Equal speeds give a constant-speed section lasting that time. The
                // initial speed itself is not written to the section.
                if (indexSetting.SpeedOperationPointData.InitialSpeed != indexSetting.SpeedOperationPointData.EndSpeed)
                {
                    vm.MotionPattern.SectionManager.AddRight(SectionType.AccelDecel, null);
                    var aSection = (AccelDecelSection) vm.MotionPattern.SectionManager.SelectedSection;

                    // 速度を入力する
                    aSection.Base.InputType.Type = AccelDecelSectionInputType.FinalVelocity;
                    // Example: an end speed of 1200 mm/min with factor 1/60/1000 gives 0.02.
                    aSection.Base.FinalVelocity.SetValue(new StandardValue(
                        indexSetting.SpeedOperationPointData.EndSpeed.Value * params_60));
                    aSection.Base.Time.SetValue(new StandardValue(indexSetting.SpeedOperationPointData.Time.Value));
                }
                else
                {
                    vm.MotionPattern.SectionManager.AddRight(SectionType.ConstantSpeed, null);
                    var cSection = (ConstantSpeedSection) vm.MotionPattern.SectionManager.SelectedSection;
                    // Constant-speed sections receive only a duration; no speed value is set here.
                    cSection.Base.Time.SetValue(new StandardValue(indexSetting.SpeedOperationPointData.Time.Value));
                }

                // 負荷イナーシャの設定
                if (ConverterLoadMassMap[mechanismKind])
                {
                    // 機構固有パラメータの場合
                    var param = (LoadConstantData) vm.MotionPattern.SectionManager.SelectedSection.Load.Mass.Current;
                    // Load inertia and thrust are adjusted exactly as in the positioning branch,
                    // on the section just added.
                    if (indexSetting.OperationOptionData.LoadMass == CheckState.Off)
                    {
                        param.Additional.SetValue(
                            elementSetting.ElementAt(LoadMassIndexMap[mechanismKind]).StandardValue * -1);
                    }
                }

                // 負荷推力の設定
                if (ConverterLoadStressMap[mechanismKind])
                {
                    // 機構固有パラメータの場合
                    var param = (LoadConstantData) vm.MotionPattern.SectionManager.SelectedSection.Load.Thrust.Current;
                    if (indexSetting.OperationOptionData.LoadStress == CheckState.Off)
                    {
                        param.Additional.SetValue(
                            elementSetting.ElementAt(LoadStressIndexMap[mechanismKind]).StandardValue * -1);
                    }
                }

                // 汎用機構の場合
                if (mechanismKind == MechanismKind.Generic 
                    && elementSetting.ElementAt(8).UnitSelectionState == 1)
                {
                    // Generic-mechanism thrust is rebuilt as in the positioning branch: clear to
                    // zero, then subtract each element whose option is off.
                    var param = (LoadConstantData) vm.MotionPattern.SectionManager.SelectedSection.Load.Thrust.Current;

                    // 付加負荷を一度クリアする
                    param.Additional.SetValue(new StandardValue(0));

                    // 負荷イナーシャ未選択時の処理
                    if (indexSetting.OperationOptionData.LoadMass == CheckState.Off)
                    {
                        param.Additional.Subtraction(
                            elementSetting.ElementAt(LoadMassIndexMap[mechanismKind]).StandardValue);
                    }

                    if (indexSetting.OperationOptionData.LoadStress == CheckState.Off)
                    {
                        param.Additional.Subtraction(
                            elementSetting.ElementAt(LoadStressIndexMap[mechanismKind]).StandardValue);
                    }
                }
            }
        }
    }
}
