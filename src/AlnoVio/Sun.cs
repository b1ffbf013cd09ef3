/*
 * Computes the sun's position for a time T as a series solution and converts it to other frames.
 * SunPos turns T into a set of angles, sums periodic corrections dL, dR and dB from four Pert
 * accumulators and some direct sine and cosine terms, and returns a Vec3D built from a Polar.
 * SunEqu passes that vector through two matrices from PrecNut and Spheric. MiniSun is a shorter,
 * separate path that uses only two harmonic terms and one x-axis rotation and hands back RA and
 * Dec directly. No method keeps state between calls, because every Pert is created fresh inside
 * SunPos.
 */
using System;

namespace AlnoVio
{
    class Sun
    {
        /// <summary>
        /// Berechnet die Koordinaten der Sonne. Genauigkeit: 0.01deg>1850bis 2050
        /// </summary>
        /// <param name="T">Zeit in Julianisches Datum</param>
        public static Vec3D SunPos(double T)
        {
            double T1, T2, T3, T4, T5;
            double lm, bm, lmp, dm, f;
            // All four accumulators follow the same pattern: one Init call with T, the shared
            // angle T2 and the block's own parameters, then Term calls, then the values from dl,
            // dr and db are read back into dL, dR and dB.
            Pert lp = new Pert();
            Pert bp = new Pert();
            Pert dp = new Pert();
            Pert wp = new Pert();

            // 5.1 Ereignisse und Argumente
            T1 = 2 * Math.PI * GALSARELMath.Frac(0.1387306 + 162.5485917 * T);
            // Each argument is 2π times Frac of a linear function of T, so every rate here assumes
            // the same unit for T. T2 is used by all four Init calls, by the direct terms and by
            // lmp.
            T2 = 2 * Math.PI * GALSARELMath.Frac(0.9931266 + 99.9973604 * T);
            T3 = 2 * Math.PI * GALSARELMath.Frac(0.0543250 + 53.1666028 * T);
            T4 = 2 * Math.PI * GALSARELMath.Frac(0.0551750 + 8.4293972 * T);
            T5 = 2 * Math.PI * GALSARELMath.Frac(0.8816500 + 3.3938722 * T);
            lm = 2 * Math.PI * GALSARELMath.Frac(0.8274 + 1236.8531 * T);
            dm = 2 * Math.PI * GALSARELMath.Frac(0.3749 + 1325.5524 * T);
            f = 2 * Math.PI * GALSARELMath.Frac(0.2591 + 1342.2278 * T);

            lp.Init(T, T2, 0, 7, T1, -6, 0);
            lp.Term(1, 0, 0, -0.22, 6892.76, -16707.37, -0.54, 0, 0);
            lp.Term(1, 0, 1, -0.06, -17.35, 42.04, -0.15, 0, 0);
            lp.Term(1, 0, 2, -0.01, -0.05, 0.13, -0.02, 0, 0);
            lp.Term(2, 0, 0, 0, 71.98, -139.57, 0, 0, 0);
            lp.Term(2, 0, 1, 0, -0.36, 0.70, 0, 0, 0);
            lp.Term(3, 0, 0, 0, 1.04, -1.75, 0, 0, 0);
            lp.Term(0, -1, 0, 0.03, -0.07, -0.16, -0.07, 0.02, -0.02);
            lp.Term(1, -1, 0, 2.35, -4.23, -4.75, -2.64, 0, 0);
            lp.Term(1, -2, 0, -0.10, 0.06, 0.12, 0.20, 0.02, 0);
            lp.Term(2, -1, 0, -0.06, -0.03, 0.20, -0.01, 0.01, -0.09);
            lp.Term(2, -2, 0, -4.70, 2.90, 8.28, 13.42, 0.01, -0.01);
            lp.Term(3, -2, 0, 1.80, -1.74, -1.44, -1.57, 0.04, -0.06);
            lp.Term(3, -3, 0, -0.67, 0.03, 0.11, 2.43, 0.01, 0);
            lp.Term(4, -2, 0, 0.03, -0.03, 0.10, 0.09, 0.01, -0.01);
            lp.Term(4, -3, 0, 1.51, -0.40, -0.88, -3.36, 0.18, -0.10);
            lp.Term(4, -4, 0, -0.19, -0.09, -0.38, 0.77, 0, 0);
            lp.Term(5, -3, 0, 0.76, -0.68, 0.30, 0.37, 0.01, 0);
            lp.Term(5, -4, 0, -0.14, -0.04, -0.11, 0.43, -0.03, 0);
            lp.Term(5, -5, 0, -0.05, -0.07, -0.31, 0.21, 0, 0);
            lp.Term(6, -4, 0, 0.15, -0.04, -0.06, -0.21, 0.01, 0);
            lp.Term(6, -5, 0, -0.03, -0.03, -0.09, 0.09, -0.01, 0);
            lp.Term(6, -6, 0, 0, -0.04, -0.18, 0.02, 0, 0);
            lp.Term(7, -5, 0, -0.12, -0.03, -0.08, 0.31, -0.02, -0.01);
            // These declarations start the running totals, and every later block adds to them with
            // +=, so the lp block must stay first.
            double dL = lp.dl();
            double dR = lp.dr();
            double dB = lp.db();

            // Same pattern with T3 as the second angle. Its results are added to the totals rather
            // than assigned.
            bp.Init(T, T2, +1, 5, T3, -8, -1);
            bp.Term(1, -1, 0, -0.22, 0.17, -0.21, -0.27, 0, 0);
            bp.Term(1, -2, 0, -1.66, 0.62, +0.16, 0.28, 0, 0);
            bp.Term(2, -2, 0, 1.96, 0.57, -1.32, 4.55, 0, 0.01);
            bp.Term(2, -3, 0, 0.40, 0.15, -0.17, 0.46, 0, 0);
            bp.Term(2, -4, 0, 0.53, 0.26, 0.09, -0.22, 0, 0);
            bp.Term(3, -3, 0, 0.05, 0.12, -0.35, 0.15, 0, 0);
            bp.Term(3, -4, 0, -0.13, -0.48, 1.06, -0.29, 0.01, 0);
            bp.Term(3, -5, 0, -0.04, -0.20, 0.20, -0.04, 0, 0);
            bp.Term(4, -4, 0, 0, -0.03, 0.10, 0.04, 0, 0);
            bp.Term(4, -5, 0, 0.05, -0.07, 0.20, 0.14, 0, 0);
            bp.Term(4, -6, 0, -0.10, 0.11, -0.23, -0.22, 0, 0);
            bp.Term(5, -7, 0, -0.05, 0, 0.01, -0.14, 0, 0);
            bp.Term(5, -8, 0, 0.05, 0.01, -0.02, 0.10, 0, 0);
            dL += bp.dl();
            dR += bp.dr();
            dB += bp.db();

            // Same pattern with T4.
            dp.Init(T, T2, -1, 3, T4, -4, -1);
            dp.Term(-1, -1, 0, 0.01, 0.07, 0.18, -0.02, 0, -0.02);
            dp.Term(0, -1, 0, -0.31, 2.58, 0.52, 0.34, 0.02, 0);
            dp.Term(1, -1, 0, -7.21, -0.06, 0.13, -16.27, 0, -0.02);
            dp.Term(1, -2, 0, -0.54, -1.52, 3.09, -1.12, 0.01, -0.17);
            dp.Term(1, -3, 0, -0.03, -0.21, 0.38, -0.06, 0, -0.02);
            dp.Term(2, -1, 0, -0.16, 0.05, -0.18, -0.31, 0.01, 0);
            dp.Term(2, -2, 0, 0.14, -2.73, 9.23, 0.48, 0, 0);
            dp.Term(2, -3, 0, 0.07, -0.55, 1.83, 0.25, 0.01, 0);
            dp.Term(2, -4, 0, 0.02, -0.08, 0.25, 0.06, 0, 0);
            dp.Term(3, -2, 0, 0.01, -0.07, 0.16, 0.04, 0, 0);
            dp.Term(3, -3, 0, -0.16, -0.03, 0.08, -0.64, 0, 0);
            dp.Term(3, -4, 0, -0.04, -0.01, 0.03, -0.17, 0, 0);
            dL += dp.dl();
            dR += dp.dr();
            dB += dp.db();

            // Same pattern with T5. This is the last accumulator before the direct terms.
            wp.Init(T, T2, 0, 2, T5, -2, -1);
            wp.Term(0, -1, 0, 0, 0.32, 0.01, 0, 0, 0);
            wp.Term(1, -1, 0, -0.08, -0.41, 0.97, -0.18, 0, -0.01);
            wp.Term(1, -2, 0, 0.04, 0.1, -0.23, 0.1, 0, 0);
            wp.Term(2, -2, 0, 0.04, 0.1, -0.35, 0.13, 0, 0);
            dL += wp.dl();
            dR += wp.dr();
            dB += wp.db();

            // 5.6 Direkte Berechnung der direkten Einflüsse
            dL += 6.45 * Math.Sin(lm) - 0.42 * Math.Sin(lm - dm) + 0.18 * Math.Sin(lm + dm) + 0.17 * Math.Sin(lm - T2) - 0.06 * Math.Sin(lm + T2);
            // dR takes cosine terms of the same lm, dm and T2 combinations whose sines feed dL on
            // the line above.
            dR += 30.76 * Math.Cos(lm) - 3.06 * Math.Cos(lm - dm) + 0.85 * Math.Cos(lm + dm) - 0.58 * Math.Cos(lm + T2) + 0.57 * Math.Cos(lm - T2);
            // In the direct terms, only the angle f reaches dB.
            dB += 0.576 * Math.Sin(f);
            // These four dL terms are not wrapped in Frac, so Math.Sin receives their full,
            // growing arguments.
            dL += 6.40 * Math.Sin(2 * Math.PI * (0.6983 + 0.0561 * T)) + 1.87 * Math.Sin(2 * Math.PI * (0.5764 + 0.4174 * T)) + 0.27 * Math.Sin(2 * Math.PI * (0.4189 + 0.3306 * T)) + 0.20 * Math.Sin(2 * Math.PI * (0.3581 + 2.4814 * T));

            // 5.7: Berücksichtigung der Präzession der Ekliptik
            lmp = 2 * Math.PI * GALSARELMath.Frac(0.7859453 + T2 / (2 * Math.PI) + ((6191.2 + 1.1 * T) * T + dL) / 1296000);
            // dm is reused here. Its role as an argument angle ends with the direct terms, and
            // from this point it holds the third Polar value, with dR scaled by 0.000001 as a
            // small correction.
            dm = 1.0001398 - 0.0000007 * T + 0.000001 * dR;
            // bm is dB divided by the fixed divisor, so dB affects only the second Polar value.
            bm = dB / 206264.80624709636;

            // Rückgabe des Vektors
            Polar tmp = new Polar(lmp, bm, dm);
            // The Polar holds lmp, bm and dm in that order, and it is passed by ref as the Vec3D
            // constructor requires.
            return new Vec3D(ref tmp);
        }

