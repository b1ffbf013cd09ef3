/*
 * Builds one position vector and one text line per body for a Modified Julian Date, with index i
 * cast to PlanetType and the Sun at index 0. Each body's PertPosition vector is added to
 * Sun.SunPos, and the sum is shifted along the body's velocity relative to Earth. In apparent mode
 * the shifted vector is rotated to equatorial axes and formatted. Otherwise the unshifted
 * PertPosition vector is formatted and returned.
 */
using System;

namespace AlnoVio
{
    internal class PlanPos
    {
        public static AlnoVio.Vec3D[] // [i] Vectors of planets (index 0 is for the Sun)
                    GetPlanetsCoordinates(
                        double T_MJD, // [i] Modified Julian day
                        bool apparent, // [i] apparent
                        out string outvalue,
                        out double[] Distance
                    )
        {
            AlnoVio.PlanetType eP;
            AlnoVio.Vec3D vPlanVec;
            int i;
            int end;
            double geoDistance, Difference;
            AlnoVio.Vec3D posUdlg, posGeo;
            AlnoVio.Vec3D pos;
            //variables for GeoDist
            double[] dist = new double[11];
            //names of planets
            string[] planetsNames = { "Sun", "Mercury", "Venus", "Earth", "Mars", "Jupiter", "Saturn", "Uranus", "Neptune", "Pluto" };

            outvalue = "";
            posUdlg = Sun.SunPos(T_MJD);

            // Pluto at index 9 is included only when -1.1 < T_MJD < 1. For other dates the loop
            // stops at index 8, and the returned array has 9 entries.
            if ((T_MJD > -1.1d) && (T_MJD < 1d)) end = 9; else end = 8;
            AlnoVio.Vec3D[] solarSystemPlanetsPos = new Vec3D[end + 1];
            for (i = 0; i <= end; i++)
            {
                eP = (AlnoVio.PlanetType)i;

                posGeo = AlnoVio.Planets.PertPosition(eP, T_MJD); // planet in Klassischen koordinaten
                pos = posGeo + posUdlg;

                geoDistance = AlnoVio.Vec3D.Norm(ref pos);

                // Difference is proportional to distance: a distance of 1.7314 gives 0.01, which
                // scales the velocity difference subtracted next.
                Difference = geoDistance / 173.14d;

                pos -= Difference * (AlnoVio.Planets.KepVelocity(eP, T_MJD) - AlnoVio.Planets.KepVelocity(PlanetType.Earth, T_MJD));
                // The matrices apply right to left, so pos is first turned from ecliptic to
                // equatorial axes and then nutation is applied.
                vPlanVec = AlnoVio.PrecNut.NutMatrix(T_MJD) * AlnoVio.Spheric.Ecl2EquMatrix(T_MJD) * pos;//local = PreNut * Ecl2Equ * Pos

                outvalue += planetsNames[i] + " ";
                if (apparent == true)
                {
                    // phi is converted from radians to degrees, then divided by 15 to give hours.
                    outvalue += (new AlnoVio.Angle((57.29577951308232d * vPlanVec.GetElement(AlnoVio.pol_index.phi)) / 15.0d, AlnoVio.AngleFormat.DMMSSs) + " ");
                    outvalue += (new AlnoVio.Angle(57.29577951308232d * vPlanVec.GetElement(AlnoVio.pol_index.theta), AlnoVio.AngleFormat.DMMSSs) + " ");
                    outvalue += String.Format("{0:F4}", geoDistance);
                    // dist is filled only in this branch, so in non-apparent mode Distance holds
                    // eleven zeros.
                    dist[i] = geoDistance;
                    solarSystemPlanetsPos[i] = vPlanVec;
                }
                else
                {
                    outvalue += (new Angle((57.29577951308232d * posGeo.GetElement(AlnoVio.pol_index.phi)), AlnoVio.AngleFormat.DMMSSs) + " ");
                    outvalue += (new Angle(57.29577951308232d * posGeo.GetElement(AlnoVio.pol_index.theta), AlnoVio.AngleFormat.DMMSSs) + " ");
                    outvalue += String.Format("{0:F4}", posGeo.GetElement(AlnoVio.pol_index.r));
                    solarSystemPlanetsPos[i] = posGeo;
                };
                outvalue += "\n";
            }
            Distance = dist;
            return solarSystemPlanetsPos;
        }
    }
}
