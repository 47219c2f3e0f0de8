/*
 * Adds a coupling or a gearbox to a transmission view model and fills in its inertia. Gear ratios
 * may be given as a fraction such as "3/2" or as a decimal such as "1.5". A decimal is first
 * rewritten as a fraction over a power of ten.
 */
using System.Globalization;
using static System.Math;
using ModelService;
using ModelService.Component;
using ModelService.Component.Transmission;
using SyneRia.Extensions;
using Views.Project.Converter.Helper;
using Views.Transmission.ViewModel;

namespace Views.Project.Converter
{
    public static class MZTransmissionHelper
    {
        /// <summary>
        /// After Add, the code casts SelectedTransmission to CouplingData, so it relies on the
        /// newly added entry being the selected one.
        /// </summary>
        public static void AddCoupling(TransmissionViewModel vm, StandardValue couplingInertia)
        {
            vm.TransmissionManager.Add(TransmissionType.Coupling);
            ((CouplingData)vm.TransmissionManager.SelectedTransmission).CouplingInertia.SetValue(couplingInertia);
        }

        /// <summary>
        /// Numerator, denominator, result and motor-side inertia are all written to the entry
        /// selected after Add. The result is stored as numerator divided by denominator.
        /// </summary>
        public static void AddGear(TransmissionViewModel vm, string gearRatio, StandardValue gearInertia)
        {
            vm.TransmissionManager.Add(TransmissionType.GearBox);
            string gear = gearRatio;
            // A ratio without "/" is treated as a decimal. For example, "1.50" becomes "15/10",
            // which gives a result of 1.5.
            if (!gear.Contains("/"))
            {
                gear = ConvertToFraction(gear);
            }

            // Only the first two parts are used, and both are parsed with the invariant culture. A
            // ratio such as "3/" throws when the empty part is parsed.
            string[] fraction = gear.Split('/');
            StandardValue numerator = new StandardValue(fraction[0].ParseToInvariantDecimal(NumberStyles.Number));
            StandardValue denominator = new StandardValue(fraction[1].ParseToInvariantDecimal(NumberStyles.Number));
            ((GearBoxData)vm.TransmissionManager.SelectedTransmission).GearRatio.Numerator.SetValue(numerator);
            ((GearBoxData)vm.TransmissionManager.SelectedTransmission).GearRatio.Denominator.SetValue(denominator);
            ((GearBoxData)vm.TransmissionManager.SelectedTransmission).GearRatio.Result.StandardValue = numerator / denominator;
            ((GearBoxData)vm.TransmissionManager.SelectedTransmission).GearInertia.MotorSide.SetValue(gearInertia);
        }

        private static string ConvertToFraction(string value)
        {
            int digit = GetDigit(value);
            // Trailing zeros are removed only when there is a dot. So "100" stays "100" and
            // becomes "100/1", while "2.000" becomes "2." and then "2/1".
            string numerator = value.Contains(".") ? value.TrimEnd('0', ' ').Replace(".", string.Empty) : value.Trim();
            string denominator = Pow(10, digit).ToString();
            return numerator + "/" + denominator;
        }
    
        /// <summary>
        /// Counts the decimal places after trailing zeros and spaces are removed. "1.250" gives 2,
        /// "2.000" gives 0 and "7" gives 0.
        /// </summary>
        private static int GetDigit(string value)
        {
            string trimValue = value.TrimEnd('0', ' ');
            int dotIndex = trimValue.IndexOf('.');

            if (dotIndex == -1)
            {
                return 0;
            }

            return trimValue.Substring(dotIndex + 1).Length;
        }
    }
}
