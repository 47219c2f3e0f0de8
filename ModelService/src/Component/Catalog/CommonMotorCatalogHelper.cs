/*
 * Extension methods that turn decimal catalog values into display strings, choosing a format by
 * the value's size, and that pack translation keys into one placeholder cell. Each method stands
 * alone, with no shared state.
 */
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Component.Catalog
{
    public static class CommonMotorCatalogHelper
    {
        #region kOhm Catalog

        /// <summary>
        /// Values below 1, including zero and negatives, keep two significant digits, so 0.456
        /// gives "0.46". Values of 100 and up drop decimals. Values in between keep one decimal, so
        /// 12.34 gives "12.3".
        /// </summary>
        public static string ToTorqueFormattedString(this decimal d)
        {
            if (d < 1M)
            {
                return d.ToString("G2");
            }
            else if (d >= 100)
            {
                return d.ToString("F0");
            }
            else
            {
                return d.ToString("F1");
            }
        }
        /// <summary>
        /// Uses the same thresholds as the torque format but shows one more decimal in each upper
        /// band, so 12.345 gives "12.35" and 150.26 gives "150.3".
        /// </summary>
        public static string ToTorqueSynrmFormattedString(this decimal d)
        {
            if (d < 1M)
            {
                return d.ToString("G2");
            }
            else if (d >= 100)
            {
                return d.ToString("F1");
            }
            else
            {
                return d.ToString("F2");
            }
        }
        public static string ToInertiaFormattedString(this decimal d)
        {
            if (d < 1000M)
            {
                return d.ToString("G3");
            }
            else
            {
                return d.ToString("F0");
            }
        }
        /// <summary>
        /// Only values strictly between 0 and 20 get a decimal, so 5.27 gives "5.3". Zero,
        /// negatives and values of 20 and up print as whole numbers.
        /// </summary>
        public static string ToForceFormattedString(this decimal d)
        {
            if (d > 0 && d < 20)
            {
                return d.ToString("F1");
            }
            else
            {
                return d.ToString("F0");
            }
        }
        public static string ToSpeedFormattedString(this decimal d)
        {
            return d.ToString("F1");
        }
        /// <summary>
        /// Values under 100, including negatives, show two significant digits, so 45.6 gives "46".
        /// From 100 on, values print as whole numbers.
        /// </summary>
        public static string ToMassFormattedString(this decimal d)
        {
            if (d < 100)
            {
                return d.ToString("G2");
            }
            else
            {
                return d.ToString("F0");
            }
        }

        /// <summary>
        /// Joins translation keys into one cell that the translation step formats: "Flange" and
        /// "Foot" give "{0}/{1}`@Flange`@Foot". No key gives "-".
        /// </summary>
        public static string ToKeyListFormattedString(this IEnumerable<string> keys)
        {
            // The keys are listed once so that Any and both Selects read the same items without
            // enumerating the source again.
            var keyList = keys.ToList();
            if (!keyList.Any()) return "-";

            return string.Join("/", keyList.Select((key, i) => "{" + i + "}")) + string.Concat(keyList.Select(key => "`@" + key));
        }
        #endregion
    }
}
