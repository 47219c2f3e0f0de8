/*
 * Turns the imported project's operation rows into motion pattern sections, adding one section per
 * row with SectionManager.AddRight and then filling in that new section. The control mode decides
 * whether the positioning rows or the speed rows are read; any other mode adds nothing. Source
 * speeds are scaled to SI through FeedSpeedFactorMap. The mass and thrust loads of each section
 * are offset by coefficients taken from ElementSettingData at positions chosen by mechanism kind
 * through the index maps. Every write after AddRight goes through SelectedSection, so both paths
 * depend on the newly added section being the selected one.
 */
using System.Collections.Generic;
using System.Linq;
using ModelService.Component;
using ModelService.Component.Motion;
using ModelService.Component.Motion.Import;
using Views.Motion.ViewModel;
using Views.Project.Converter.Helper;

namespace Views.Project.Converter.Sw2SelSsv
{
	public static class MZMotion
    {
        #region Private Static Field
				/// <summary>
				/// Multiplier from the table's speed unit to m/s or rad/s, e.g. 6000 mm/min ×
				/// 1/60000 = 0.1 m/s and 3600 °/min × 1.0472/3600 = 1.0472. A unit not listed here
				/// makes the lookup throw KeyNotFoundException.
				/// </summary>
				private static readonly IDictionary<SpeedUnit, decimal> FeedSpeedFactorMap = new Dictionary<SpeedUnit, decimal>
        {
            { SpeedUnit.MMPerMinute,    1M / 60000 },  // mm/Min → m/s
            { SpeedUnit.MMPerSecond,    0.001M },   // mm/Sec → m/s
            { SpeedUnit.MPerMinute,     1M / 60 },  // m/Min → m/s
            { SpeedUnit.MPerSecond,     1M },
            { SpeedUnit.DegreePerMinute, 1.0472M / 3600 } // °/Min → rad/s
        };

				/// <summary>
				/// Decides per mechanism kind whether a row's LoadMass checkbox can cancel the
				/// section's mass load. The lookup runs for every row, so every mechanism kind in
				/// use needs an entry here.
				/// </summary>
				private static readonly IDictionary<MechanismKind, bool> ConverterLoadMassMap = new Dictionary<MechanismKind, bool>()
        {
            { MechanismKind.BallScrewHrz, true },
            { MechanismKind.BallScrewVert, true },
            { MechanismKind.RackAndPinion, true },
            { MechanismKind.RollFeed, false },
            { MechanismKind.RotaryTable, true },
            { MechanismKind.Cart, true },
            { MechanismKind.Elevator, true },
            { MechanismKind.Conveyor, true },
            { MechanismKind.Generic, false },
        };

				/// <summary>
				/// Position in ElementSettingData of the mass coefficient that is subtracted. It is
				/// read only for kinds flagged true above and for Generic, which is why RollFeed
				/// has no entry.
				/// </summary>
				private static readonly IDictionary<MechanismKind, int> LoadMassIndexMap = new Dictionary<MechanismKind, int>()
        {
            { MechanismKind.BallScrewHrz, 1 },
            { MechanismKind.BallScrewVert, 1 },
            { MechanismKind.RackAndPinion, 1 },
            { MechanismKind.RotaryTable, 1 },
            { MechanismKind.Cart, 1 },
            { MechanismKind.Elevator, 1 },
            { MechanismKind.Conveyor, 1 },
            { MechanismKind.Generic, 1 },
        };

				/// <summary>
				/// Decides per mechanism kind whether a row's LoadStress checkbox can cancel the
				/// section's thrust load. The lookup runs for every row, as with the mass map.
				/// </summary>
				private static readonly IDictionary<MechanismKind, bool> ConverterLoadStressMap = new Dictionary<MechanismKind, bool>()
        {
            { MechanismKind.BallScrewHrz, true },
            { MechanismKind.BallScrewVert, true },
            { MechanismKind.RackAndPinion, true },
            { MechanismKind.RollFeed, false },
            { MechanismKind.RotaryTable, false },
            { MechanismKind.Cart, false },
            { MechanismKind.Elevator, true },
            { MechanismKind.Conveyor, false },
            { MechanismKind.Generic, false },
        };

