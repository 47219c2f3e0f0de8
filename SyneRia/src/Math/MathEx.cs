/*
 * Decimal math helpers: exact integer powers and rounding, double-backed transcendental functions,
 * and motor output power from speed and torque or thrust.
 */
using System;

namespace SyneRia.Math
{
    public static class MathEx
    {
        public static decimal OrZero(this decimal value, Func<decimal, bool> predicate)
        {
            return predicate(value) ? value : 0;
        }

        public static decimal Percentage(decimal numerator, decimal denominator)
        {
            // A zero denominator gives 0 instead of throwing. For example, 1 and 4 give 25.
            return denominator == 0 ? 0 : numerator / denominator * 100;
        }

        public static decimal Pow(decimal x, int y)
        {
            if (y == 0) return 1;
            var ans = 1m;
            // Multiplies |y| times and inverts the result for a negative y, so Pow(2, -2) is 1 / 4
            // = 0.25. Pow(0, -1) throws DivideByZeroException.
            for (var i = 0; i < System.Math.Abs(y); i++)
            {
                ans *= x;
            }
            if (y < 0)
                return 1 / ans;
            else
                return ans;
        }

        public static decimal Ceiling(decimal value, int digits)
        {
            // Traced: Ceiling(1.234m, 2) floors 123.4 to 123, divides back to 1.23 and rounds up
            // to 2, so the result is a whole number.
            var pow = Pow(10, digits);
            var floorResult = System.Math.Floor(value * pow);
            return System.Math.Ceiling(floorResult / pow);
        }

        #region 係数
        public const decimal PI = 3.1415926535897931m;
        public const decimal G = 9.80665m;
        #endregion

        #region 数式系処理

        public static decimal Pow(decimal x, decimal y)
        {
            // This and the functions below go through double, so results have double precision. A
            // NaN or infinite result, such as from Sqrt(-1) or Log(0), makes the decimal cast
            // throw OverflowException.
            return (decimal)System.Math.Pow((double)x, (double)y);
        }

        public static decimal Sin(decimal a)
        {
            return (decimal)System.Math.Sin((double)a);
        }

        public static decimal Asin(decimal a)
        {
            return (decimal)System.Math.Asin((double)a);
        }

        public static decimal Cos(decimal a)
        {
            return (decimal)System.Math.Cos((double)a);
        }

        public static decimal Acos(decimal a)
        {
            return (decimal)System.Math.Acos((double)a);
        }

        public static decimal Atan(decimal a)
        {
            return (decimal)System.Math.Atan((double)a);
        }

        public static decimal Sqrt(decimal d)
        {
            return (decimal)System.Math.Sqrt((double)d);
        }

        public static decimal Log(decimal d)
        {
            return (decimal)System.Math.Log((double)d);
        }

        public static decimal Exp(decimal d)
        {
            return (decimal)System.Math.Exp((double)d);
        }

        #endregion


    }
    public static class MotorOutput
    {
        /// <summary>
        /// Converts |speed| from revolutions per minute to radians per second and multiplies by
        /// torque. For example, 1500 r/min and 10 give 25 × 2π × 10 ≈ 1570.8.
        /// </summary>
        public static decimal RotaryMotorOutput(decimal speed, decimal torque)
        {
            //2   ..2PI
            //60  ..(n*Torque)
            return System.Math.Abs(speed) / 60 * 2 * (decimal)System.Math.PI * torque;
        }

        /// <summary>
        /// Dividing by 60000 turns mm/min into m/s, so 60000 mm/min with a thrust of 100 gives 100.
        /// </summary>
        public static decimal LinearMotorOutput(decimal speed, decimal thrust)
        {
            //1000 .. 1000*(n*Fm)/60
            return System.Math.Abs(speed / 60000) * thrust;
        }
    }
}
