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
    }
}
