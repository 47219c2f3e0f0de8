/*
 * Copies mechanism parameters from an imported Sw2SelProject into the load-mechanism entries of a
 * MechanismViewModel. EditParameter chooses one private per-kind method from the project's
 * mechanism number. That method reads fixed positions of ElementSettingData, scales or combines
 * some of them, and writes each result into vm.SelectedLoadMechanism under a string key. After the
 * chosen method returns, every entry is validated, so the element list must already be in the
 * order and at the length that kind expects.
 */
using System;
using ModelService.Component;
using SyneRia.Math;
using System.Linq;
using Views.Project.Converter.Helper;
using SyneRia.Extensions;
using Views.Mechanism.ViewModel;

namespace Views.Project.Converter.Sw2Sel
{
    /// <summary>
    /// Holds no state: each call works only on the view model and project passed in, so calls for
    /// different projects do not affect one another.
    /// </summary>
    public static class MZMechanism
    {
        /// <summary>
        /// Coefficient k in the value k * L / 32 * D^4 that several methods derive from a length
        /// position L and a diameter position D, both scaled by 1e-3 first.
        /// </summary>
        private const decimal SteelWeightDensity = 24504.42269800036200m;

        /// <summary>
        /// Multiplies a degree value into radians: 90 gives about 1.5708 and 30 gives about 0.5236.
        /// </summary>
        private const decimal DegreeToRadian = (decimal)Math.PI / 180;

        /// <summary>
        /// Entry point: fills the view model's selected load mechanism from the project, then
        /// validates it; the view model must already hold entries for the keys that the chosen kind
        /// writes.
        /// </summary>
        public static void EditParameter(MechanismViewModel vm, Sw2SelProject content)
        {
            // The switch has no default, so a kind not listed here changes no value, yet
            // validation below still runs on whatever the view model already holds.
            switch (content.BasicSettingData.MechanismNumber)
            {
                case MechanismKind.BallScrewHrz:
                    EditParameterForBallScrewHrz(vm, content);
                    break;
                case MechanismKind.BallScrewVert:
                    EditParameterForBallScrewVert(vm, content);
                    break;
                case MechanismKind.RackAndPinion:
                    EditParameterForRackAndPinion(vm, content);
                    break;
                case MechanismKind.RotaryTable:
                    EditParameterForRotaryTable(vm, content);
                    break;
                case MechanismKind.Cart:
                    EditParameterForCart(vm, content);
                    break;
                case MechanismKind.Elevator:
                    EditParameterForElevator(vm, content);
                    break;
                case MechanismKind.Conveyor:
                    EditParameterForConveyor(vm, content);
                    break;
                case MechanismKind.Fan:
                    EditParameterForFan(vm, content);
                    break;
                case MechanismKind.Pump:
                    EditParameterForPump(vm, content);
                    break;
                case MechanismKind.Generic:
                    EditParameterForGenericLinear(vm, content);
                    break;
            }

            // Validation runs only after all assignments, so each entry is checked against the
            // final values rather than a half-filled set.
            vm.SelectedLoadMechanism.ForEach(elm => elm.ValueProvider.Validate());
        }

