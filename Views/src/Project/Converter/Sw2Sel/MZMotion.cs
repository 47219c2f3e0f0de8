/*
 * Converts a speed-mode operation pattern from an Sw2SelProject into sections of a
 * MotionPatternViewModel. EditParameter dispatches on the control mode, and EditParameterForSpeed
 * first sets the motion unit manager's feed per motor revolution and its speed unit. It then walks
 * the pattern rows that have a positive time and appends one acceleration/deceleration or
 * constant-speed section per row. After each section is added, it adjusts that section's mass and
 * thrust loads from the project's element settings, using the static maps keyed by mechanism kind
 * to decide whether to adjust and which element to read.
 */
using ModelService.Component;
using ModelService.Component.Motion;
using ModelService.Component.Motion.Import;
using System;
using System.Collections.Generic;
using System.Linq;
using Views.Project.Converter.Helper;
using Views.Transmission.ViewModel;
using Views.Motion.ViewModel;
using Element = ModelService.Component.Element;
using Views.Mechanism.ViewModel;
namespace Views.Project.Converter.Sw2Sel
{
    /// <summary>
    /// アプリ2.0.0で使用している運転パターンをMZ運転パターンVMへ変換する.
    /// </summary>
    public static class MZMotion
    {
        /// <summary>
        /// Factors that scale a table feed rate into a per-second standard value, with MMPerSecond
        /// 0.001 and MPerSecond 1 putting the base at metres per second, e.g. MMPerMinute 3000 ×
        /// 0.0000166… = 0.05; units absent here (RPerMinute, Hz) go through the section's own unit
        /// converter instead.
        /// </summary>
        private static readonly IDictionary<SpeedUnit, decimal> FeedSpeedFactorMap
            = new Dictionary<SpeedUnit, decimal> {
                {SpeedUnit.MMPerMinute, 0.0000166666666666666666666667m},
                {SpeedUnit.MMPerSecond, 0.001m},
                {SpeedUnit.MPerMinute, 0.0166666666666666666666666667m},
                {SpeedUnit.MPerSecond, 1m},
                {SpeedUnit.DegreePerMinute, 0.0002908882086657212962962963m}
            };

        /// <summary>
        /// Whether a mechanism kind gets its per-section mass load adjusted; every kind mapped true
        /// must also have an entry in LoadMassIndexMap, and a kind missing from this map throws
        /// KeyNotFoundException in the section loop.
        /// </summary>
        private static readonly IDictionary<MechanismKind, bool> ConverterLoadMassMap
            = new Dictionary<MechanismKind, bool> {
                {MechanismKind.BallScrewHrz,     true},
                {MechanismKind.BallScrewVert,    true},
                {MechanismKind.RackAndPinion,    true},
                {MechanismKind.RotaryTable,      true},
                {MechanismKind.Cart,             true},
                {MechanismKind.Elevator,         true},
                {MechanismKind.Conveyor,         true},
                {MechanismKind.Fan,              false},
                {MechanismKind.Pump,             false},
                {MechanismKind.Generic,          false}
            };

        /// <summary>
        /// Position in ElementSettingData of the element whose standard value is negated into the
        /// mass load; the index is 1 for every kind that has an entry.
        /// </summary>
        private static readonly IDictionary<MechanismKind, int> LoadMassIndexMap
            = new Dictionary<MechanismKind, int> {
                {MechanismKind.BallScrewHrz,     1},
                {MechanismKind.BallScrewVert,    1},
                {MechanismKind.RackAndPinion,    1},
                {MechanismKind.RotaryTable,      1},
                {MechanismKind.Cart,             1},
                {MechanismKind.Elevator,         1},
                {MechanismKind.Conveyor,         1}
            };

        /// <summary>
        /// Same role as ConverterLoadMassMap for the thrust load; the four kinds mapped true are
        /// exactly the keys of LoadStressIndexMap.
        /// </summary>
        private static readonly IDictionary<MechanismKind, bool> ConverterLoadStressMap
            = new Dictionary<MechanismKind, bool> {
                {MechanismKind.BallScrewHrz,     true},
                {MechanismKind.BallScrewVert,    true},
                {MechanismKind.RackAndPinion,    true},
                {MechanismKind.RotaryTable,      false},
                {MechanismKind.Cart,             false},
                {MechanismKind.Elevator,         true},
                {MechanismKind.Conveyor,         false},
                {MechanismKind.Fan,              false},
                {MechanismKind.Pump,             false},
                {MechanismKind.Generic,          false}
            };

        /// <summary>
        /// Element position for the thrust value, 2 or 3 depending on the mechanism kind.
        /// </summary>
        private static readonly IDictionary<MechanismKind, int> LoadStressIndexMap
          = new Dictionary<MechanismKind, int> {
                {MechanismKind.BallScrewHrz,     2},
                {MechanismKind.BallScrewVert,    3},
                {MechanismKind.RackAndPinion,    2},
                {MechanismKind.Elevator,         3}
          };

        /// <summary>
        /// Only ControlMode.Speed is converted; for any other mode the view model is left
        /// unchanged.
        /// </summary>
        public static void EditParameter(MotionPatternViewModel vm, Sw2SelProject content, MechanismViewModel mvm, TransmissionViewModel tvm)
        {
            var controlMode = content.BasicSettingData.ControlMode;
            switch (controlMode)
            {
                case ControlMode.Speed:
                    EditParameterForSpeed(vm, content, mvm, tvm);
                    break;
            }
        }

