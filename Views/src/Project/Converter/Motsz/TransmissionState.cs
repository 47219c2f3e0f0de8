/*
 * Transmission layouts: None is -1, then CouplingAndReductionGear through LinearServo take 0 to 3.
 */
namespace Views.Project.Converter.Motsz
{
    /// <summary>
    /// 伝達機構の構成
    /// </summary>
    public enum TransmissionState
    {
        None = -1,
        CouplingAndReductionGear,
        CouplingOnly,
        ReductionGearOnly,
        LinearServo,
    }
}
