/*
 * Small numeric helpers: the fractional part, a modulo that is never negative for a positive
 * divisor, and the conversions between decimal degrees and degrees, minutes and seconds.
 */
using System;

namespace AlnoVio
{
    class GALSARELMath
    {
        public static double Frac(double x)
        {
            return x - Math.Floor(x);
        }

        public static double Modulo(double x, double y)
        {
            return y * Frac(x / y);
        }

        /// <summary>
        /// Decimal degrees from degrees, minutes and seconds; negative when any part is negative,
        /// so that -0 deg 30 min can be written as (0, -30, 0).
        /// </summary>
        public static double Ddd(int D, int M, double S)
        {
            double sign = (D < 0 || M < 0 || S < 0) ? -1.0 : 1.0;
            return sign * (Math.Abs(D) + Math.Abs(M) / 60.0 + Math.Abs(S) / 3600.0);
        }

        /// <summary>
        /// Degrees, minutes and seconds from decimal degrees, the sign on the first non-zero part.
        /// </summary>
        public static void DMS(double Dd, out int D, out int M, out double S)
        {
            double x = Math.Abs(Dd);
            D = (int)x;
            x = (x - D) * 60.0;
            M = (int)x;
            S = (x - M) * 60.0;
            if (Dd < 0)
            {
                if (D != 0) D = -D;
                else if (M != 0) M = -M;
                else S = -S;
            }
        }
    }
}