        /// <summary>
        /// Reads the load mechanism and the transmission already held by mvm and tvm to compute the
        /// feed per motor revolution, so tvm needs its transmission filled (as
        /// MZTransmission.EditParameter does) before this runs for that value to reflect it.
        /// </summary>
        private static void EditParameterForSpeed(MotionPatternViewModel vm, Sw2SelProject content, MechanismViewModel mvm, TransmissionViewModel tvm)
        {
            // ---Motion Unit タブ---
            // 負荷軸送り長(mm/rev)(モータ1回転あたりの負荷軸移動量)
            vm.MotionPattern.MotionUnitManager.MotorMMperRev = 
                ModelService.Calculation.SingleAxisCalculation.CalcDistancePerRev(mvm.SelectedLoadMechanism, tvm.TransmissionManager).Value;

            // 速度単位
            switch (content.SpeedSettingData.OperationState.FeedRateUnitAtTable)
            {
                // Every table feed unit that has a factor in FeedSpeedFactorMap maps to the
                // load-end speed unit; a unit not covered by any case leaves SelectedSpeedUnit as
                // it was.
                case SpeedUnit.MMPerMinute:
                case SpeedUnit.MMPerSecond:
                case SpeedUnit.MPerMinute:
                case SpeedUnit.MPerSecond:
                case SpeedUnit.DegreePerMinute:
                    vm.MotionPattern.MotionUnitManager.SelectedSpeedUnit = ModelService.Component.Motion.SpeedUnit.LoadEnd;
                    break;
                case SpeedUnit.RPerMinute:
                    vm.MotionPattern.MotionUnitManager.SelectedSpeedUnit = ModelService.Component.Motion.SpeedUnit.MotorEnd;
                    break;
                case SpeedUnit.Hz:
                    vm.MotionPattern.MotionUnitManager.SelectedSpeedUnit = ModelService.Component.Motion.SpeedUnit.OperatingFrequency;
                    // int.Parse throws FormatException if the pole setting is not an integer
                    // string, which stops the conversion here.
                    vm.MotionPattern.MotionUnitManager.Pole = int.Parse(content.MotorOptionSettingData.Pole);
                    break;
            }

            // ---運転パターンタブ---
            // セクション入力設定
            var filteredContentList = content.SpeedSettingData.DataList.Where(m => m.Time.HasValue && m.Time.Value > 0m);
            // Only rows whose Time has a value above zero reach this loop, so a row with a null,
            // zero or negative time adds no section.
            foreach (var perLineData in filteredContentList)
            {
                // The mechanism kind and element list are the same for every row; they select the
                // load-adjustment maps below.
                var mec = content.BasicSettingData.MechanismNumber;
                var element = content.ElementSettingData;

                // Rows whose start and end speeds differ become acceleration/deceleration sections
                // defined by final velocity and time; equal speeds give a constant-speed section
                // that only carries a time.
                if (perLineData.InitialSpeed != perLineData.EndSpeed)
                {
                    // ・加減速セクション
                    vm.MotionPattern.SectionManager.AddRight(SectionType.AccelDecel, default(ImportedResult));
                    // The cast relies on AddRight leaving the newly added section as
                    // SelectedSection; the load edits further down rely on the same thing.
                    var sec = (AccelDecelSection)vm.MotionPattern.SectionManager.SelectedSection;
                    ((SectionInputType<AccelDecelSectionInputType>)sec.Base.InputType).Type = AccelDecelSectionInputType.FinalVelocity;
                    // Units with a known factor are scaled directly, e.g. EndSpeed 60 in
                    // MPerMinute becomes 60 × 0.01666… = 1; other units are converted by the unit
                    // currently selected on the FinalVelocity element.
                    if (FeedSpeedFactorMap.ContainsKey(content.SpeedSettingData.OperationState.FeedRateUnitAtTable))
                    {
                        sec.Base.FinalVelocity.SetValue(
                            new StandardValue(perLineData.EndSpeed.Value * FeedSpeedFactorMap[content.SpeedSettingData.OperationState.FeedRateUnitAtTable]));
                    }
                    else
                    {
                        sec.Base.FinalVelocity.SetValue(
                            ((Element)sec.Base.FinalVelocity).UnitTypeProvider.SelectedUnit.ConvertToStandardValue(perLineData.EndSpeed.Value));
                    }
                    // Time is stored as given, with no unit conversion.
                    sec.Base.Time.SetValue(new StandardValue(perLineData.Time.Value));
                }
                else
                {
                    // ・速度一定セクション
                    vm.MotionPattern.SectionManager.AddRight(SectionType.ConstantSpeed, default(ImportedResult));
                    var sec = (ConstantSpeedSection)vm.MotionPattern.SectionManager.SelectedSection;
                    sec.Base.Time.SetValue(new StandardValue(perLineData.Time.Value));
                }

                // 機械条件入力設定
                // ・負荷
                // 質量
                if (ConverterLoadMassMap[mec])
                {
                    // Assumes the mass load's current data is LoadConstantData; any other type
                    // makes this cast throw InvalidCastException.
                    var load = (LoadConstantData)vm.MotionPattern.SectionManager.SelectedSection.Load.Mass.Current;

                    // Unchecked rows get the element value negated as additional mass, e.g. a
                    // value of 12 gives -12; checked rows leave Additional untouched.
                    if (perLineData.LoadMass == CheckState.Off)
                    {
                        load.Additional.SetValue(
                            element.ElementAt(LoadMassIndexMap[mec]).StandardValue * -1);
                    }
                }

                // 応力
                if (ConverterLoadStressMap[mec])
                {
                    var load = (LoadConstantData)vm.MotionPattern.SectionManager.SelectedSection.Load.Thrust.Current;

                    // Same rule for thrust, reading the element at LoadStressIndexMap's position
                    // for this mechanism kind.
                    if (perLineData.LoadStress == CheckState.Off)
                    {
                        load.Additional.SetValue(
                            element.ElementAt(LoadStressIndexMap[mec]).StandardValue * -1);
                    }
                }
            }
        }
    }
}
