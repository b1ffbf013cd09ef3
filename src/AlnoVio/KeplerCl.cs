/*
 * Provides static building blocks for two-body orbit calculations: anomaly solvers, position and
 * velocity in the orbit plane, the Stumpff series, an auxiliary function F and a rotation into the
 * reference frame. EccAnom and HypAnom are Newton iterations limited to 15 steps. If they have not
 * converged by then, they return double.MaxValue instead of throwing, and Ellip and Hyperb use
 * whatever value they receive. Ellip and Hyperb produce vectors with zero z, and GaussVec supplies
 * the matrix that turns such vectors into the reference frame. Every method uses eps*100 as its
 * tolerance.
 */
using System;

namespace AlnoVio
{
    /// <summary>
    /// Kapselung der Keplerfunktionen zur Berechnung der Koordinaten eines Planeten in Abhängigkeit des Bahnelemente
    /// </summary>
    class KeplerCl
    {
        /// <summary>
        /// eps is never used directly. Every method scales it by 100, which gives a stopping
        /// tolerance of 1e-5.
        /// </summary>
        private const double eps = 1e-7;

        /// <summary>
        /// Funktion zur Lösung der kubischen Gleichung F(C0)=eta*eta*eta
        /// </summary>
        /// <param name="eta">Störungsterm, siehe HOR1S 306</param>
        /// <param name="m">Störungsterm, siehe HOR1S 306</param>
        /// <param name="l">Störungsterm, siehe HOR1S 306</param>
        public static double F(double eta, double m, double l)
        {
            double Term = eps * 100;

            // 1. Berechnung der Hilfsgröße C
            double c = m / (eta * eta) - l;
            double F;
            // Near c = 0 the closed forms divide by a vanishing sin r or sinh r, so a power series
            // starting at 4/3 is summed instead. Each term is the previous one times
            // c(n+2)/(n+1.5), a ratio below 0.12 in size here. For c = 0.05 the terms are 0.08,
            // 0.00457, 0.000254 and 0.0000139, which gives F ≈ 1.4178.
            if (Math.Abs(c) < 0.1)
            {
                double fTerm;
                F = fTerm = 4d / 3;

                double n = 0;
                do // verwendete Reihenentwicklung
                {
                    n++;
                    fTerm *= c * (n + 2) / (n + 1.5);
                    F += fTerm;
                }
                while (Math.Abs(fTerm) >= Term);
            }
            else
            { // Berechnumg im Inneren des Intervalls
                double r; // Hilfsgröße
                if (c > 0)
                {
                    // Math.Asin needs c ≤ 1, so this branch expects c in the range 0.1 to 1.
                    r = 2 * Math.Asin(Math.Sqrt(c));
                    F = (2 * r - Math.Sin(2 * r)) / Math.Pow(Math.Sin(r), 3);
                }
                else
                {
                    // For negative c, 1 - c is greater than 1, so both square roots are real.
                    r = 2 * Math.Log(Math.Sqrt(-c) + Math.Sqrt(1.0 - c));
                    F = (Math.Sinh(2 * r) - 2 * r) / Math.Pow(Math.Sinh(r), 3);
                }

            }
            // c + l equals m/eta² from the definition of c, so eta must be nonzero.
            return (1d - eta + (c + l) * F);
        }

        /// <summary>
        /// Berechnung der Exzentrischen Anomalie
        /// </summary>
        public static double EccAnom(double M, double e)
        {
            double Term = eps * 100;
            int i = 0;

            // M is reduced to a single turn first, so the start value does not depend on how many
            // revolutions M carries.
            M = GALSARELMath.Modulo(M, 2 * Math.PI);
            double En;
            // The start guess is M for e < 0.8 and π for higher eccentricity, where starting at M
            // converges poorly.
            if (e < 0.8)
            {
                En = M;
            }
            else
            {
                En = Math.PI;
            }

            double Diff;
            do
            {
                // This is a Newton step on E - e sin E = M. Rest is the residual and 1 - e cos En
                // is its derivative. For M = 1 and e = 0.1, Rest = 1 - 0.0841 - 1 = -0.0841 and
                // the step is 0.0841/0.946, so En ≈ 1.0890.
                double Rest = En - e * Math.Sin(En) - M; // von Gl. 6.22 zu Gl. 6.03
                En -= Rest / (1d - e * Math.Cos(En));
                i++;
                // The cap is checked after the update. On the 15th step the method returns
                // double.MaxValue instead of a partly converged angle.
                if (i == 15)
                {
                    // "error exit - Number of Iterations in EccAnom() exceeds 14. Returning unusual value."
                    return double.MaxValue;
                }
                // Convergence is judged on the residual before the last step, so the returned En
                // has had one further correction.
                Diff = Math.Abs(Rest);
            }
            while (Diff > Term);

            return En;
        }

        /// <summary>
        /// Berechnung der Hyperbolischen Anomalie
        /// </summary>
        /// <param name="Mh">Hyperbolische Mittlere Anomalie</param>
        /// <param name="e">Exzentrizität</param>
        public static double HypAnom(double Mh, double e)
        {
            double Term = eps * 100;
            int i = 0;

            // The start guess grows with the logarithm of |Mh|/e and takes the sign of Mh, because
            // e sinh H - H is odd in H.
            double i2 = System.Math.Log(2 * System.Math.Abs(Mh) / e + 1.8);
            if (Mh < 0)
            {
                i2 = -i2;
            }

            double Diff;
            do
            {
                double Rest = e * System.Math.Sinh(i2) - i2 - Mh;
                i2 -= Rest / (e * System.Math.Cosh(i2) - 1);
                i++;
                if (i == 15)
                {// "// error exit - Number of Iterations in Hyper() exceeds 14. Returning unusual value."
                    return double.MaxValue;
                }
                // The tolerance is relative, scaled by 1 + |i2 + Mh|, so large anomalies are not
                // held to an absolute 1e-5.
                Diff = System.Math.Abs(Rest);
            }
            while (Diff > Term * (1 + System.Math.Abs(i2 + Mh)));

            return i2;
        }

