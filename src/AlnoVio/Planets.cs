/*
 * Heliocentric ecliptic positions (AU) and velocities (AU per day) of the planets for T in Julian
 * centuries since J2000, referred to the mean equinox of date. The Sun is the origin and the
 * Earth is the opposite of Sun.SunPos; the other planets come from their mean orbital elements
 * (the published approximate Keplerian elements for 1800-2050, J2000 ecliptic and equinox) solved
 * with KeplerCl.
 */
using System;

namespace AlnoVio
{
    class Planets
    {
        /// <summary>
        /// Gaussian gravitational constant squared: the Sun's GM in AU^3 per day^2.
        /// </summary>
        private const double GM_Sun = 0.01720209895 * 0.01720209895;

        /// <summary>
        /// Per planet (PlanetType order): a [AU], e, i, L, long. of perihelion, long. of node
        /// [deg], then their rates per Julian century.
        /// </summary>
        private static readonly double[][] Elements =
        {
            null,
            new[] { 0.38709927, 0.20563593, 7.00497902, 252.25032350, 77.45779628, 48.33076593, 0.00000037, 0.00001906, -0.00594749, 149472.67411175, 0.16047689, -0.12534081 },
            new[] { 0.72333566, 0.00677672, 3.39467605, 181.97909950, 131.60246718, 76.67984255, 0.00000390, -0.00004107, -0.00078890, 58517.81538729, 0.00268329, -0.27769418 },
            new[] { 1.00000261, 0.01671123, -0.00001531, 100.46457166, 102.93768193, 0.0, 0.00000562, -0.00004392, -0.01294668, 35999.37244981, 0.32327364, 0.0 },
            new[] { 1.52371034, 0.09339410, 1.84969142, -4.55343205, -23.94362959, 49.55953891, 0.00001847, 0.00007882, -0.00813131, 19140.30268499, 0.44441088, -0.29257343 },
            new[] { 5.20288700, 0.04838624, 1.30439695, 34.39644051, 14.72847983, 100.47390909, -0.00011607, -0.00013253, -0.00183714, 3034.74612775, 0.21252668, 0.20469106 },
            new[] { 9.53667594, 0.05386179, 2.48599187, 49.95424423, 92.59887831, 113.66242448, -0.00125060, -0.00050991, 0.00193609, 1222.49362201, -0.41897216, -0.28867794 },
            new[] { 19.18916464, 0.04725744, 0.77263783, 313.23810451, 170.95427630, 74.01692503, -0.00196176, -0.00004397, -0.00242939, 428.48202785, 0.40805281, 0.04240589 },
            new[] { 30.06992276, 0.00859048, 1.77004347, -55.12002969, 44.96476227, 131.78422574, 0.00026291, 0.00005105, 0.00035372, 218.45945325, -0.32241464, -0.00508664 },
            new[] { 39.48211675, 0.24882730, 17.14001206, 238.92903833, 224.06891629, 110.30393684, -0.00031596, 0.00005170, 0.00004818, 145.20780515, -0.04062942, -0.01183482 }
        };

        public static Vec3D PertPosition(PlanetType Planet, double T)
        {
            if (Planet == PlanetType.Sun)
            {
                return new Vec3D(0, 0, 0);
            }
            if (Planet == PlanetType.Earth)
            {
                return -1.0 * Sun.SunPos(T);
            }
            Vec3D r, v;
            KepOrbit(Planet, T, out r, out v);
            return r;
        }

        public static Vec3D KepVelocity(PlanetType Planet, double T)
        {
            if (Planet == PlanetType.Sun)
            {
                return new Vec3D(0, 0, 0);
            }
            Vec3D r, v;
            KepOrbit(Planet, T, out r, out v);
            return v;
        }

        private static void KepOrbit(PlanetType Planet, double T, out Vec3D r, out Vec3D v)
        {
            double[] el = Elements[(int)Planet];
            double Rad = Math.PI / 180;
            double a = el[0] + el[6] * T, e = el[1] + el[7] * T, i = (el[2] + el[8] * T) * Rad;
            double L = el[3] + el[9] * T, peri = el[4] + el[10] * T, node = el[5] + el[11] * T;

            Vec3D rOrbit, vOrbit;
            KeplerCl.Ellip(GM_Sun, (L - peri) * Rad, a, e, out rOrbit, out vOrbit);
            // Orbit plane to the J2000 ecliptic, then precession to the equinox of date.
            Mat3D PQR = PrecNut.PrecMatrix_Ecl(0, T) * KeplerCl.GaussVec(node * Rad, i, (peri - node) * Rad);
            r = PQR * rOrbit;
            v = PQR * vOrbit;
        }
    }
}
