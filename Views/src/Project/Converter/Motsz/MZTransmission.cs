/*
 * Rebuilds the transmission view model from a MotszProject. It clears the transmission manager and
 * then, depending on the transmission state, adds a coupling, a gear, both, or nothing. The three
 * maps give, for each mechanism kind, the position in ElementSettingData of the gear ratio, the
 * gear inertia and the coupling inertia. Inertia values are multiplied by 1E-4 before they are
 * passed to the helper.
 */
using System.Collections.Generic;
using System.Linq;
using Views.Transmission.ViewModel;

namespace Views.Project.Converter.Motsz
{
    /// <summary>
    /// 減速比情報入力ロジッククラス
    /// </summary>
    public static class MZTransmission
    {
        /// <summary>
        /// Positions are used with ElementAt, so they depend on the order of ElementSettingData; a
        /// mechanism kind missing from a map makes the indexer throw KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<MechanismKind, int> GearRatioIndexMap = new Dictionary<MechanismKind, int>
        {
            {MechanismKind.BallScrewHrz, 4},
            {MechanismKind.BallScrewVert, 5},
            {MechanismKind.RackAndPinion, 3},
            {MechanismKind.RollFeed, 1},
            {MechanismKind.RotaryTable, 8},
            {MechanismKind.Cart, 5},
            {MechanismKind.Elevator, 5},
            {MechanismKind.Conveyor, 2},
            {MechanismKind.Generic, 5}
        };

        private static readonly IDictionary<MechanismKind, int> GearInertiaIndexMap = new Dictionary<MechanismKind, int>
        {
            {MechanismKind.BallScrewHrz, 5},
            {MechanismKind.BallScrewVert, 6},
            {MechanismKind.RackAndPinion, 4},
            {MechanismKind.RollFeed, 2},
            {MechanismKind.RotaryTable, 9},
            {MechanismKind.Cart, 6},
            {MechanismKind.Elevator, 6},
            {MechanismKind.Conveyor, 3},
            {MechanismKind.Generic, 6}
        };

        private static readonly IDictionary<MechanismKind, int> CouplingInertiaIndexMap = new Dictionary<MechanismKind, int>
        {
            {MechanismKind.BallScrewHrz, 6},
            {MechanismKind.BallScrewVert, 7},
            {MechanismKind.RackAndPinion, 5},
            {MechanismKind.RollFeed, 3},
            {MechanismKind.RotaryTable, 10},
            {MechanismKind.Cart, 7},
            {MechanismKind.Elevator, 7},
            {MechanismKind.Conveyor, 4},
            {MechanismKind.Generic, 4}
        };

        /// <summary>
        /// 減速比情報入力ビューのプロパティを更新
        /// </summary>
        /// <param name="vm">減速比情報入力ビューモデル</param>
        /// <param name="content">プロジェクトのデータを持つオブジェクト</param>
        public static void EditParameter(TransmissionViewModel vm, MotszProject content)
        {
            // Clearing first keeps repeated calls from piling up couplings and gears.
            vm.TransmissionManager.Clear();

            switch (content.CalculationModeSettingData.TransmissionState)
            {
                case TransmissionState.CouplingAndReductionGear:
                    // The coupling is added before the gear, and its inertia is scaled, so for
                    // example 25 becomes 0.0025.
                    MZTransmissionHelper.AddCoupling(vm, (content.ElementSettingData.ElementAt(CouplingInertiaIndexMap[content.BasicSettingData.MechanismNumber]).StandardValue * 1E-4M));
                    MZTransmissionHelper.AddGear(vm, content.ElementSettingData.ElementAt(GearRatioIndexMap[content.BasicSettingData.MechanismNumber]).Value, content.ElementSettingData.ElementAt(GearInertiaIndexMap[content.BasicSettingData.MechanismNumber]).StandardValue * 1E-4M);
                    break;
                    
                case TransmissionState.CouplingOnly:
                    MZTransmissionHelper.AddCoupling(vm, (content.ElementSettingData.ElementAt(CouplingInertiaIndexMap[content.BasicSettingData.MechanismNumber]).StandardValue * 1E-4M));
                    break;
                    
                case TransmissionState.ReductionGearOnly:
                    MZTransmissionHelper.AddGear(vm, content.ElementSettingData.ElementAt(GearRatioIndexMap[content.BasicSettingData.MechanismNumber]).Value, content.ElementSettingData.ElementAt(GearInertiaIndexMap[content.BasicSettingData.MechanismNumber]).StandardValue * 1E-4M);
                    break;
                    
                // A linear servo adds no transmission, and any state not listed here also leaves
                // the manager empty.
                case TransmissionState.LinearServo:
                    break;
            }
        }
    }
}
