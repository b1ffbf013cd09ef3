/*
 * The Moon's geocentric position for T in Julian centuries since J2000, from the low-precision
 * lunar series of the Astronomical Almanac (about 0.3 deg in longitude, 0.2 deg in latitude):
 * ecliptic longitude, latitude and horizontal parallax of date.
 */
using System;

namespace AlnoVio
{
    class Moon
    {
        /// <summary>
        /// Equatorial position of date in km.
        /// </summary>
        public static Vec3D MoonEqu(double T)
        {
            double Rad = Math.PI / 180;
            double l = 218.32 + 481267.881 * T
                + 6.29 * Math.Sin((135.0 + 477198.87 * T) * Rad) - 1.27 * Math.Sin((259.3 - 413335.36 * T) * Rad)
                + 0.66 * Math.Sin((235.7 + 890534.22 * T) * Rad) + 0.21 * Math.Sin((269.9 + 954397.74 * T) * Rad)
                - 0.19 * Math.Sin((357.5 + 35999.05 * T) * Rad) - 0.11 * Math.Sin((186.5 + 966404.03 * T) * Rad);
            double b = 5.13 * Math.Sin((93.3 + 483202.02 * T) * Rad) + 0.28 * Math.Sin((228.2 + 960400.89 * T) * Rad)
                - 0.28 * Math.Sin((318.3 + 6003.15 * T) * Rad) - 0.17 * Math.Sin((217.6 - 407332.21 * T) * Rad);
            double parallax = 0.9508 + 0.0518 * Math.Cos((135.0 + 477198.87 * T) * Rad) + 0.0095 * Math.Cos((259.3 - 413335.36 * T) * Rad)
                + 0.0078 * Math.Cos((235.7 + 890534.22 * T) * Rad) + 0.0028 * Math.Cos((269.9 + 954397.74 * T) * Rad);

            // The distance is the Earth's equatorial radius over the sine of the parallax.
            Polar p = new Polar(GALSARELMath.Modulo(l * Rad, 2 * Math.PI), b * Rad, 6378.137 / Math.Sin(parallax * Rad));
            return PrecNut.NutMatrix(T) * Spheric.Ecl2EquMatrix(T) * new Vec3D(ref p);
        }
    }
}
