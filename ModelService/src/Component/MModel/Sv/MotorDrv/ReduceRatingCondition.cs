namespace ModelService.Component.MModel.Sv.MotorDrv {
    /// <summary>
    /// 减额变化的条件 枚举
    /// </summary>
    public enum ReduceRatingCondition {
        /// <summary>
        /// 减额变化的条件 无效
        /// </summary>
        None = 0,

        /// <summary>
        /// 减额变化的条件 油封及温度变化
        /// </summary>
        OilSealAndTemperature,
    }
}
