/*
 * Motor kinds read from a motor's characteristics data. Unknown is the zero value.
 */
namespace ModelService.Component.MModel
{
    /// <summary>
    /// モーターの「モーター特性」から読込んだ種類
    /// </summary>
    public enum MotorType
    {
        Unknown,
        RotaryServo,
        DirectDrive,
        LinearServo,
        InductionInv,
        IPMInv,
        SensorlessServo,
        SynRM,
    }
}