        /// <summary>
        /// Needs at least 13 elements, since the highest index read is 12. Indices 4 to 6 are not
        /// read. FF is the product of element 3 and element 12, e.g. 100 * 0.1 = 10, and element 12
        /// is also written to μ. For JB, D = element 9 * 1e-3 and L = element 10 * 1e-3: with 20
        /// and 500, D^4 = 1.6e-7 and k * 0.5 / 32 ≈ 382.88, giving JB ≈ 6.126e-5.
        /// </summary>
        private static void EditParameterForBallScrewHrz(MechanismViewModel vm, Sw2SelProject content)
        {
            vm.SelectedLoadMechanism["WT"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);
            vm.SelectedLoadMechanism["WL"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue);
            vm.SelectedLoadMechanism["FC"].SetValue(content.ElementSettingData.ElementAt(2).StandardValue);
            vm.SelectedLoadMechanism["FF"].SetValue(content.ElementSettingData.ElementAt(3).StandardValue * content.ElementSettingData.ElementAt(12).StandardValue);
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(7).StandardValue);
            vm.SelectedLoadMechanism["PB"].SetValue(content.ElementSettingData.ElementAt(8).StandardValue * 1e-3m);
            vm.SelectedLoadMechanism["JB"].SetValue(
                SteelWeightDensity * (content.ElementSettingData.ElementAt(10).StandardValue * 1e-3m) / 32 * MathEx.Pow((content.ElementSettingData.ElementAt(9).StandardValue * 1e-3m).Value, 4)
                );
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(11).StandardValue);
            vm.SelectedLoadMechanism["μ"].SetValue(content.ElementSettingData.ElementAt(12).StandardValue);
        }

        /// <summary>
        /// Same layout as the horizontal case, but with WCW inserted at index 2, so every later
        /// position is shifted by one and at least 14 elements are needed. θ is not read from the
        /// project; it is always 90 degrees, about 1.5708 rad.
        /// </summary>
        private static void EditParameterForBallScrewVert(MechanismViewModel vm, Sw2SelProject content)
        {
            vm.SelectedLoadMechanism["WT"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);
            vm.SelectedLoadMechanism["WL"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue);
            vm.SelectedLoadMechanism["WCW"].SetValue(content.ElementSettingData.ElementAt(2).StandardValue);
            vm.SelectedLoadMechanism["FC"].SetValue(content.ElementSettingData.ElementAt(3).StandardValue);
            vm.SelectedLoadMechanism["FF"].SetValue(content.ElementSettingData.ElementAt(4).StandardValue * content.ElementSettingData.ElementAt(13).StandardValue);
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(8).StandardValue);
            vm.SelectedLoadMechanism["PB"].SetValue(content.ElementSettingData.ElementAt(9).StandardValue * 1e-3m);
            vm.SelectedLoadMechanism["JB"].SetValue(
                SteelWeightDensity * (content.ElementSettingData.ElementAt(11).StandardValue * 1e-3m) / 32 * MathEx.Pow((content.ElementSettingData.ElementAt(10).StandardValue * 1e-3m).Value, 4)
                );
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(12).StandardValue);
            vm.SelectedLoadMechanism["μ"].SetValue(content.ElementSettingData.ElementAt(13).StandardValue);
            vm.SelectedLoadMechanism["θ"].SetValue(new StandardValue(90 * DegreeToRadian));
        }

        /// <summary>
        /// Needs at least 11 elements. Element 7 is used twice: once scaled for DP and once as the
        /// diameter D in JP, so JP = k * (element 8 * 1e-3) / 32 * (element 7 * 1e-3)^4. Indices 3
        /// to 5 are not read, and no FF value is set for this kind.
        /// </summary>
        private static void EditParameterForRackAndPinion(MechanismViewModel vm, Sw2SelProject content)
        {
            vm.SelectedLoadMechanism["WR"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);
            vm.SelectedLoadMechanism["WL"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue);
            vm.SelectedLoadMechanism["FC"].SetValue(content.ElementSettingData.ElementAt(2).StandardValue);
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(6).StandardValue);
            vm.SelectedLoadMechanism["DP"].SetValue(content.ElementSettingData.ElementAt(7).StandardValue * 1e-3m);
            vm.SelectedLoadMechanism["JP"].SetValue(
                SteelWeightDensity * (content.ElementSettingData.ElementAt(8).StandardValue * 1e-3m) / 32 * MathEx.Pow((content.ElementSettingData.ElementAt(7).StandardValue * 1e-3m).Value, 4)
                );
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(9).StandardValue);
            vm.SelectedLoadMechanism["μ"].SetValue(content.ElementSettingData.ElementAt(10).StandardValue);
        }

        /// <summary>
        /// Needs at least 14 elements. JOL adds element 3 unchanged to the cylinder term built from
        /// diameter element 6 and length element 7. Unlike the other kinds, μ comes before ηL here,
        /// at indices 12 and 13. Indices 8 to 10 are not read.
        /// </summary>
        private static void EditParameterForRotaryTable(MechanismViewModel vm, Sw2SelProject content)
        {
            vm.SelectedLoadMechanism["WT"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);
            vm.SelectedLoadMechanism["WL"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue);
            vm.SelectedLoadMechanism["R"].SetValue(content.ElementSettingData.ElementAt(2).StandardValue * 1e-3m);
            vm.SelectedLoadMechanism["JOL"].SetValue(
                SteelWeightDensity * (content.ElementSettingData.ElementAt(7).StandardValue * 1e-3m) / 32 * MathEx.Pow((content.ElementSettingData.ElementAt(6).StandardValue * 1e-3m).Value, 4)
                    + content.ElementSettingData.ElementAt(3).StandardValue);
            vm.SelectedLoadMechanism["DSP"].SetValue(content.ElementSettingData.ElementAt(4).StandardValue * 1e-3m);
            vm.SelectedLoadMechanism["DT"].SetValue(content.ElementSettingData.ElementAt(5).StandardValue * 1e-3m);
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(11).StandardValue);
            vm.SelectedLoadMechanism["μ"].SetValue(content.ElementSettingData.ElementAt(12).StandardValue);
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(13).StandardValue);
        }

        /// <summary>
        /// JWh uses a squared diameter rather than the fourth power: element 3 * (element 2 *
        /// 1e-3)^2 / 8 * element 4. With 10, 200 and 4: D = 0.2, 10 * 0.04 / 8 = 0.05, and times 4
        /// gives 0.2. Element 2 is read twice, once for DWh and once for this product. Needs at
        /// least 11 elements.
        /// </summary>
        private static void EditParameterForCart(MechanismViewModel vm, Sw2SelProject content)
        {
            vm.SelectedLoadMechanism["WCart"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);
            vm.SelectedLoadMechanism["WL"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue);
            vm.SelectedLoadMechanism["DWh"].SetValue(content.ElementSettingData.ElementAt(2).StandardValue * 1e-3m);
            vm.SelectedLoadMechanism["JWh"].SetValue(
                content.ElementSettingData.ElementAt(3).StandardValue * MathEx.Pow((content.ElementSettingData.ElementAt(2).StandardValue * 1e-3m).Value, 2) / 8
                    * content.ElementSettingData.ElementAt(4).StandardValue
               );
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(8).StandardValue);
            vm.SelectedLoadMechanism["μ"].SetValue(content.ElementSettingData.ElementAt(9).StandardValue);
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(10).StandardValue);
        }

        /// <summary>
        /// Needs at least 14 elements. JS is the cylinder term, with diameter element 10 and length
        /// element 11, multiplied by element 12. Element 10 is scaled again separately for DS. This
        /// kind sets no μ and no FF.
        /// </summary>
        private static void EditParameterForElevator(MechanismViewModel vm, Sw2SelProject content)
        {
            vm.SelectedLoadMechanism["WH"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);
            vm.SelectedLoadMechanism["WL"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue);
            vm.SelectedLoadMechanism["WCW"].SetValue(content.ElementSettingData.ElementAt(2).StandardValue);
            vm.SelectedLoadMechanism["FC"].SetValue(content.ElementSettingData.ElementAt(3).StandardValue);
            vm.SelectedLoadMechanism["WCh"].SetValue(content.ElementSettingData.ElementAt(4).StandardValue);
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(9).StandardValue);
            vm.SelectedLoadMechanism["DS"].SetValue(content.ElementSettingData.ElementAt(10).StandardValue * 1e-3m);
            vm.SelectedLoadMechanism["JS"].SetValue(
                SteelWeightDensity * (content.ElementSettingData.ElementAt(11).StandardValue * 1e-3m) / 32
                    * MathEx.Pow((content.ElementSettingData.ElementAt(10).StandardValue * 1e-3m).Value, 4)
                    * content.ElementSettingData.ElementAt(12).StandardValue
                );
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(13).StandardValue);
        }

        /// <summary>
        /// JR is the plain product of elements 8 and 7, with no cylinder term. θ is read from
        /// element 11 in degrees and converted, so 30 becomes about 0.5236 rad. Needs at least 12
        /// elements; indices 2 to 4 are not read.
        /// </summary>
        private static void EditParameterForConveyor(MechanismViewModel vm, Sw2SelProject content)
        {
            vm.SelectedLoadMechanism["WB"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);
            vm.SelectedLoadMechanism["WL"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue);
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(5).StandardValue);
            vm.SelectedLoadMechanism["DR"].SetValue(content.ElementSettingData.ElementAt(6).StandardValue * 1e-3m);
            vm.SelectedLoadMechanism["JR"].SetValue(content.ElementSettingData.ElementAt(8).StandardValue * content.ElementSettingData.ElementAt(7).StandardValue);
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(9).StandardValue);
            vm.SelectedLoadMechanism["μ"].SetValue(content.ElementSettingData.ElementAt(10).StandardValue);
            vm.SelectedLoadMechanism["θ"].SetValue(content.ElementSettingData.ElementAt(11).StandardValue * DegreeToRadian);
        }

        /// <summary>
        /// Q is element 0 divided by 60, e.g. 120 gives 2. Pa is element 1 multiplied by 9.80665.
        /// JOL is only the cylinder term, with diameter element 3 and length element 4, and nothing
        /// is added to it. Needs at least 11 elements; indices 6 to 8 are not read.
        /// </summary>
        private static void EditParameterForFan(MechanismViewModel vm, Sw2SelProject content)
        {
            vm.SelectedLoadMechanism["Q"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue / 60);
            vm.SelectedLoadMechanism["Pa"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue * 9.80665m);
            vm.SelectedLoadMechanism["JF"].SetValue(content.ElementSettingData.ElementAt(2).StandardValue);
            vm.SelectedLoadMechanism["JOL"].SetValue(
                SteelWeightDensity * (content.ElementSettingData.ElementAt(4).StandardValue * 1e-3m) / 32
                    * MathEx.Pow((content.ElementSettingData.ElementAt(3).StandardValue * 1e-3m).Value, 4)
                );
            vm.SelectedLoadMechanism["TSU"].SetValue(content.ElementSettingData.ElementAt(5).StandardValue);
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(9).StandardValue);
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(10).StandardValue);
        }

        /// <summary>
        /// Same positions as the fan case, except that element 1 goes to H unscaled and JP takes
        /// element 2. ρ is not read from the project; it is always set to 1000.
        /// </summary>
        private static void EditParameterForPump(MechanismViewModel vm, Sw2SelProject content)
        {
            vm.SelectedLoadMechanism["Q"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue / 60);
            vm.SelectedLoadMechanism["H"].SetValue(content.ElementSettingData.ElementAt(1).StandardValue);
            vm.SelectedLoadMechanism["JP"].SetValue(content.ElementSettingData.ElementAt(2).StandardValue);
            vm.SelectedLoadMechanism["JOL"].SetValue(
                SteelWeightDensity * (content.ElementSettingData.ElementAt(4).StandardValue * 1e-3m) / 32
                    * MathEx.Pow((content.ElementSettingData.ElementAt(3).StandardValue * 1e-3m).Value, 4)
                );
            vm.SelectedLoadMechanism["TSU"].SetValue(content.ElementSettingData.ElementAt(5).StandardValue);
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(9).StandardValue);
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(10).StandardValue);
            vm.SelectedLoadMechanism["ρ"].SetValue(new StandardValue(1000m));
        }

        /// <summary>
        /// Reads only indices 0, 7, 8 and 9, so at least 10 elements are needed. ΔSL is element 8
        /// scaled by 1e-3, e.g. 5 becomes 0.005. μ is forced to 0 whatever the project holds.
        /// </summary>
        private static void EditParameterForGenericLinear(MechanismViewModel vm, Sw2SelProject content)
        {
            vm.SelectedLoadMechanism["TCM"].SetValue(content.ElementSettingData.ElementAt(0).StandardValue);
            vm.SelectedLoadMechanism["JOM"].SetValue(content.ElementSettingData.ElementAt(7).StandardValue);
            vm.SelectedLoadMechanism["ΔSL"].SetValue(content.ElementSettingData.ElementAt(8).StandardValue * 1e-3m);
            vm.SelectedLoadMechanism["ηL"].SetValue(content.ElementSettingData.ElementAt(9).StandardValue);
            vm.SelectedLoadMechanism["μ"].SetValue(new StandardValue(0m));
        }
    }
}