        /// <summary>
        /// Position in ElementSettingData of the thrust coefficient. There is an entry for each
        /// kind flagged true in ConverterLoadStressMap, plus Generic for its own branch; a kind
        /// turned on there must be added here too.
        /// </summary>
        private static readonly IDictionary<MechanismKind, int> LoadStressIndexMap = new Dictionary<MechanismKind, int>()
        {
            { MechanismKind.BallScrewHrz, 2 },
            { MechanismKind.BallScrewVert, 3 },
            { MechanismKind.RackAndPinion, 2 },
            { MechanismKind.Elevator, 3 },
            { MechanismKind.Generic, 2 },
        };
        #endregion

				/// <summary>
				/// Entry point: picks the row list and section types by ControlMode. Sections are
				/// appended after whatever the pattern already holds.
				/// </summary>
				public static void EditParameter(MotionPatternViewModel vm, Sw2SelSsvProject content)
        {
            switch (content.CalculationModeSettingData.ControlMode)
            {
                case ControlMode.Positioning:
                    EditParameterForPositioning(vm, content);
                    break;

                case ControlMode.Speed:
                    EditParameterForSpeed(vm, content);
                    break;
            }
        }

        private static void EditParameterForPositioning(MotionPatternViewModel vm, Sw2SelSsvProject content)
        {
            // Rows with no feed distance are skipped entirely, so they add no section and no load
            // offset.
            var records = content.PositioningSettingData.DataList.Where(m => m.FeedDistanceData.FeedDistance.HasValue);

            foreach (var record in records)
            {
                var mechanismKind = content.BasicSettingData.MechanismNumber;
                var coefficientsList = content.ElementSettingData;
                
                decimal feedFactor;
                // A rotary table always uses the °/min factor, whatever FeedRateUnitAtTable says.
                if (mechanismKind == MechanismKind.RotaryTable)
                {
                    feedFactor = FeedSpeedFactorMap[SpeedUnit.DegreePerMinute];
                }
                else
                {
                    feedFactor = FeedSpeedFactorMap[content.PositioningSettingData.OperationStateData.FeedRateUnitAtTable];
                }

                if (record.FeedDistanceData.FeedDistance.Value != 0)   // 走行距離が0の場合は台形セクションを作成せず，一定速セクションにつめる。
                {
                    vm.MotionPattern.SectionManager.AddRight(SectionType.Trapezoid);
                    // The cast relies on AddRight having selected the trapezoid it just added.
                    var ts = (TrapezoidSection)vm.MotionPattern.SectionManager.SelectedSection;

                    // SwMLの計算手法(3：時間,2：速度)に合わせて修正
                    if (record.AccelerationData.FeedRateBackColor == 0xFFFFFF)                // 加速設定が空白の場合
                    {
                        // The choice depends only on the feed-rate cell's background colour. A
                        // white background (0xFFFFFF) makes the section take its speed from
                        // FeedRate; any other colour makes it take PositioningTime instead.
                        ts.Base.InputType.Type = TrapezoidSectionInputType.FeedSpeed;      // 計算手法を「加速度」

                        // A FeedRate of 6000 with MMPerMinute becomes 6000 × 1/60000 = 0.1.
                        ts.Base.Speed.SetValue(new StandardValue(record.AccelerationData.FeedRate.Value * feedFactor));
                    }
                    else                                                                      // 加速設定が空白以外の場合
                    {
                        ts.Base.InputType.Type = TrapezoidSectionInputType.FeedTime;             // 計算手法を「速度」

                        ts.Base.Time.SetValue(new StandardValue(record.FeedDistanceData.PositioningTime.Value));
                    }

                    // ロータリーテーブルの場合は回転数(1/min)から角度位置(deg)に変換して進ませる。
                    if (mechanismKind == MechanismKind.RotaryTable || content.PositioningSettingData.OperationStateData.FeedRateUnitAtTable == SpeedUnit.DegreePerMinute)
                    {
                        // Used when the mechanism is a rotary table or the table unit is °/min. A
                        // distance of 90 becomes 90 × 1.0472 / 60 = 1.5708. This is a fixed
                        // factor, not feedFactor.
                        ts.Base.Feed.SetValue(new StandardValue(record.FeedDistanceData.FeedDistance.Value * (1.0472M / 60))); // Feedfactor
                    }
                    else
                    {
                        // The distance is scaled by 0.001, so 250 becomes 0.25.
                        ts.Base.Feed.SetValue(new StandardValue(record.FeedDistanceData.FeedDistance.Value * 0.001M));
                    }

                    // MotionPlusの計算手法(1：加速度)に合わせて修正
                    ts.AccelDecel.InputType.Type = TrapezoidSectionAccelDecelInputType.Acceleration;

                    // With the acceleration input type set just above, only the acceleration time
                    // is copied from the row.
                    ts.AccelDecel.AccelTime.SetValue(new StandardValue(record.AccelerationData.AccelerationTime.Value));

                    ts.Extension.InProcessSpeedChange.Value = record.FeedDistanceData.SpeedChange == CheckState.On;
                    // The flag is enabled so that the imported on/off value stays editable.
                    ts.Extension.InProcessSpeedChange.IsEnabled = true;    // InProcessSpeedChange をEnableに変更する

                    // When the in-process speed change is on, the deceleration time and dwell are
                    // left untouched and only the acceleration side is imported.
                    if (record.FeedDistanceData.SpeedChange != CheckState.On)       // InProcessSpeedChange = Falseの場合
                    {
                        ts.AccelDecel.DecelTime.SetValue(new StandardValue(record.DecelerationData.DecelerationTime.Value));   // 減速時間を入力する

                        ts.Base.Dwell.SetValue(new StandardValue(record.DecelerationData.DwellTime.Value));                    // 減速滞留時間を入力する
                    }
                }
                else
                {
                    vm.MotionPattern.SectionManager.AddRight(SectionType.ConstantSpeed);
                    var cs = (ConstantSpeedSection)vm.MotionPattern.SectionManager.SelectedSection;

                    // A zero-distance row becomes a pause: its dwell time is the constant-speed
                    // section's whole duration.
                    cs.Base.Time.SetValue(new StandardValue(record.DecelerationData.DwellTime.Value));
                }

                // This runs for both section types, always on the section just added. For example,
                // with the LoadMass box off and a coefficient of 20 at index 1, Additional becomes
                // −20, offsetting that load for this section only.
                if (ConverterLoadMassMap[mechanismKind])
                {
                    // The cast assumes the current mass load data is a LoadConstantData.
                    var ld = (LoadConstantData)vm.MotionPattern.SectionManager.SelectedSection.Load.Mass.Current;

                    if (record.OperationOptionData.LoadMass == CheckState.Off)  // 負荷条件をキャンセルする
                    {
                        ld.Additional.SetValue(coefficientsList.ElementAt(LoadMassIndexMap[mechanismKind]).StandardValue * -1);
                    }
                }

                // Same pattern for thrust, with the coefficient at index 2 or 3 depending on the
                // kind in LoadStressIndexMap.
                if (ConverterLoadStressMap[mechanismKind])
                {
                    var ld = (LoadConstantData)vm.MotionPattern.SectionManager.SelectedSection.Load.Thrust.Current;

                    if (record.OperationOptionData.LoadStress == CheckState.Off)  // 負荷条件をキャンセルする
                    {
                        ld.Additional.SetValue(coefficientsList.ElementAt(LoadStressIndexMap[mechanismKind]).StandardValue * -1);
                    }
                }

                // 汎用(バネ定数と変位量単位を使用しているかのチェックボックス)
                if (mechanismKind == MechanismKind.Generic)
                {
                    // Generic is false in both converter maps, so this is its only load
                    // adjustment. It applies only when element 8 has UnitSelectionState 1;
                    // ElementAt throws if the list has fewer than nine entries.
                    if (coefficientsList.ElementAt(8).UnitSelectionState == 1)  //バネ定数（載荷）と摩擦係数（載荷）のチェック
                    {
                        // Additional is first reset to 0 and then reduced once for each checkbox
                        // that is off. With mass coefficient 10 and stress coefficient 5, both
                        // off, it becomes 0 − 10 − 5 = −15.
                        var ld = (LoadConstantData)vm.MotionPattern.SectionManager.SelectedSection.Load.Thrust.Current;

                        #region SetLoadStress

                        // LoadStressの基準荷重を0Nに変更
                        ld.Additional.SetValue(new StandardValue(0M));

                        // 基準荷重(SEFW2では0Nとして扱う)
                        if (record.OperationOptionData.LoadMass == CheckState.Off)
                        {
                            // 搬送重量
                            ld.Additional.Subtraction(coefficientsList.ElementAt(LoadMassIndexMap[mechanismKind]).StandardValue);
                        }

                        if (record.OperationOptionData.LoadStress == CheckState.Off)
                        {
                            // 反力
                            ld.Additional.Subtraction(coefficientsList.ElementAt(LoadStressIndexMap[mechanismKind]).StandardValue);
                        }

                        #endregion
                    }
                }
            }

        }

