/*
 * Rebuilds a transmission view model's list from a parsed project. EditParameter clears the
 * manager, then adds a coupling, a reduction gear, or both with the coupling first, according to
 * the project's transmission state. The three maps turn the project's mechanism kind into
 * positions in ElementSettingData, from which the gear ratio and the scaled inertias are read.
 */
namespace Views.Project.Converter.Sw2SelSsv
{
    using System.Collections.Generic;
    using System.Linq;
    using Transmission.ViewModel;

    public static class MZTransmission
    {
        public static void EditParameter(TransmissionViewModel vm, Sw2SelSsvProject content)
        {
            // Clearing first makes a repeated call replace rather than append, and a transmission
            // state not matched below leaves the manager empty.
            vm.TransmissionManager.Clear();

            switch (content.CalculationModeSettingData.TransmissionState)
            {
                case TransmissionState.CouplingAndReductionGear:
                    // Inertias are StandardValue scaled by 0.0001, so a StandardValue of 25 is
                    // passed as 0.0025.
                    MZTransmissionHelper.AddCoupling(
                        vm,
                        content.ElementSettingData.ElementAt(CouplingInertiaIndexMap[content.BasicSettingData.MechanismNumber]).StandardValue * 0.0001m);
                    // The gear ratio is the element's Value, unscaled, while the gear inertia is
                    // its StandardValue scaled like the coupling.
                    MZTransmissionHelper.AddGear(
                        vm,
                        content.ElementSettingData.ElementAt(GearRatioIndexMap[content.BasicSettingData.MechanismNumber]).Value,
                        content.ElementSettingData.ElementAt(GearInertiaIndexMap[content.BasicSettingData.MechanismNumber]).StandardValue * 0.0001m);
                    break;

                case TransmissionState.CouplingOnly:
                    MZTransmissionHelper.AddCoupling(
                        vm,
                        content.ElementSettingData.ElementAt(CouplingInertiaIndexMap[content.BasicSettingData.MechanismNumber]).StandardValue * 0.0001m);
                    break;

                case TransmissionState.ReductionGearOnly:
                    MZTransmissionHelper.AddGear(
                        vm,
                        content.ElementSettingData.ElementAt(GearRatioIndexMap[content.BasicSettingData.MechanismNumber]).Value,
                        content.ElementSettingData.ElementAt(GearInertiaIndexMap[content.BasicSettingData.MechanismNumber]).StandardValue * 0.0001m);
                    break;
            }
        }

        /// <summary>
        /// Maps each mechanism kind to the zero-based ElementAt position of its gear ratio element;
        /// for BallScrewHrz the ratio, gear inertia and coupling inertia sit at 4, 5 and 6. A kind
        /// missing from a map throws KeyNotFoundException, and a position past the element count
        /// makes ElementAt throw.
        /// </summary>
        private static readonly IDictionary<MechanismKind, int> GearRatioIndexMap =
            new Dictionary<MechanismKind, int>()
            {
                { MechanismKind.BallScrewHrz,  4 },
                { MechanismKind.BallScrewVert, 5 },
                { MechanismKind.RackAndPinion, 3 },
                { MechanismKind.RollFeed,      1 },
                { MechanismKind.RotaryTable,   8 },
                { MechanismKind.Cart,          5 },
                { MechanismKind.Elevator,      5 },
                { MechanismKind.Conveyor,      2 },
                { MechanismKind.Generic,       5 },
            };

        private static readonly IDictionary<MechanismKind, int> GearInertiaIndexMap =
            new Dictionary<MechanismKind, int>()
            {
                { MechanismKind.BallScrewHrz,  5 },
                { MechanismKind.BallScrewVert, 6 },
                { MechanismKind.RackAndPinion, 4 },
                { MechanismKind.RollFeed,      2 },
                { MechanismKind.RotaryTable,   9 },
                { MechanismKind.Cart,          6 },
                { MechanismKind.Elevator,      6 },
                { MechanismKind.Conveyor,      3 },
                { MechanismKind.Generic,       6 },
            };

        /// <summary>
        /// Generic does not follow the others' order: its coupling inertia sits at 4, before its
        /// ratio at 5 and gear inertia at 6.
        /// </summary>
        private static readonly IDictionary<MechanismKind, int> CouplingInertiaIndexMap =
            new Dictionary<MechanismKind, int>()
            {
                { MechanismKind.BallScrewHrz,  6 },
                { MechanismKind.BallScrewVert, 7 },
                { MechanismKind.RackAndPinion, 5 },
                { MechanismKind.RollFeed,      3 },
                { MechanismKind.RotaryTable,   10 },
                { MechanismKind.Cart,          7 },
                { MechanismKind.Elevator,      7 },
                { MechanismKind.Conveyor,      4 },
                { MechanismKind.Generic,       4 },
            };
    }
}
