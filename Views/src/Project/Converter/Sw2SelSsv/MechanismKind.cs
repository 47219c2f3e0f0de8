/*
 * Mechanism kinds: None is -1, BallScrewHrz through Conveyor take 0 to 7, and Generic is 10.
 */
namespace Views.Project.Converter.Sw2SelSsv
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
    }
}
