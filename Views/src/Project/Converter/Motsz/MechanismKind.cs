/*
 * Mechanism kinds: None is -1, BallScrewHrz through Conveyor take 0 to 7, Generic is 10 and
 * LinearServo 11.
 */
namespace Views.Project.Converter.Motsz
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
        RollFeed,
        RotaryTable,
        Cart,
        Elevator,
        Conveyor,
        Generic = 10,
        LinearServo,
    }
}
