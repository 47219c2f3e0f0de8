/*
 * Holds project-wide settings shared by every axis and group: drive type, default power voltage,
 * units, wave display, result settings and the current axis id. Axis and group settings read
 * units, wave display and results through it, and ask it to raise PropertyChanged for
 * MotionPatternCount after the axis count changes. On load, OnDeserialized normalizes the axis id
 * and rebuilds the voltage, result and wave settings from defaults holding the stored values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using SyneRia;
using SyneRia.Extensions;
using SyneRia.Extensions.Object;
using BrareTraService.MSystem;
using BrareTraService.Chart;
using ModelService.Component.Mechanism;
using ModelService.Component.Unit;
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.Result;

namespace ModelService.Component.Project
{
    [DataContract]
    public class ProjectSetting : SerializableCompatibleObject, INotifyPropertyChanged
    {
        private const string InitMechName = "BallScrew";

        /// <summary>
        /// 解析点数Max
        /// </summary>
        public static int UpperLimitOfPoints => 36000;

        [DataMember(Order = 1)]
        private TargetDriveType TargetDriveType { get; set; }

        [DataMember(Order = 2)]
        public ConditionGroup PowerSupplyVoltage { get; private set; }
        [DataMember(Order = 3)]
        public IEnumerable<UnitTypeAbs> ProjectUnitList { get; private set; }

        [DataMember(Order = 4)]
        public WaveDisplaySettings WaveDisplaySettings { get; private set; }

        [DataMember(Order = 5, Name = "Result")]
        public ResultSetting ResultSetting { get; private set; }


        // サポートツールSS7.0以前は1始まりだったため、処理が変わる 
        [DataMember(Order = 6)]
        public int CurrentAxisId { get; set; }


        /// <summary>
        /// Not serialized. Callers set it, and RequestUpdateMotoinPatternCount announces the change
        /// to listeners.
        /// </summary>
        public int MotionPatternCount { get; set; }

        public ProjectSetting(TargetDriveType drvTyp, ConditionGroup pwrCond, IEnumerable<UnitTypeAbs> projectUnitLst, WaveDisplaySettings waveDisplaySettings, ResultSetting resultSetting)
        {
            TargetDriveType = drvTyp;
            PowerSupplyVoltage = pwrCond;
            ProjectUnitList = projectUnitLst;
            WaveDisplaySettings = waveDisplaySettings;
            ResultSetting = resultSetting;
            // 軸No.変更
            CurrentAxisId = 1;
        }

        /// <summary>
        /// The LinearServo mechanism gets a new servo-only drive type on each call. Any other name,
        /// including the default empty string, returns the project's stored instance itself, so
        /// changes to it affect the project.
        /// </summary>
        public TargetDriveType GetTargetDriveType(string mechanismName = "")
        {
            if(mechanismName == "LinearServo")
            {
                return new TargetDriveType() { EnableServo = true, EnableInverter = false, EnableSensorless = false };
            }
            else
            {
                return TargetDriveType;
            }
        }

        /// <summary>
        /// プロジェクトの軸数を切り替え完了後に通知します。
        /// </summary>
        public void RequestUpdateMotoinPatternCount()
        {
            OnPropertyChanged(nameof(MotionPatternCount));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(String name)
        {
            if (PropertyChanged == null)
                return; PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        //--------------------------------------------------------------------------
        // 保存処理、プロジェクトオープン時に実行される処理
        //--------------------------------------------------------------------------
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // A value of 0, which a missing member also leaves behind, is raised to 1, the same
            // start value the constructor sets.
            if (CurrentAxisId == 0)
            {
                CurrentAxisId = 1;
            }

            // 計算条件設定情報の補完処理    
            var tmpVoltage = ApplicationInfo.GetInitialDriveConditionGroupList(InitMechName).PowerSupplyVoltageCondition.Copy();
            tmpVoltage.UpdateValue(PowerSupplyVoltage);
            PowerSupplyVoltage = tmpVoltage;
            
            // Results and wave settings follow the same pattern as the voltage: they start from a
            // default object and take the stored values through UpdateValue before replacing the
            // loaded instance.
            var tmpResult = new ResultSetting();
            tmpResult.UpdateValue(ResultSetting);
            ResultSetting = tmpResult;

            var tmpWaveSettings = ApplicationInfo.InitialWaveDisplaySettings;
            tmpWaveSettings.UpdateValue(WaveDisplaySettings);
            WaveDisplaySettings = tmpWaveSettings;
        }
    }
}