        /// <summary>
        /// Berechnet die geozentrischen äquatorialen Koordinaten aus Ekliptikalen Koordinaten
        /// </summary>
        private Vec3D SunEqu(double T)
        {
            // The vector from SunPos is transformed by Ecl2EquMatrix and then by NutMatrix, both
            // built for the same T.
            return PrecNut.NutMatrix(T) * Spheric.Ecl2EquMatrix(T) * SunPos(T);
        }


        /// <summary>
        ///     Funktion zur Berechnung des Einheitsvektors der Sonne zur Glättung der Sonne
        /// </summary>
        /// <param name="T">Zeit in Julianisches Datum</param>
        /// <param name="RA">Rektasension der Sonne</param>
        /// <param name="Dec">Deklination der Sonne</param>
        private void MiniSun(double T, out double RA, out double Dec)
        {
            double l, lm;
            // This lm is a local angle unrelated to the lm in SunPos.
            lm = 2 * Math.PI * GALSARELMath.Frac(0.993133 + 99.997361 * T);
            // l adds two harmonic terms of lm and a T-linear term, divided by 1296000, inside
            // Frac, as a cut-down form of the lmp formula in SunPos.
            l = 2 * Math.PI * GALSARELMath.Frac(0.7859453 + lm / (2 * Math.PI) + ((6893 * Math.Sin(lm) + 72 * Math.Sin(2 * lm) + 6191.2 * T) / 1296000));

            // The second Polar value is zero, so before rotation the direction has no component
            // off its reference plane.
            Polar tmpA = new Polar(l, 0);
            Vec3D tmpB = new Vec3D(ref tmpA);
            // After the fixed rotation about x, the phi and theta of the vector are read out as RA
            // and Dec.
            Vec3D tmpC = Mat3D.R_x(-0.40909280420293637) * tmpB;

            RA = tmpC.GetElement(pol_index.phi);
            Dec = tmpC.GetElement(pol_index.theta);
        }
    }
}
