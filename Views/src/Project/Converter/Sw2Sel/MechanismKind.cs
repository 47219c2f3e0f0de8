/*
 * Mechanism kinds: None is -1, BallScrewHrz to RackAndPinion take 0 to 2, RotaryTable to Conveyor
 * 4 to 7, Generic 10, Fan 11, Pump 12.
 */
namespace Views.Project.Converter.Sw2Sel
{
    /// <summary>
    /// 機構の種類
    /// </summary>
    public enum MechanismKind
    {
        None = -1,
        BallScrewHrz,
        BallScrewVert,
        RackAndPinion,
        RotaryTable = 4,
        Cart,
        Elevator,
        Conveyor,
        Fan = 11,
        Pump,
        Generic = 10,
    }
}