        /// <summary>
        /// Funktion sur Bestimmung der Koordianten und Geschwindigkeiten von Elliptischen Bahnen
        /// </summary>
        /// <param name="GM">g-facher Anziehung (k db)</param>
        /// <param name="M">Mittlere anomalie</param>
        /// <param name="a">Halbe-Bahnachse</param>
        /// <param name="e">Exzentrizität</param>
        public static void Ellip(double GM, double M, double a, double e,  out Vec3D r, out Vec3D v)
        {
            // n = sqrt(GM/a) scales the velocity. fak = 1 - e cos E is the ratio r/a, by which the
            // velocity is divided.
            double n = System.Math.Sqrt(GM / a);
            double E = EccAnom(M, e);
            double cE = System.Math.Cos(E);
            double sE = System.Math.Sin(E);

            // phi is sqrt(1 - e²) written as a product. It is NaN for e > 1, so Ellip needs 0 ≤ e
            // < 1.
            double phi = System.Math.Sqrt((1 - e) * (1 + e));
            double fak = 1 - e * cE;
            // Both vectors lie in the orbit plane with x pointing to pericentre, since E = 0 gives
            // r = (a(1 - e), 0, 0).
            r = new Vec3D(
                a * (cE - e),
                a * phi * sE,
                0);
            v = new Vec3D(
                (-n * sE / fak),
                (n * phi * cE / fak),
                0);
        }

        /// <summary>
        /// Funktion sur Bestimmung der Koordianten und Geschwindigkeiten von Hyperzentrischen Bahnen
        /// </summary>
        /// <param name="GM">g-facher Anziehung (k db)</param>
        /// <param name="t0">Startzeitpunkt in julianischer Zeit</param>
        /// <param name="t">Aktuelle Zeit in Julianischer Zeit</param>
        /// <param name="a">Halbe-Bahnachse</param>
        /// <param name="e">Exzentrizität</param>
        /// <param name="r">Ortsvektor zum Zeiptukt t</param>
        /// <param name="v">Geschwindigkeitsvektor zum Zeiptukt t</param>
        public static void Hyperb(double GM, double t0, double t, double a, double e, out Vec3D r, out Vec3D v)
        {
            // a is taken by absolute value, so a negative semi-major axis gives the same result as
            // a positive one.
            double a1 = (System.Math.Abs(a));
            double n = System.Math.Sqrt(GM / a1);
            // N equals sqrt(GM/|a|³) times the elapsed time t - t0, so the times must use the same
            // unit as GM.
            double N = n * (t - t0) /a1;
            double H = HypAnom(N, e);
            double ch = System.Math.Cosh(H);
            double sh = System.Math.Sinh(H);
            // phi = sqrt(e² - 1) is NaN for e < 1, so Hyperb needs e ≥ 1.
            double fak, phi = System.Math.Sqrt((e + 1) * (e - 1));

            fak = (e * ch - 1);
            r = new Vec3D(a1 * (e - ch),a1 * phi * sh,0);
            v = new Vec3D((-n * sh / fak),(n * phi * ch / fak),0);
        }

        /// <summary>
        /// Neudefinition der Stumpff Formeln
        /// </summary>
        /// <param name="E2">Quadrat der Ex-zentr-Anomalie</param>
        /// <param name="c1">1. Koeffezient</param>
        /// <param name="c2">2. Koeffezient</param>
        /// <param name="c3">3. Koeffezient</param>
        public static void Stumpff(double E2, out double c1, out double c2, out double c3)
        {
            double Eps = eps * 100;
            // A single running term, Faktor, is divided by 2i, then by 2i + 1, then multiplied by
            // -E2, and each stage feeds c1, c2 and c3 in turn. With E2 = 0 the first pass adds 1,
            // 0.5 and 1/6, Faktor becomes zero, and the loop ends.
            c1 = c2 = c3 = 0;

            double i = 1;
            double Faktor = 1;

            while (System.Math.Abs(Faktor) >= Eps)
            {// "Wiederholung der Ausgleichungsschritte bis alle Korrekturen kleiner als die Genauigkeit sind"
                c1 += Faktor;
                Faktor /= 2 * i;
                c2 += Faktor;
                Faktor /= 2 * i + 1;
                c3 += Faktor;
                Faktor *= -E2;
                i++;
            }
        }

        /// <summary>
        /// Berechnung einer Drehmatrix
        /// </summary>
        /// <param name="Omega">Knotenlänge</param>
        /// <param name="i">Bahnneigung</param>
        /// <param name="omega">Argument des Perihels</param>
        /// <returns> Drehmatrix PolarNeu</returns>
        public static Mat3D GaussVec(double Omega, double i, double omega)
        {
            // The rightmost factor applies first, so a vector is turned by -omega about z, then by
            // -i about x, then by -Omega about z.
            return Mat3D.R_z(-Omega) * Mat3D.R_x(-i) * Mat3D.R_z(-omega);// neue Drehmatrix der Drehungen um die x Achse, die z Achse
        }
    }
}
