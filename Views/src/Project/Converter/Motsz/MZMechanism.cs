/*
 * Copies the parameters of an imported MotszProject into the selected load mechanism of a
 * MechanismViewModel. EditParameter picks one mechanism-specific method from the project's
 * mechanism number. For the generic kind it also uses the mechanism name. Each method reads
 * entries of ElementSettingData by fixed position, scales or combines them, and writes the results
 * through MZElementHelper.SetValue into entries of vm.SelectedLoadMechanism keyed by symbol. After
 * the chosen method returns, every element of the selected load mechanism is validated. Positions
 * are specific to each method, so the same index holds a different input in another method.
 */
using System.Linq;
using SyneRia.Extensions;
using SyneRia.Math;
using ModelService.Component;
using Views.Mechanism.ViewModel;
using Views.Project.Converter.Helper;

namespace Views.Project.Converter.Motsz
{
    /// <summary>
    /// Has no fields, so nothing carries over between calls; all input comes from the arguments.
    /// </summary>
    public static class MZMechanism
    {
        /// <summary>
        /// mechaName is consulted only for MechanismKind.Generic. A kind with no case here writes
        /// nothing but still reaches validation. If ElementSettingData holds fewer entries than the
        /// highest index a method reads, ElementAt throws ArgumentOutOfRangeException, and values
        /// written before that point stay written.
        /// </summary>
        public static void EditParameter(MechanismViewModel vm, MotszProject content, string mechaName)
        {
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
                case MechanismKind.RollFeed:
                    EditParameterForRollFeed(vm, content);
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
                case MechanismKind.Generic:
                    // The comparison is exact and case-sensitive. Any other name, including null,
                    // falls through to the rotary method.
                    if (mechaName == @"GenericLinear")
                    {
                        EditParameterForGenericLinear(vm, content);
                    }
                    else
                    {
                        EditParameterForGenericRotary(vm, content);
                    }
                    break;
                case MechanismKind.LinearServo:
                    EditParameterForLinearServo(vm,content);
                    break;
            }

            // Runs once after all writes, so each element is validated against the full set of new
            // values rather than a partly updated one.
            vm.SelectedLoadMechanism.ForEach(elm => elm.ValueProvider.Validate());
        }

