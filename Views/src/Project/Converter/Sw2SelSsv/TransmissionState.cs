/*
 * Transmission layouts: None is -1 and the three others take 0 to 2.
 */
namespace Views.Project.Converter.Sw2SelSsv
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
    }
}
