/*
 * Holds the data shared by rotary and linear motor series: name, rated speed, voltages, CAD and
 * priority collections, and the list of motor information. The protected constructor stores these
 * values as they are, and setters are private, so subclasses must pass everything in through it.
 * The IMotorSeriesInfo members SeriesName and MotorList expose the same data under other names.
 * Two derived lookups read further: MotorSeriesCollection searches the global ApplicationInfo
 * collection, and IsMatchCoolingMethod checks the cooling method for linear series only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia.Core;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// モータシリーズ情報
    /// </summary>
    [DataContract(Namespace="")]
    [KnownType(typeof (RotateMotorSeries))]
    [KnownType(typeof (LinearMotorSeries))]
    public abstract class MotorSeriesAbs : IMotorSeriesInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="powerSupplyVoltage">入力電源電圧</param>
        /// <param name="isConnectedToBoostTypeSimpleconveter">昇圧型単機能コンバータ</param>
        /// <param name="cadUrlLinkCollection">CADリンク集合</param>
        /// <param name="priorityCollection">優先度集合</param>
        /// <param name="motorInfos">モータ情報一覧</param>
        protected MotorSeriesAbs(
            string motorSeriesName,
            decimal ratedSpeed,
            MotorType motorType,
            int powerSupplyVoltage,
            bool isConnectedToBoostTypeSimpleconveter,
            int voltageCategory,
            bool isTorqUp,
            CadUrlLinkCollection cadUrlLinkCollection,
            PriorityCollection priorityCollection,
            IEnumerable<MotorInfoAbs> motorInfos)
        {
            // No argument is checked; a null motor list would make HasMotor throw when it calls
            // Any.
            this.MotorSeriesName = motorSeriesName;
            this.RatedSpeed = ratedSpeed;
            this.MotorType = motorType;
            this.PowerSupplyVoltage = powerSupplyVoltage;
            this.IsConnectedToBoostTypeSimpleconveter = isConnectedToBoostTypeSimpleconveter;
            this.VoltageCategory = voltageCategory;
            this.IsTorqUp = isTorqUp;
            this.CadUrlLinkCollection = cadUrlLinkCollection;
            this.PriorityCollection = priorityCollection;
            this.MotorInfos = motorInfos;
        }

        #region プロパティ

        /// <summary>
        /// シリーズ名称
        /// </summary>
        [DataMember(Order = 0)]
        public string MotorSeriesName { get; private set; }

        /// <summary>
        /// 定格回転速度[min-1]
        /// </summary>
        [DataMember(Order = 1)]
        public decimal RatedSpeed { get; private set; }

        /// <summary>
        /// モータ種別
        /// </summary>
        [DataMember(Order = 2)]
        public MotorType MotorType { get; private set; }

        /// <summary>
        /// 入力電源電圧
        /// </summary>
        [DataMember(Order = 3)]
        public int PowerSupplyVoltage { get; private set; }

        /// <summary>
        /// 昇圧型単機能コンバータ接続
        /// </summary>
        [DataMember(Order = 4)]
        public bool IsConnectedToBoostTypeSimpleconveter { get; private set; }

        /// <summary>
        /// 定格電圧
        /// </summary>
        [DataMember(Order = 5)]
        public int VoltageCategory { get; private set; }

        /// <summary>
        /// トルクアップ・定格起動時間延長対応
        /// </summary>
        [DataMember(Order = 6)]
        public bool IsTorqUp { get; private set; }

        /// <summary>
        /// CADリンク集合
        /// </summary>
        [DataMember(Order = 7)]
        public CadUrlLinkCollection CadUrlLinkCollection { get; private set; }

        /// <summary>
        /// 優先度集合
        /// </summary>
        [DataMember(Order = 8)]
        public PriorityCollection PriorityCollection { get; private set; }

        /// <summary>
        /// モータ情報一覧
        /// </summary>
        [DataMember(Order = 9)]
        public IEnumerable<MotorInfoAbs> MotorInfos { get; private set; }

        /// <summary>
        /// モータ情報一覧を含んでいるか？
        /// </summary>
        public bool HasMotor
        {
            // Any only asks for the first element, so a lazily built sequence is not fully
            // enumerated.
            get { return this.MotorInfos.Any(); }
        }

        /// <summary>
        /// シリーズ名称
        /// </summary>
        public string SeriesName
        {
            get { return this.MotorSeriesName; }
        }

        /// <summary>
        /// モータ情報一覧
        /// </summary>
        public IEnumerable<IMotorInfo> MotorList
        {
            // Returns the same sequence object through IEnumerable covariance; no copy is made.
            get { return this.MotorInfos; }
        }

        /// <summary>
        /// 定格電圧記号
        /// </summary>
        public string VoltageCategorySymbol
        {
            get
            {
                // Maps the rated voltage to a one-character symbol: 400 gives "4" and 24 or 48
                // give "6". For example, a VoltageCategory of 48 returns "6", while 100, 200 and
                // any value not listed (such as 0) return an empty string.
                if (this.VoltageCategory == 100 || this.VoltageCategory == 200)
                {
                    return String.Empty;
                }
                else if (this.VoltageCategory == 400)
                {
                    return "4";
                }
                else if (this.VoltageCategory == 24 || this.VoltageCategory == 48)
                {
                    return "6";
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// モータシリーズ集合
        /// </summary>
        public MotorSeriesCollection MotorSeriesCollection
        {
            get
            {
                // Matches by series name, not by object identity, so the first product holding any
                // series with this name is returned. FirstOrDefault gives null when no product has
                // such a series, for example when SvMotorCollection is empty.
                return ApplicationInfo.SvMotorCollection
                    .FirstOrDefault(p => p.SeriesList
                        .Any(s => s.SeriesName == this.SeriesName));
            }
        }

        #endregion

        /// <summary>
        /// 冷却方式の切替対応状態を判定
        /// </summary>
        /// <param name="coolingMethod">冷却方式</param>
        /// <returns>指定した冷却方式へ切替可能であれば True を、そうでなければ False を返却する</returns>
        public bool IsMatchCoolingMethod(string coolingMethod)
        {
            // Only linear series carry a cooling method, so this is the only case that can fail to
            // match. The comparison is an ordinal, case-sensitive string equality, and two null
            // values count as a match.
            if (this is LinearMotorSeries)
            {
                return ((LinearMotorSeries)this).CoolingMethod == coolingMethod;
            }

            // Rotary and any other series types take every cooling method, whatever string is
            // passed, null included.
            return true;
        }
    }
}
