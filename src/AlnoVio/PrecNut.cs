/*
 * Builds Mat3D transforms for precession between two epochs, in ecliptic or equatorial
 * coordinates, and for nutation at a single epoch. Each angle is a polynomial in centuries whose
 * result, in arcseconds, is divided by 206264.80624709636 (arcseconds per radian). The angles are
 * then combined as a product of three Mat3D factors.
 */
using System;

namespace AlnoVio
{
    class PrecNut
    {
        public static Mat3D PrecMatrix_Ecl(double T1, double T2)
        /// matrix of precession transformation into the new coordinate system.
        /// x, y, z are ecliptic rectangular coordinates of the star referred to 
        /// the mean equator and equinox of the epoch T0
        /// input: T1 = (t1 - J2000)/36525, Besselian centuries;
        /// t1 - initial epoch
        /// T2 = (t2 - J2000)/36525, Besselian centuries;
        /// t2 - final epoch
        {
            // T0 is the interval between the two epochs; when T1 equals T2 it is zero, and pi and
            // p_a are zero as well.
            double T0 = T2 - T1;
            double Pi = 3.052168682844616 + ((3289.4789 + 0.60622 * T1) * T1 + (-869.8089 - 0.50491 * T1 + 0.03536 * T0) * T0) / 206264.80624709636;
            double pi = (47.0029 - (0.06603 - 0.000598 * T1) * T1 + (-0.03302 + 0.000598 * T1 + 0.000060 * T0) * T0) * T0 / 206264.80624709636;
            double p_a = (5029.0966 + (2.22226 - 0.000042 * T1) * T1 + (1.11113 - 0.000042 * T1 - 0.000006 * T0) * T0) * T0 / 206264.80624709636;

            return Mat3D.R_z(-(Pi + p_a)) * Mat3D.R_x(pi) * Mat3D.R_z(Pi);
        }

        public static Mat3D PrecMatrix_Equ(double T1, double T2)
        /// Matrix of precession transformation into the new coordinate system.
        /// x, y, z are equatorial  rectangular coordinates of the star referred to 
        /// the mean equator and equinox of the epoch T0
        /// input: t = MJD - 51544.5;
        /// T1 = (t1 - J2000)/36525, Julian centuries;
        /// epoch t1;
        /// T2 = (t2 - J2000)/36525, Julian centuries;
        /// epoch t2;
        {
            // When T1 equals T2, T0 is zero and ksi, z and theta all vanish; z adds to ksi a part
            // that grows with the square of T0.
            double T0 = T2 - T1;
            double ksi = T0 * (2306.2181 + (1.39656 - 0.000139 * T1) * T1 + (0.30188 - 0.000344 * T1 + 0.017998 * T0) * T0) / 206264.80624709636;
            double z = ksi + (0.7928 + 0.000411 * T1 + 0.000205 * T0) * T0 * T0 / 206264.80624709636;
            double theta = T0 * (2004.3109 - (0.8533 + 0.000217 * T1) * T1 - (0.42665 + 0.000217 * T1 + 0.041833 * T0) * T0) / 206264.80624709636;

            return Mat3D.R_z(-z) * Mat3D.R_y(theta) * Mat3D.R_z(-ksi);
        }

        public static Mat3D NutMatrix(double T)
        {
            double lm;
            double om;
            double F;
            double D;
            double dPsi;
            double dE;
            double E;
            Mat3D NutMatrix;

            // Each argument is 2π times GALSARELMath.Frac of a linear function of T; these
            // arguments feed short sine and cosine series whose sums, in arcseconds, are converted
            // to radians.
            lm = 2 * Math.PI * GALSARELMath.Frac(0.993133 + 99.997306 * T);
            F = 2 * Math.PI * GALSARELMath.Frac(0.259089 + 1342.227826 * T);
            D = 2 * Math.PI * GALSARELMath.Frac(0.827362 + 1236.853087 * T);
            om = 2 * Math.PI * GALSARELMath.Frac(0.347346 - 5.372447 * T);
            dPsi = (-17.2 * Math.Sin(om) - 1.319 * Math.Sin(2 * (F - D + om)) - 0.227 * Math.Sin(2 * (F + om)) + 0.206 * Math.Sin(2 * om) + 0.143 * Math.Sin(lm)) / 206264.80624709636;
            dE = (+9.203 * Math.Cos(om) + 0.574 * Math.Cos(2 * (F - D + om)) + 0.098 * Math.Cos(2 * (F + om)) - 0.09 * Math.Cos(2 * om)) / 206264.80624709636;
            // E is already in radians and is combined with dE, so the result is the product of
            // factors built from E + dE, dPsi and E.
            E = 0.4090928 - 2.2696e-4 * T;
            NutMatrix = Mat3D.R_x(-(E + dE)) * Mat3D.R_z(-dPsi) * Mat3D.R_x(E);

            return NutMatrix;
        }
    }
}
