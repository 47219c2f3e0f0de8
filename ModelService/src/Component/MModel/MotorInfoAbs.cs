/*
 * Holds the rated data shared by every motor, and through its KnownType attributes lets the rotary
 * and linear subclasses be serialized and deserialized polymorphically as this base type. The
 * constructor only stores its arguments, and no setter is public, so the data stays fixed after
 * creation. Drive model lists come from two serialized sequences that ApplicableAmpModels joins
 * together. ValidDriveNames and AllApplicableAmpModels take that list further by consulting the
 * global ApplicationInfo state. A deserialization hook makes sure data written without the
 * drive-unit list still loads with an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia.Core;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// モータ情報抽象クラス
    /// </summary>
    [DataContract(Namespace="")]
    [KnownType(typeof(RotateMotorInfo))]
    [KnownType(typeof(LinearMotorInfo))]
    public abstract class MotorInfoAbs : IMotorInfo
    {
        /// <summary>
        /// 表示しない記号
        /// </summary>
        public static readonly string NullValue = "-";

        #region プロパティ

        /// <summary>
        /// モータ名称
        /// </summary>
        [DataMember(Order = 0)]
        public string Name { get; private set; }

        /// <summary>
        /// 定格出力[W]
        /// </summary>
        [DataMember(Order = 1)]
        public decimal Output { get; private set; }

        /// <summary>
        /// 定格電流[A]
        /// </summary>
        [DataMember(Order = 2)]
        public decimal RatedCurrent { get; private set; }

        /// <summary>
        /// 最大電流[A]
        /// </summary>
        [DataMember(Order = 3)]
        public decimal MaxCurrent { get; private set; }

        /// <summary>
        /// 定格回転速度[min-1]
        /// </summary>
        [DataMember(Order = 4)]
        public decimal RatedSpeed { get; private set; }

        /// <summary>
        /// 最高回転速度[min-1]
        /// </summary>
        [DataMember(Order = 5)]
        public decimal MaxSpeed { get; private set; }

        /// <summary>
        /// 定格トルク[N･m]
        /// </summary>
        [DataMember(Order = 6)]
        public decimal RatedTorque { get; private set; }

        /// <summary>
        /// ロータ慣性モーメント[×10-4kg･㎡]
        /// </summary>
        [DataMember(Order = 7)]
        public decimal MotorInertia { get; private set; }

        /// <summary>
        /// ブレーキ付
        /// </summary>
        [DataMember(Order = 8)]
        public bool HasBrake { get; private set; }

        /// <summary>
        /// 回生時モータ効率
        /// </summary>
        [DataMember(Order = 9)]
        public decimal ReverseMotorEfficiency { get; private set; }

        /// <summary>
        /// 適用ドライブユニット一覧
        /// </summary>
        public IEnumerable<string> ApplicableAmpModels => this.ApplicableDriveModels.Concat(this.ApplicableDriveUnitModels);

        /// <summary>
        /// 適用ドライブユニット一覧（ドライブ）
        /// </summary>
        [DataMember(Order = 10, Name = "ApplicableAmpModels")]
        public IEnumerable<string> ApplicableDriveModels { get; private set; }

        /// <summary>
        /// 防水
        /// </summary>
        [DataMember(Order = 11)]
        public int Waterproof { get; private set; }

        /// <summary>
        /// 防塵
        /// </summary>
        [DataMember(Order = 12)]
        public int Dustproof { get; private set; }

        /// <summary>
        /// ケーブルによる仕様制限
        /// </summary>
        [DataMember(Order = 13)]
        public bool HasSpecRestrictionByCable { get; private set; }

        /// <summary>
        /// 形名コンビネーション追加包含
        /// </summary>
        [DataMember(Order = 14)]
        public bool HasMultiCombiAmp { get; private set; }

        /// <summary>
        /// 減定格
        /// </summary>
        [DataMember(Order = 15)]
        public ReduceRatingRatioInfoAbs ReduceRatingRatioInfo { get; private set; }

        /// <summary>
        /// 周囲温度
        /// </summary>
        [DataMember(Order = 16)]
        public Temperature Temperature { get; private set; }

        /// <summary>
        /// 高度
        /// </summary>
        [DataMember(Order = 17)]
        public int Altitude { get; private set; }

        /// <summary>
        /// 適用ドライブユニット一覧
        /// </summary>
        [DataMember(Order = 18)]
        public IEnumerable<string> ApplicableDriveUnitModels { get; private set; }

        /// <summary>
        /// 定格電流計算方法
        /// </summary>
        [DataMember(Order = 19)]
        public CurrentCalculationType CurrentCalculationType { get; private set; }

        /// <summary>
        /// 定格電流計算情報
        /// </summary>
        [DataMember(Order = 20)]
        public Option<CurrentCalculationInfo> CurrentCalculationInfo { get; private set; }

        /// <summary>
        /// トルクアップ・定格起動時間延長対応
        /// </summary>
        [DataMember(Order = 21)]
        public bool IsTorqUp { get; private set; }

        /// <summary>
        /// ドライブ最大出力トルク対応
        /// </summary>
        [DataMember(Order = 22)]
        public bool IsTorqueMaximization { get; private set; }

        /// <summary>
        /// 巻線抵抗[Ω]
        /// </summary>
        public decimal CoilResistance => this.CurrentCalculationInfo.Return(cci => cci.Resistance, 0);

        /// <summary>
        /// ダミー排除済みドライブユニット
        /// </summary>
        public IEnumerable<string> ValidDriveNames
        {
            // Built again on every read from ApplicableAmpModels, so any change in the names
            // returned by ApplicationInfo shows up on the next read.
            get
            {
                // Except is a set operation, so besides dropping the listed names it also drops
                // duplicates. For example, drive models {A, B, A} with invalid names {B} give {A}.
                return this.ApplicableAmpModels.Except(ApplicationInfo.GetInvalidDriveNames());
            }
        }

        /// <summary>
        /// モータに適用可能な形名一覧（ドライブユニット＋サーボユニット）取得処理
        /// </summary>
        /// <remarks>同じ名称を持つモータの適用可能な形名を統合して返却する</remarks>
        public IEnumerable<string> AllApplicableAmpModels
        {
            get
            {
                // Scans every series of every product in ApplicationInfo.SvMotorCollection and
                // gathers the drive models of each motor whose Name equals this one. This
                // instance's own models are included too if it belongs to that collection. Names
                // are compared with ordinal string equality, and no Distinct is applied, so a
                // model listed under several same-named motors appears once for each of them.
                return ApplicationInfo.SvMotorCollection
                    .SelectMany(product => product.MotorSerieses)
                    .SelectMany(series => series.MotorInfos)
                    .Where(motor => motor.Name == this.Name)
                    .SelectMany(motor => motor.ApplicableAmpModels);
            }
        }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected MotorInfoAbs(string name, decimal output, decimal ratedCurrent, decimal maxCurrent, decimal ratedSpeed, decimal maxSpeed, decimal ratedTorque, decimal motorInertia, bool hasBrake, decimal reverseMotorEfficiency, IEnumerable<string> applicableDriveModels, int waterproof, int dustproof, bool hasSpecRestrictionByCable, bool hasMultiCombiAmp, ReduceRatingRatioInfoAbs reduceRatingRatioInfo, Temperature temperature, int altitude, IEnumerable<string> applicableDriveUnitModels, CurrentCalculationType currentCalculationType, Option<CurrentCalculationInfo> currentCalculationInfo, bool isTorqUp, bool isTorqueMaximization)
        {
            // Only stores the arguments; nothing is checked, so null sequences or an empty Option
            // pass straight through to the properties.
            this.Name = name;
            this.Output = output;
            this.RatedCurrent = ratedCurrent;
            this.MaxCurrent = maxCurrent;
            this.RatedSpeed = ratedSpeed;
            this.MaxSpeed = maxSpeed;
            this.RatedTorque = ratedTorque;
            this.MotorInertia = motorInertia;
            this.HasBrake = hasBrake;
            this.ReverseMotorEfficiency = reverseMotorEfficiency;
            // This sequence is serialized under the data member name "ApplicableAmpModels", so the
            // computed property of that name never clashes with it in the serialized form.
            this.ApplicableDriveModels = applicableDriveModels;
            this.Waterproof = waterproof;
            this.Dustproof = dustproof;
            this.HasSpecRestrictionByCable = hasSpecRestrictionByCable;
            this.HasMultiCombiAmp = hasMultiCombiAmp;
            this.ReduceRatingRatioInfo = reduceRatingRatioInfo;
            this.Temperature = temperature;
            this.Altitude = altitude;
            this.ApplicableDriveUnitModels = applicableDriveUnitModels;
            this.CurrentCalculationType = currentCalculationType;
            // CoilResistance reads this Option and falls back to 0 when it is empty.
            this.CurrentCalculationInfo = currentCalculationInfo;
            this.IsTorqUp = isTorqUp;
            this.IsTorqueMaximization = isTorqueMaximization;
        }

        /// <summary>
        /// DataContractSerializer does not run constructors. A member missing from the incoming
        /// data would therefore be left null, and ApplicableAmpModels would then fail when it calls
        /// Concat.
        /// </summary>
        [OnDeserialized()]
        void OnDeserialized(StreamingContext context)
        {
            // Only the drive-unit list gets this treatment; an empty sequence makes the
            // concatenation in ApplicableAmpModels simply return the drive models.
            if (this.ApplicableDriveUnitModels == null) this.ApplicableDriveUnitModels = Enumerable.Empty<string>();
        }
    }
}
