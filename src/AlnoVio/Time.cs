/*
 * Time and place: the Modified Julian Date of the clock, Greenwich mean sidereal time, and the
 * turn between a horizontal direction (azimuth from the north through the east, height) and an
 * equatorial one (RA, Dec) for an observer at latitude lat and east longitude lon, all in radians.
 */
using System;

namespace AlnoVio
{
    class GALSARELTime
    {
        /// <summary>
        /// Greenwich mean sidereal time in radians for a UT Modified Julian Date (IAU 1982).
        /// </summary>
        public static double GMST(double MJD)
        {
            double MJD_0 = Math.Floor(MJD);
            double UT = 86400.0 * (MJD - MJD_0);
            double T_0 = (MJD_0 - 51544.5) / 36525.0;
            double T = (MJD - 51544.5) / 36525.0;
            double gmst = 24110.54841 + 8640184.812866 * T_0 + 1.0027379093 * UT + (0.093104 - 6.2e-6 * T) * T * T;
            return 2 * Math.PI * GALSARELMath.Frac(gmst / 86400.0);
        }
    }

    class Time
    {
        public static double GetMJDNow()
        {
            return (DateTime.UtcNow - new DateTime(1858, 11, 17, 0, 0, 0, DateTimeKind.Utc)).TotalDays;
        }

        public static void GetRAandDecFromHor(double MJD, double lat, double lon, double Az, double h, out double RA, out double Dec)
        {
            double tau;
            // Spheric counts the azimuth from the south.
            Spheric.Hor2Equ(h, Az + Math.PI, lat, out Dec, out tau);
            RA = GALSARELMath.Modulo(GALSARELTime.GMST(MJD) + lon - tau, 2 * Math.PI);
        }

        public static void GetHandAzFromEqu(double MJD, double lat, double lon, double RA, double Dec, out double Az, out double h)
        {
            Spheric.Equ2Hor(Dec, GALSARELTime.GMST(MJD) + lon - RA, lat, out h, out Az);
            Az = GALSARELMath.Modulo(Az - Math.PI, 2 * Math.PI);
        }
    }
}
