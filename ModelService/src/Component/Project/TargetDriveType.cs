/*
 * Holds three serialized on/off flags for servo, sensorless and inverter drives, each set through
 * Set of the observable base, plus DisableAll, which is computed from them. Reset reloads the
 * flags for a mechanism from ProjectSettingUtilty.InitProjectSetting, and EqualSerializeData
 * compares the three flags.
 */
using GalaSoft.MvvmLight.CommandWpf;
using SyneRia;
using BrareTraService.MMvvmLight;
using System.Runtime.Serialization;

namespace ModelService.Component.Project
{
    /// <summary>
    /// ドライブ製品種別情報格納クラス
    /// </summary>
    [DataContract]
    public class TargetDriveType : SerializableObservableObject, ISerializeDataEquatable
    {
        #region フィールド
        /// <summary>
        /// The fields are the serialized data, so the serialized names follow the field names,
        /// including _enuableServo.
        /// </summary>
        [DataMember(Order = 1)]
        private bool _enuableServo = false;
        [DataMember(Order = 2)]
        private bool _enableSensorless = false;
        [DataMember(Order = 3)]
        private bool _enableInverter = false;
        #endregion

        #region プロパティ
        public bool EnableServo
        {
            get
            {
                return _enuableServo;
            }
            set
            {
                Set(ref _enuableServo, value);
            }
        }

        public bool EnableSensorless
        {
            get
            {
                return _enableSensorless;
            }
            set
            {
                Set(ref _enableSensorless, value);
            }
        }

        public bool EnableInverter
        {
            get
            {
                return _enableInverter;
            }
            set
            {
                Set(ref _enableInverter, value);
            }
        }

        /// <summary>
        /// 全てのトグルが無効であるかどうか
        /// </summary>
        public bool DisableAll
        {
            get
            {
                // True only when all three flags are false, and the setters shown raise no change
                // notification for DisableAll.
                return !((EnableServo) || (EnableSensorless) || (EnableInverter));
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// 既定値に戻す
        /// </summary>
        public void Reset(string mechanismName)
        {
            // Requires InitProjectSetting to be set, and the three flags are assigned one by one,
            // so each setter runs separately.
            var initSet = ProjectSettingUtilty.InitProjectSetting.GetTargetDriveType(mechanismName);
            EnableServo = initSet.EnableServo;
            EnableSensorless = initSet.EnableSensorless;
            EnableInverter = initSet.EnableInverter;
        }

        /// <summary>
        /// 等価比較
        /// </summary>
        public bool EqualSerializeData(object value)
        {
            //SerializeDataEquatable<TargetDriveType>で実装するとSerializableObservableObjectと多重継承になるため、独自で比較を実装する。
            var target = value as TargetDriveType;
            // A null value or one of another type gives false; otherwise all three flags must
            // match.
            return target == null ? false : (EnableServo == target.EnableServo && EnableSensorless == target.EnableSensorless && EnableInverter == target.EnableInverter);
        }
        #endregion
    }
}
