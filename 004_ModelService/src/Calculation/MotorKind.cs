namespace ModelService.Calculation
{
    /// <summary>
    /// Calculation kind of the motor. None means no kind applies.
    /// </summary>
    public enum MotorKind
    {
        /// <summary>
        /// サーボ
        /// </summary>
        Servo,
        /// <summary>
        /// インバータ
        /// </summary>      
        Inverter,
        /// <summary>
        /// センサレスサーボ
        /// </summary>
        SensorLessServo,
        /// <summary>
        /// None
        /// </summary>
        None,
        /// <summary>
        /// 回転型サーボ（選定資料保存ツールの出力対象）
        /// </summary>
        Rotary,
        /// <summary>
        /// リニアサーボ（選定資料保存ツールの出力対象）
        /// </summary>
        Linear,
        /// <summary>
        /// ダイレクトドライブ（選定資料保存ツールの出力対象）
        /// </summary>
        DDRotary,
        /// <summary>
        /// 選定資料保存ツールで出力できない
        /// </summary>
        Unusable,
    }
}
