/*
 * Rebuilds a TransmissionViewModel's transmission chain from an Sw2SelProject. EditParameter
 * clears the chain, then adds a coupling, a reduction gear or both through MZTransmissionHelper
 * according to the project's transmission state. It reads the ratio and inertia values from
 * ElementSettingData at positions chosen by the mechanism kind in three static maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModelService.Component.Motion;
using Views.Transmission.ViewModel;

namespace Views.Project.Converter.Sw2Sel
{
    /// <summary>
    /// Holds no mutable state; all three maps hold the same ten mechanism kinds, and a kind outside
    /// them throws KeyNotFoundException.
    /// </summary>
    public static class MZTransmission
    {
        /// <summary>
        /// Element position of the gear ratio; its raw Value is passed on, not its standard value.
        /// </summary>
        private static readonly IDictionary<MechanismKind, int> GearRatioIndexMap
            = new Dictionary<MechanismKind, int>
            {
                {MechanismKind.BallScrewHrz,        4},
                {MechanismKind.BallScrewVert,       5},
                {MechanismKind.RackAndPinion,       3},
                {MechanismKind.RotaryTable,         8},
                {MechanismKind.Cart,                5},
                {MechanismKind.Elevator,            6},
                {MechanismKind.Conveyor,            2},
                {MechanismKind.Fan,                 6},
                {MechanismKind.Pump,                6},
                {MechanismKind.Generic,             5},
            };

        /// <summary>
        /// Gear inertia position, one past the gear ratio position for every kind, e.g.
        /// BallScrewHrz 4 → 5.
        /// </summary>
        private static readonly IDictionary<MechanismKind, int> GearInertiaIndexMap
            = new Dictionary<MechanismKind, int>
            {
                {MechanismKind.BallScrewHrz,        5},
                {MechanismKind.BallScrewVert,       6},
                {MechanismKind.RackAndPinion,       4},
                {MechanismKind.RotaryTable,         9},
                {MechanismKind.Cart,                6},
                {MechanismKind.Elevator,            7},
                {MechanismKind.Conveyor,            3},
                {MechanismKind.Fan,                 7},
                {MechanismKind.Pump,                7},
                {MechanismKind.Generic,             6},
            };

        /// <summary>
        /// Coupling inertia position, two past the gear ratio position for every kind except
        /// Generic, which uses 4 while its gear entries use 5 and 6.
        /// </summary>
        private static readonly IDictionary<MechanismKind, int> CouplingInertiaIndexMap
            = new Dictionary<MechanismKind, int>
            {
                {MechanismKind.BallScrewHrz,        6},
                {MechanismKind.BallScrewVert,       7},
                {MechanismKind.RackAndPinion,       5},
                {MechanismKind.RotaryTable,         10},
                {MechanismKind.Cart,                7},
                {MechanismKind.Elevator,            8},
                {MechanismKind.Conveyor,            4},
                {MechanismKind.Fan,                 8},
                {MechanismKind.Pump,                8},
                {MechanismKind.Generic,             4},
            };

        /// <summary>
        /// Replaces the transmission in vm with the components named by the project's transmission
        /// state.
        /// </summary>
        public static void EditParameter(TransmissionViewModel vm, Sw2SelProject content)
        {
            // Clearing first means a second call does not stack components; a state matched by no
            // case leaves the chain empty.
            vm.TransmissionManager.Clear();

            switch (content.BasicSettingData.TransmissionState)
            {
                // Adds both components, coupling first and then gear; ElementAt throws
                // ArgumentOutOfRangeException if the element list is shorter than a mapped
                // position.
                case TransmissionState.CouplingAndReductionGear:
                    // カップリングを追加
                    MZTransmissionHelper.AddCoupling(vm,
                        content.ElementSettingData.ElementAt(CouplingInertiaIndexMap[content.BasicSettingData.MechanismNumber]).StandardValue);
                    // 減速機を追加
                    MZTransmissionHelper.AddGear(vm,
                        content.ElementSettingData.ElementAt(GearRatioIndexMap[content.BasicSettingData.MechanismNumber]).Value,
                        content.ElementSettingData.ElementAt(GearInertiaIndexMap[content.BasicSettingData.MechanismNumber]).StandardValue);
                    break;
                // Coupling only, so the gear maps are not read.
                case TransmissionState.CouplingOnly:
                    // カップリングを追加
                    MZTransmissionHelper.AddCoupling(vm,
                        content.ElementSettingData.ElementAt(CouplingInertiaIndexMap[content.BasicSettingData.MechanismNumber]).StandardValue);
                    break;
                // Gear only, so CouplingInertiaIndexMap is not read.
                case TransmissionState.ReductionGearOnly:
                    // 減速機を追加
                    MZTransmissionHelper.AddGear(vm,
                        content.ElementSettingData.ElementAt(GearRatioIndexMap[content.BasicSettingData.MechanismNumber]).Value,
                        content.ElementSettingData.ElementAt(GearInertiaIndexMap[content.BasicSettingData.MechanismNumber]).StandardValue);
                    break;
            }
        }
    }
}