        /// <summary>
        /// Reads entries 0 to 3 and 7 to 12 and skips 4 to 6. Entry 12 is read twice, once inside
        /// FF and once for μ.
        /// </summary>
        private static void EditParameterForBallScrewHrz(MechanismViewModel vm, MotszProject content)
        {
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WT"], content.ElementSettingData.ElementAt(0).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WL"], content.ElementSettingData.ElementAt(1).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"FC"], content.ElementSettingData.ElementAt(2).StandardValue);
            // FF is entry 3 multiplied by entry 12, the same entry written to μ below. For
            // example, 500 and 0.1 give 50.
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"FF"], content.ElementSettingData.ElementAt(3).StandardValue * content.ElementSettingData.ElementAt(12).StandardValue);
            // Every method here scales the JOM entry by 0.0001, so 12 becomes 0.0012. PB and the
            // other lengths here are scaled by 0.001 instead.
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JOM"], content.ElementSettingData.ElementAt(7).StandardValue * 0.0001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"PB"], content.ElementSettingData.ElementAt(8).StandardValue * 0.001m);
            // Entry 10 is scaled by 0.001 and multiplied by the constant over 32, then by the
            // fourth power of entry 9 scaled by 0.001. For example, 1000 and 20 give 24504.48 × 1
            // / 32 × 0.02⁴ = 765.765 × 1.6e-7 ≈ 1.2252e-4. .Value unwraps the scaled result
            // because MathEx.Pow takes a plain number.
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JB"], 24504.4800M * (content.ElementSettingData.ElementAt(10).StandardValue * 0.001m) / 32 * MathEx.Pow((content.ElementSettingData.ElementAt(9).StandardValue * 0.001m).Value, 4));
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"ηL"], content.ElementSettingData.ElementAt(11).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"μ"], content.ElementSettingData.ElementAt(12).StandardValue);
        }

        /// <summary>
        /// Follows the horizontal layout but inserts WCW at entry 2, so every later index is
        /// shifted up by one. It also adds an FC subtraction and a fixed θ.
        /// </summary>
        private static void EditParameterForBallScrewVert(MechanismViewModel vm, MotszProject content)
        {
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WT"], content.ElementSettingData.ElementAt(0).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WL"], content.ElementSettingData.ElementAt(1).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WCW"], content.ElementSettingData.ElementAt(2).StandardValue);
            // FC is entry 3 minus entry 14, so 100 and 30 give 70. Entry 14 is read nowhere else
            // in this method.
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"FC"], content.ElementSettingData.ElementAt(3).StandardValue - content.ElementSettingData.ElementAt(14).StandardValue);
            // As in the horizontal case, FF uses the same entry that is later written to μ, here
            // entry 13.
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"FF"], content.ElementSettingData.ElementAt(4).StandardValue * content.ElementSettingData.ElementAt(13).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JOM"], content.ElementSettingData.ElementAt(8).StandardValue * 0.0001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"PB"], content.ElementSettingData.ElementAt(9).StandardValue * 0.001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JB"], 24504.4800M * (content.ElementSettingData.ElementAt(11).StandardValue * 0.001m) / 32 * MathEx.Pow((content.ElementSettingData.ElementAt(10).StandardValue * 0.001m).Value, 4));
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"ηL"], content.ElementSettingData.ElementAt(12).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"μ"], content.ElementSettingData.ElementAt(13).StandardValue);
            // θ ignores the project and is always set to 1.5708.
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"θ"], new StandardValue(1.5708m));
        }

        /// <summary>
        /// DP and JP both read entry 7. DP receives it as a scaled length, and JP raises the same
        /// scaled value to the fourth power.
        /// </summary>
        private static void EditParameterForRackAndPinion(MechanismViewModel vm, MotszProject content)
        {
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WR"], content.ElementSettingData.ElementAt(0).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WL"], content.ElementSettingData.ElementAt(1).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"FC"], content.ElementSettingData.ElementAt(2).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JOM"], content.ElementSettingData.ElementAt(6).StandardValue * 0.0001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"DP"], content.ElementSettingData.ElementAt(7).StandardValue * 0.001m);
            // Uses the same constant-over-32 formula as JB, with entry 8 as the length factor and
            // entry 7 for the fourth power. The exponent is passed as a decimal 4m here, while the
            // ball screw methods pass 4.
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JP"], 24504.4800M * (content.ElementSettingData.ElementAt(8).StandardValue * 0.001m) / 32 * MathEx.Pow((content.ElementSettingData.ElementAt(7).StandardValue * 0.001m).Value, 4m));
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"ηL"], content.ElementSettingData.ElementAt(9).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"μ"], content.ElementSettingData.ElementAt(10).StandardValue);
        }

        /// <summary>
        /// Each A and B pair receives the same value from one entry: entry 5 for DRA and DRB, entry
        /// 6 for JRA and JRB, and entry 10 for DBA and DBB. Entries 1 to 3 are not read.
        /// </summary>
        private static void EditParameterForRollFeed(MechanismViewModel vm, MotszProject content)
        {
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"FT"], content.ElementSettingData.ElementAt(0).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JOM"], content.ElementSettingData.ElementAt(4).StandardValue * 0.0001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"DRA"], content.ElementSettingData.ElementAt(5).StandardValue * 0.001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"DRB"], content.ElementSettingData.ElementAt(5).StandardValue * 0.001m);
            // JRA and JRB use the same 0.0001 scaling as JOM, unlike the diameters, which use
            // 0.001.
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JRA"], content.ElementSettingData.ElementAt(6).StandardValue * 0.0001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JRB"], content.ElementSettingData.ElementAt(6).StandardValue * 0.0001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"ηL"], content.ElementSettingData.ElementAt(7).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"μ"], content.ElementSettingData.ElementAt(8).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"FN"], content.ElementSettingData.ElementAt(9).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"DBA"], content.ElementSettingData.ElementAt(10).StandardValue * 0.001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"DBB"], content.ElementSettingData.ElementAt(10).StandardValue * 0.001m);
        }

        /// <summary>
        /// Unlike the linear methods, μ is read before ηL here, from entries 12 and 13.
        /// </summary>
        private static void EditParameterForRotaryTable(MechanismViewModel vm, MotszProject content)
        {
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WT"], content.ElementSettingData.ElementAt(0).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WL"], content.ElementSettingData.ElementAt(1).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"R"], content.ElementSettingData.ElementAt(2).StandardValue * 0.001m);
            // JOL is a sum of two parts. The first is the constant-over-32 formula with entry 7 as
            // the length and entry 6 for the fourth power. The second is entry 3 scaled by 0.0001.
            // For example, entries 7 = 1000 and 6 = 20 give about 1.2252e-4, and entry 3 = 5 adds
            // 0.0005, for a total of about 6.2252e-4.
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JOL"], 24504.4800M * (content.ElementSettingData.ElementAt(7).StandardValue * 0.001m) / 32 * MathEx.Pow((content.ElementSettingData.ElementAt(6).StandardValue * 0.001m).Value, 4m) + (content.ElementSettingData.ElementAt(3).StandardValue * 0.0001m));
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"DSP"], content.ElementSettingData.ElementAt(4).StandardValue * 0.001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"DT"], content.ElementSettingData.ElementAt(5).StandardValue * 0.001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JOM"], content.ElementSettingData.ElementAt(11).StandardValue * 0.0001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"μ"], content.ElementSettingData.ElementAt(12).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"ηL"], content.ElementSettingData.ElementAt(13).StandardValue);
        }

        /// <summary>
        /// Entry 2 feeds both DWh and the JWh formula, so both see the same diameter.
        /// </summary>
        private static void EditParameterForCart(MechanismViewModel vm, MotszProject content)
        {
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WCart"], content.ElementSettingData.ElementAt(0).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WL"], content.ElementSettingData.ElementAt(1).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"DWh"], content.ElementSettingData.ElementAt(2).StandardValue * 0.001m);
            // JWh is entry 3 times the square of entry 2 scaled by 0.001, divided by 8, then
            // multiplied by entry 4. For example, 2, 100 and 4 give 2 × 0.01 / 8 × 4 = 0.01.
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JWh"], content.ElementSettingData.ElementAt(3).StandardValue * MathEx.Pow((content.ElementSettingData.ElementAt(2).StandardValue * 0.001m).Value, 2) / 8 * content.ElementSettingData.ElementAt(4).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JOM"], content.ElementSettingData.ElementAt(8).StandardValue * 0.0001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"μ"], content.ElementSettingData.ElementAt(9).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"ηL"], content.ElementSettingData.ElementAt(10).StandardValue);
        }

        /// <summary>
        /// Writes no μ. FC uses the same entry 3 minus entry 14 subtraction as the vertical ball
        /// screw.
        /// </summary>
        private static void EditParameterForElevator(MechanismViewModel vm, MotszProject content)
        {
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WH"], content.ElementSettingData.ElementAt(0).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WL"], content.ElementSettingData.ElementAt(1).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WCW"], content.ElementSettingData.ElementAt(2).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"FC"], content.ElementSettingData.ElementAt(3).StandardValue - content.ElementSettingData.ElementAt(14).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WCh"], content.ElementSettingData.ElementAt(4).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JOM"], content.ElementSettingData.ElementAt(8).StandardValue * 0.0001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"DS"], content.ElementSettingData.ElementAt(9).StandardValue * 0.001m);
            // Uses the same formula as JB, with entry 10 as the length and entry 9 for the fourth
            // power, and then multiplies by entry 11. Entry 9 also feeds DS above, so both see the
            // same scaled diameter.
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JS"], 24504.4800M * (content.ElementSettingData.ElementAt(10).StandardValue * 0.001m) / 32 * MathEx.Pow((content.ElementSettingData.ElementAt(9).StandardValue * 0.001m).Value, 4m) * content.ElementSettingData.ElementAt(11).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"ηL"], content.ElementSettingData.ElementAt(12).StandardValue);
        }

        /// <summary>
        /// Entries 2 to 4 are not read. The last entry used is 11, for θ.
        /// </summary>
        private static void EditParameterForConveyor(MechanismViewModel vm, MotszProject content)
        {
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WB"], content.ElementSettingData.ElementAt(0).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WL"], content.ElementSettingData.ElementAt(1).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JOM"], content.ElementSettingData.ElementAt(5).StandardValue * 0.0001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"DR"], content.ElementSettingData.ElementAt(6).StandardValue * 0.001m);
            // JR is the product of entries 8 and 7, scaled by 0.0001. For example, 3 and 4 give
            // 0.0012.
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JR"], content.ElementSettingData.ElementAt(8).StandardValue * content.ElementSettingData.ElementAt(7).StandardValue * 0.0001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"ηL"], content.ElementSettingData.ElementAt(9).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"μ"], content.ElementSettingData.ElementAt(10).StandardValue);
            // θ is entry 11 multiplied by the constant 0.0174533…. For example, 30 gives about
            // 0.5236.
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"θ"], content.ElementSettingData.ElementAt(11).StandardValue * 0.0174533333333333333333333333m);
        }

        /// <summary>
        /// TCM is copied as is, while TC combines two entries. Entries 4 to 6 are skipped.
        /// </summary>
        private static void EditParameterForGenericRotary(MechanismViewModel vm, MotszProject content)
        {
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"TCM"], content.ElementSettingData.ElementAt(0).StandardValue);
            // TC is the sum of entries 1 and 2, so 10 and 5 give 15.
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"TC"], content.ElementSettingData.ElementAt(1).StandardValue + content.ElementSettingData.ElementAt(2).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JL"], content.ElementSettingData.ElementAt(3).StandardValue * 0.0001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JOM"], content.ElementSettingData.ElementAt(7).StandardValue * 0.0001m);
            // ΔSL uses the same constant as the conveyor θ, whereas the generic linear method
            // scales ΔSL by 0.001.
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"ΔSL"], content.ElementSettingData.ElementAt(8).StandardValue * 0.0174533333333333333333333333m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"ηL"], content.ElementSettingData.ElementAt(9).StandardValue);
        }

        /// <summary>
        /// Reads only entries 0 and 7 to 9. No TC or JL is written.
        /// </summary>
        private static void EditParameterForGenericLinear(MechanismViewModel vm, MotszProject content)
        {
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"TCM"], content.ElementSettingData.ElementAt(0).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"JOM"], content.ElementSettingData.ElementAt(7).StandardValue * 0.0001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"ΔSL"], content.ElementSettingData.ElementAt(8).StandardValue * 0.001m);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"ηL"], content.ElementSettingData.ElementAt(9).StandardValue);
            // μ is always set to zero, whatever the project holds.
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"μ"], new StandardValue(0m));
        }

        /// <summary>
        /// Copies entries 0 to 4 unscaled and unchanged. Unlike the ball screw, FF here is not
        /// multiplied by μ.
        /// </summary>
        private static void EditParameterForLinearServo(MechanismViewModel vm , MotszProject content)
        {
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WT"], content.ElementSettingData.ElementAt(0).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"WL"], content.ElementSettingData.ElementAt(1).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"FC"], content.ElementSettingData.ElementAt(2).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"FF"], content.ElementSettingData.ElementAt(3).StandardValue);
            MZElementHelper.SetValue(vm.SelectedLoadMechanism[@"μ"], content.ElementSettingData.ElementAt(4).StandardValue);
        }
    }
}