        /// <summary>
        /// Mirrors the positioning path for speed mode, using accel/decel sections for speed
        /// changes and constant-speed sections for holds.
        /// </summary>
        private static void EditParameterForSpeed(MotionPatternViewModel vm, Sw2SelSsvProject content)
        {
            // Rows without an InitialSpeed are skipped and add no section.
            var records = (content.SpeedSettingData.DataList).Where(m => m.SpeedOperationPointData.InitialSpeed.HasValue);

            foreach (var record in records)
            {
                var mechanismKind = content.BasicSettingData.MechanismNumber;
                var coefficientsList = content.ElementSettingData;

                decimal feedFactor;
                if (mechanismKind == MechanismKind.RotaryTable)
                {
                    feedFactor = FeedSpeedFactorMap[SpeedUnit.DegreePerMinute];
                }
                else
                {
                    feedFactor = FeedSpeedFactorMap[content.SpeedSettingData.OperationState.FeedRateUnitAtTable];
                }

                // InitialSpeed is only compared here and never written into a section. Equal start
                // and end speeds become a constant-speed hold for Time.
                if (record.SpeedOperationPointData.InitialSpeed != record.SpeedOperationPointData.EndSpeed)  // 開始速度と終了速度に日時が同じでなかったら台形でつめる。
                {
                    vm.MotionPattern.SectionManager.AddRight(SectionType.AccelDecel);
                    var ad = (AccelDecelSection)vm.MotionPattern.SectionManager.SelectedSection;

                    // 時間と終了速度による計算手法に変更
                    ad.Base.InputType.Type = AccelDecelSectionInputType.FinalVelocity;

                    // An EndSpeed of 30 in MPerMinute becomes 30 × 1/60 = 0.5.
                    ad.Base.FinalVelocity.SetValue(new StandardValue(record.SpeedOperationPointData.EndSpeed.Value * feedFactor));
                    ad.Base.Time.SetValue(new StandardValue(record.SpeedOperationPointData.Time.Value));
                }
                else
                {
                    vm.MotionPattern.SectionManager.AddRight(SectionType.ConstantSpeed);
                    var cs = (ConstantSpeedSection)vm.MotionPattern.SectionManager.SelectedSection;

                    cs.Base.Time.SetValue(new StandardValue(record.SpeedOperationPointData.Time.Value));
                }

                // The load offsets repeat the positioning logic, applied to the section just
                // added.
                if (ConverterLoadMassMap[mechanismKind])
                {
                    var ld = (LoadConstantData)vm.MotionPattern.SectionManager.SelectedSection.Load.Mass.Current;

                    if (record.OperationOptionData.LoadMass == CheckState.Off)  // 負荷条件をキャンセルする
                    {
                        ld.Additional.SetValue(coefficientsList.ElementAt(LoadMassIndexMap[mechanismKind]).StandardValue * -1);
                    }
                }

                if (ConverterLoadStressMap[mechanismKind])
                {
                    var ld = (LoadConstantData)vm.MotionPattern.SectionManager.SelectedSection.Load.Thrust.Current;

                    if (record.OperationOptionData.LoadStress == CheckState.Off)  // 負荷条件をキャンセルする
                    {
                        ld.Additional.SetValue(coefficientsList.ElementAt(LoadStressIndexMap[mechanismKind]).StandardValue * -1);
                    }
                }

                if (mechanismKind == MechanismKind.Generic)
                {
                    // Same Generic thrust rebuild as the positioning path: reset to 0, then
                    // subtract the mass and stress coefficients for each box that is off.
                    if (coefficientsList.ElementAt(8).UnitSelectionState == 1)  //バネ定数（載荷）と摩擦係数（載荷）のチェック
                    {
                        var ld = (LoadConstantData)vm.MotionPattern.SectionManager.SelectedSection.Load.Thrust.Current;

                        #region SetLoadStress
                        // LoadStressの基準荷重を0Nに変更
                        ld.Additional.SetValue(new StandardValue(0M));

                        // 基準荷重(SEFW2では0Nとして扱う)
                        if (record.OperationOptionData.LoadMass == CheckState.Off)
                        {
                            // 搬送重量
                            ld.Additional.Subtraction(coefficientsList.ElementAt(LoadMassIndexMap[mechanismKind]).StandardValue);
                        }

                        if (record.OperationOptionData.LoadStress == CheckState.Off)
                        {
                            // 反力
                            ld.Additional.Subtraction(coefficientsList.ElementAt(LoadStressIndexMap[mechanismKind]).StandardValue);
                        }
                        #endregion
                    }
                }
            }

        }
    }
}
