/*
 * The astronomy the sky map rests on: planet, Sun and Moon positions against reference values
 * (astronomy-engine, 2026-01-01 0h UT), sidereal time, the turns between horizontal and
 * equatorial directions, Kepler's equation and the angle formats.
 */
using System;
using AlnoVio;
using Microsoft.Xna.Framework;
using QuavaDor;
using Xunit;

namespace AlvoRia.Tests
{
    public class AstronomyTests
    {
        const double MJD = 61041.0, Deg = Math.PI / 180;
        /// <summary>
        /// This is Julian centuries from J2000 (MJD 51544.5): (61041 − 51544.5) / 36525 = 9496.5 /
        /// 36525 = 0.26 exactly.
        /// </summary>
        static readonly double T = (MJD - 51544.5) / 36525;

        static void AssertDirection(Vec3D v, double raHours, double decDeg, double toleranceDeg)
        {
            // Right ascension in hours times 15 gives degrees, e.g. 18.76632 h is 281.4948°.
            Vec3D expected = new Vec3D(new Polar(raHours * 15 * Deg, decDeg * Deg));
            // Dividing by the norm of v alone treats the expected direction as unit length.
            // Math.Min keeps a rounded cosine just above 1 out of Acos, whose NaN would fail the
            // check below.
            double separation = Math.Acos(Math.Min(1, Vec3D.Dot(v, expected) / Vec3D.Norm(v))) / Deg;
            Assert.True(separation < toleranceDeg, "off by " + separation + " deg");
        }

        [Fact]
        public void PlanetsSunAndTheirDistancesMatchTheReference()
        {
            string text;
            double[] distance;
            Vec3D[] bodies = PlanPos.GetPlanetsCoordinates(T, true, out text, out distance);

            AssertDirection(bodies[(int)PlanetType.Sun], 18.76632, -23.01640, 0.02);
            AssertDirection(bodies[(int)PlanetType.Venus], 18.67048, -23.62210, 0.1);
            AssertDirection(bodies[(int)PlanetType.Mars], 18.92532, -23.71958, 0.1);
            AssertDirection(bodies[(int)PlanetType.Jupiter], 7.54157, 21.97905, 0.2);
            // xUnit rounds both values to the given number of decimals, so 0.98336 at 3 places
            // asks for 0.983, while Mars and Jupiter need to agree to 2 places.
            Assert.Equal(0.98336, distance[(int)PlanetType.Sun], 3);
            Assert.Equal(2.41073, distance[(int)PlanetType.Mars], 2);
            Assert.Equal(4.24280, distance[(int)PlanetType.Jupiter], 2);
            // The Earth's own entry is expected at the origin, so the positions are taken from the
            // Earth.
            Assert.Equal(0, Vec3D.Norm(bodies[(int)PlanetType.Earth]), 9);
            Assert.StartsWith("Sun ", text);
        }

        [Fact]
        public void MoonDirectionAndDistanceMatchTheReference()
        {
            Vec3D moon = Moon.MoonEqu(T);

            AssertDirection(moon, 4.26143, 26.40388, 0.5);
            // The distance is in km and must lie between 359013 and 363013, about ±0.55% around
            // the reference.
            Assert.InRange(moon.GetElement(pol_index.r), 361013 - 2000, 361013 + 2000);
        }

        [Fact]
        public void SiderealTimeMatchesTheReference()
        {
            // The reference is apparent sidereal time, within about a second of the mean.
            Assert.Equal(6.710816 * 15 * Deg, GALSARELTime.GMST(MJD), 4);
        }

        [Fact]
        public void EquatorialAndHorizontalDirectionsUndoEachOther()
        {
            double h, Az, Dec, tau;
            // A point on the celestial equator at hour angle 0, seen from 48° latitude, culminates
            // at 90° − 48° = 42°, with azimuth 0 because Spheric counts azimuth from the south.
            Spheric.Equ2Hor(0, 0, 48 * Deg, out h, out Az);
            Assert.Equal(42 * Deg, h, 9);
            Assert.Equal(0, Az, 9);

            Spheric.Equ2Hor(20 * Deg, 1.2, 48 * Deg, out h, out Az);
            Spheric.Hor2Equ(h, Az, 48 * Deg, out Dec, out tau);
            Assert.Equal(20 * Deg, Dec, 9);
            Assert.Equal(1.2, tau, 9);
        }

        [Fact]
        public void ViewDirectionLandsOnTheScreenCentre()
        {
            double lat = 48.14 * Deg, lon = 11.58 * Deg, Az = 1.0, h = 0.6, RA, Dec, Az2, h2;
            Time.GetRAandDecFromHor(MJD, lat, lon, Az, h, out RA, out Dec);

            Vector2 screen;
            QuavaDorGrid.ConvertFromPolarIntoPhone(new Vector2((float)RA, (float)Dec), out screen, Az, h, lat, lon,
                GALSARELTime.GMST(MJD), 1741, 240, 400, Math.Cos(h), Math.Sin(h), Mat3D.R_y(Math.PI / 2 - lat));
            // 240, 400 is the middle of the 480 × 800 screen, with one pixel allowed each way.
            Assert.InRange(screen.X, 239, 241);
            Assert.InRange(screen.Y, 399, 401);

            Time.GetHandAzFromEqu(MJD, lat, lon, RA, Dec, out Az2, out h2);
            Assert.Equal(Az, Az2, 9);
            Assert.Equal(h, h2, 9);
        }

        [Fact]
        public void EccentricAnomalySolvesKeplersEquationOrGivesUp()
        {
            double E = KeplerCl.EccAnom(1.0, 0.1);
            // For M = 1.0 and e = 0.1, the returned E must satisfy Kepler's equation E − e sin E =
            // M to five decimals.
            Assert.Equal(1.0, E - 0.1 * Math.Sin(E), 5);

            // An eccentricity of −5 is expected to give double.MaxValue instead of an angle.
            Assert.Equal(double.MaxValue, KeplerCl.EccAnom(1.5, -5));
        }

        [Fact]
        public void AnglesPrintInTheirFormats()
        {
            // 0.2583° × 60 = 15.498′, printed as 15. The negative case carries its sign on the
            // degrees.
            Assert.Equal("10, 15", new Angle(10.2583, AngleFormat.DMM).ToString());
            Assert.Equal("-10, 15", new Angle(-10.2583, AngleFormat.DMM).ToString());
            Assert.Equal("-23, 1, 30", new Angle(-23.025, AngleFormat.DMMSS).ToString());
            Assert.Equal("12h 30m 0.0s", new Angle(12.5, AngleFormat.HMMSSs).ToString());
            // Hours split the same way: 0.51 h × 60 = 30.6 min, that is 30 min 36.0 s.
            Assert.Equal("-1h 30m 36.0s", new Angle(-1.51, AngleFormat.HMMSSs).ToString());
            Assert.Equal("-23°1'30.0''", new Angle(-23.025, AngleFormat.DMMSSs).ToString());
        }
    }
}
