/*
 * Converts decimal quantities between SI and inch-based units and between speed, rotation and
 * angle units. Torque and force go through two private helpers that divide or multiply by a factor
 * only when the unit system is Inch and otherwise return the value unchanged. Speed conversions
 * first normalize to mm/min through ConvertToMilliPerMinute.
 */
namespace SyneRia.Math
{
    public static class UnitConvert
    {
        /// <summary>
        /// 値を現在の単位系から[SystemConsts.SystemUnit]単位系に変換
        /// </summary>
        /// <param name="value"></param>
        /// <param name="coefficient"></param>
        /// <returns></returns>
        static decimal ConvertToSI(this decimal value, decimal coefficient, SystemofUnits units)
        {
            // Dividing undoes ConvertToInch's multiplication, so ConvertToSI(ConvertToInch(v, c,
            // u), c, u) returns v, up to decimal rounding.
            return units == SystemofUnits.Inch ? value / coefficient : value;
        }

        /// <summary>
        /// 値を[SystemConsts.SystemUnit]単位系から現在の単位系に変換
        /// </summary>
        /// <param name="value"></param>
        /// <param name="coefficient"></param>
        /// <returns></returns>
        static decimal ConvertToInch(this decimal value, decimal coefficient, SystemofUnits units)
        {
            return units == SystemofUnits.Inch ? value * coefficient : value;
        }

        /// <summary>
        /// Normalizes to mm/min. DegreePerMinute and any unlisted unit are returned unchanged.
        /// </summary>
        public static decimal ConvertToMilliPerMinute(this decimal value, SpeedUnit currentUnit)
        {
            switch (currentUnit)
            {
                case SpeedUnit.MMPerMinute:
                    return value;
                case SpeedUnit.MMPerSecond:
                    return value * 60;
                case SpeedUnit.MPerMinute:
                    return value * 1000;// 1秒=1/60min∴1[m]=1000[mm] ∴1[m/min]=1000[mm/min]
                case SpeedUnit.MPerSecond:
                    return value * 60000;//1秒=1/60min1[m]=1000[mm] ∴1[m/sec]=1000*60[mm/min]
                case SpeedUnit.DegreePerMinute:
                    return value;
                default:
                    return value;
            }
        }

        #region トルク変換
        public static decimal ConvertToNm(this decimal value, SystemofUnits units)
        {
            // With Inch, 7.37564 becomes 10. With SI, the value is unchanged.
            return value.ConvertToSI(0.737564m, units);
        }

        public static decimal ConvertTolbft(this decimal value, SystemofUnits units)
        {
            return value.ConvertToInch(0.737564m, units);
        }
        #endregion

        #region 力学単位
        public static decimal ConvertToN(this decimal value, SystemofUnits units)
        {
            // With Inch, 22.481 becomes 100. With SI, the value is unchanged.
            return value.ConvertToSI(0.22481m, units);
        }

        public static decimal ConvertTolb(this decimal value, SystemofUnits units)
        {
            return value.ConvertToInch(0.22481m, units);
        }
        #endregion

        #region 速度単位
        public static decimal ConvertToInchSpeedUnit(this decimal value, SystemofUnits units, SpeedUnit unit)
        {
            // Values come back unchanged for SI, for DegreePerMinute under Inch, and for any other
            // unit system.
            if (units == SystemofUnits.SI)
            {
                return value;
            }
            else if (units == SystemofUnits.Inch && unit != SpeedUnit.DegreePerMinute)
            {
                // Everything goes through mm/min first, then back to the unit's time base.
                // Example: 1 m/s → 60000 mm/min → 2362.2 in/min → /60 ≈ 39.37.
                decimal conv = value.ConvertToMilliPerMinute(unit) / 25.4m; // [mm] -> [inch]
                switch (unit)
                {
                    case SpeedUnit.MMPerMinute:
                        return conv;
                    // Per-second units stay per second: 10 mm/s becomes 600 mm/min, then 23.622
                    // in/min, then about 0.3937 in/s.
                    case SpeedUnit.MMPerSecond:
                        return conv / 60;
                    // Metre-based units end as inches per minute or per second, the same as the
                    // millimetre ones.
                    case SpeedUnit.MPerMinute:
                        return conv;
                    case SpeedUnit.MPerSecond:
                        return conv / 60;
                    default:
                        return conv;
                }
            }
            return value;
        }
        #endregion

        /// <summary>
        /// 具体的な単位割合に変換(mm/min⇒r/min)
        /// </summary>
        /// <param name="value"></param>
        /// <param name="coefficient"></param>
        /// <returns></returns>
        public static decimal ConvertToRPerMinute(this decimal value, SpeedUnit unit, decimal coefficient)
        {
            // Speed is converted to mm/min and divided by the coefficient, so 100 m/min is 100000
            // mm/min and a coefficient of 20 gives 5000. A zero coefficient returns the mm/min
            // value itself.
            var ans = value.ConvertToMilliPerMinute(unit);
            if (coefficient != 0m)
            {
                return ans / coefficient;
            }
            else
            {
                return ans;
            }
        }

        #region 回転速度単位
        /// <summary>
        /// ラジアン/秒⇒回転/分
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static decimal ConvertRadsToRpm(this decimal value)
        {
            // The factor is 60 / (2π), so 2π rad/s becomes 60 r/min.
            return value * 9.549296585513720567008993338m;
        }

        public static decimal ConvertRadsToHz(this decimal value, int pole)
        {
            // Frequency is r/min × poles / 120. With 4 poles, 157.08 rad/s is 1500 r/min and 50
            // Hz. A pole count of 0 throws DivideByZeroException.
            return value * 9.549296585513720567008993338m / (120 / (decimal)pole);
        }
        /// <summary>
        /// 回転/分⇒ラジアン/秒
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static decimal ConverRpmToRads(this decimal value)
        {
            return value / 9.549296585513720567008993338m;
        }

        public static decimal ConvertHzToRads(this decimal value, int pole)
        {
            // This is the inverse of ConvertRadsToHz: 50 Hz with 4 poles is 1500 r/min, about
            // 157.08 rad/s.
            return value * (120 / (decimal)pole) / 9.549296585513720567008993338m;
        }
        #endregion

        #region 角度単位
        /// <summary>
        /// ラジアン⇒度単位に変換
        /// </summary>
        /// <param name="radian"></param>
        /// <returns></returns>
        public static decimal ConvertRadianToDegree(decimal radian)
        {
            // The factor is 180 / π, so π rad gives 180 degrees.
            return radian * 57.295779513082323402053960025m;
        }

        /// <summary>
        /// 度単位⇒ラジアン単位に変換
        /// </summary>
        /// <param name="degree"></param>
        /// <returns></returns>
        public static decimal ConvertDegreeToRadian(decimal degree)
        {
            return degree / 57.295779513082323402053960025m;
        }
        #endregion

        /// <summary>
        /// kW　⇒　W
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static decimal ConvertKwToW(this decimal value)
        {
            return value * 1000;
        }

        public static decimal ConvertKgm2ToKgcm2(this decimal value)
        {
            // 1 m² is 10000 cm², so the mass part is untouched and only the area part is scaled.
            return value * 10000m;
        }
    }
}
