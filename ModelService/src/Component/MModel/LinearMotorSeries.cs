/*
 * Describes a linear motor series: it adds a cooling method and an optional current table to the
 * shared series data in MotorSeriesAbs. The thrust and current values (the phase-current and
 * thrust maxima, the thrust constant and the three calculation methods) all read the current table
 * through Option.Match. Each of them yields 0 when the series has no table. Instances are
 * immutable, so replacing the motor list goes through UpdateMotorInfos, which builds a new object.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SyneRia.Core;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// リニアモータシリーズ情報
    /// </summary>
    [DataContract(Namespace = "")]
    public class LinearMotorSeries : MotorSeriesAbs
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="powerSupplyVoltage">入力電源電圧</param>
        /// <param name="isConnectedToBoostTypeSimpleconveter">昇圧型単機能コンバータ</param>
        /// <param name="cadUrlLinkCollection">CADリンク集合</param>
        /// <param name="priorityCollection">優先度集合</param>
        /// <param name="motorInfos">モータ情報一覧</param>
        public LinearMotorSeries(
            string motorSeriesName,
            decimal ratedSpeed,
            MotorType motorType,
            int powerSupplyVoltage,
            bool isConnectedToBoostTypeSimpleconveter,
            int voltageCategory,
            bool isTorqUp,
            CadUrlLinkCollection cadUrlLinkCollection,
            string coolingMethod,
            PriorityCollection priorityCollection,
            IEnumerable<MotorInfoAbs> motorInfos,
            Option<CurrentTableInfo> currentTableInfo)
            : base(motorSeriesName, ratedSpeed, motorType, powerSupplyVoltage, isConnectedToBoostTypeSimpleconveter, voltageCategory, isTorqUp, cadUrlLinkCollection, priorityCollection, motorInfos)
        {
            // The cooling method is kept only here and is not passed to the base class;
            // MotorSeriesAbs.IsMatchCoolingMethod reads it back by casting to this type.
            this.CoolingMethod = coolingMethod;
            this.CurrentTableInfo = currentTableInfo;
        }

        /// <summary>
        /// 冷却方式
        /// </summary>
        [DataMember(Order = 1)]
        public string CoolingMethod { get; private set; }

        /// <summary>
        /// 電流テーブル情報
        /// </summary>
        [DataMember(Order = 2)]
        public Option<CurrentTableInfo> CurrentTableInfo { get; private set; }

        /// <summary>
        /// 指定したモータ情報一覧で容量計算に用いるモータシリーズ情報のインスタンスを新規作成する
        /// </summary>
        public LinearMotorSeries UpdateMotorInfos(IEnumerable<MotorInfoAbs> motorInfos)
        {
            // Builds a new series instead of changing this one, because every property has a
            // private setter. Every value except the motor list is copied from this instance, so
            // the new series holds the same CAD link, priority and current table objects.
            return new LinearMotorSeries(
                this.MotorSeriesName,
                this.RatedSpeed,
                this.MotorType,
                this.PowerSupplyVoltage,
                this.IsConnectedToBoostTypeSimpleconveter,
                this.VoltageCategory,
                this.IsTorqUp,
                this.CadUrlLinkCollection,
                this.CoolingMethod,
                this.PriorityCollection,
                motorInfos,
                this.CurrentTableInfo);
        }

        /// <summary>
        /// 定格推力時の相電流測定値最大値 [A]
        /// </summary>
        public decimal IMratedM1 => this.CurrentTableInfo.Match(() => 0M, table => table.IMratedM1);

        /// <summary>
        /// 定格推力時の推力測定値最大値[N]
        /// </summary>
        public decimal RatedThrustM1 => this.CurrentTableInfo.Match(() => 0M, table => table.FMratedM1);

        /// <summary>
        /// 推力定数 [N/A]
        /// </summary>
        public decimal KRI => this.CurrentTableInfo.Match(() => 0M, table => table.KRI);

        /// <summary>
        /// 推力計算時の推力指令に対してモータが流すべき電流[A]
        /// </summary>
        /// <param name="thrustRate">推力指令 [N]</param>
        /// <returns>推力指令に対してモータが流すべき電流[A](定格電流比)</returns>
        public decimal GetIqRateM1(decimal thrustRate)
        {
            // Hands the calculation to the current table; when the series has no table, the
            // parameterless branch makes the result 0 instead of throwing.
            return this.CurrentTableInfo.Match(() => 0M, table => table.GetIqRateM1(thrustRate));
        }

        /// <summary>
        /// Also hands off to the current table and returns 0 when there is no table.
        /// </summary>
        public decimal GetVelocityCross(decimal currentRate)
        {
            return this.CurrentTableInfo.Match(() => 0M, table => table.GetVelocityCross(currentRate));
        }

        /// <summary>
        /// The three inputs go to the table unchanged; when there is no table the result is 0,
        /// whatever the inputs are.
        /// </summary>
        public decimal CalculateIdRateM1(decimal velocity, decimal velocityCross, decimal currentRate)
        {
            return this.CurrentTableInfo.Match(() => 0M, table => table.CalculateIdRateM1(velocity, velocityCross, currentRate));
        }
    }
}
