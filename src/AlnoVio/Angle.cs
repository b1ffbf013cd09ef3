/*
 * Pairs an angle in degrees with a display format, which Set can change before ToString renders
 * it. Every notation except Dd rounds the absolute value to a fixed grid, adds a small offset, and
 * splits the result with GALSARELMath.DMS.
 */
using System;

namespace AlnoVio
{

    internal class Angle
    {
        //value in Deg
        private double m_angle;
        private AngleFormat m_Format;

        public Angle(double alpha, AngleFormat Format)
        {
            m_angle = alpha;
            m_Format = Format;
        }

        public void Set(AngleFormat Format)
        {
            m_Format = Format;
        }

        public override string ToString()
        {
            int ih, im;
            double dm;
            // With precision 5, DMMm rounds to 1e-5 of a minute, and HMMSSs and the default case
            // round to 1e-5 of a second.
            int precision = 5;
            double fac, dd;


            switch (m_Format)
            {
                case AngleFormat.Dd:
                    // Prints the raw stored value, keeping its sign.
                    return string.Format("{0}", m_angle);
                case AngleFormat.DMM:
                    // Rounds to the nearest minute and keeps the sign. For 10.2583, 60*10.2583 =
                    // 615.498, and adding 0.5 floors to 615, so DMS receives 10.25 + 0.00001,
                    // printed as "10, 15", and -10.2583 as "-10, 15".
                    dd = System.Math.Floor(60.0d * System.Math.Abs(m_angle) + 0.5d) / 60.0d + 0.00001d;
                    GALSARELMath.DMS(dd, out ih, out im, out dm);
                    return string.Format("{0}{1}, {2}", m_angle < 0d ? "-" : "", ih, im);
                case AngleFormat.DMMm:
                    fac = 60.0d * System.Math.Pow(10.0d, precision);
                    // fac is 6,000,000, and the added 0.1/fac lifts the value by a tenth of one
                    // rounding step. The printed minutes include the fraction dm/60.
                    dd = System.Math.Floor(fac * System.Math.Abs(m_angle) + 0.5d) / fac + 0.1d / fac;
                    GALSARELMath.DMS(dd, out ih, out im, out dm);
                    return string.Format("{0}{1}, {2}", m_angle < 0d ? "-" : "", ih, im + dm / 60.0d);
                case AngleFormat.DMMSS:
                    dd = System.Math.Floor(3600.0d * System.Math.Abs(m_angle) + 0.5d) / 3600.0d + 0.00001d;
                    GALSARELMath.DMS(dd, out ih, out im, out dm);
                    return string.Format("{0}{1}, {2}, {3}", m_angle < 0d ? "-" : "", ih, im, (int)dm);
                case AngleFormat.HMMSSs:
                    fac = 3600.0d * System.Math.Pow(10.0d, precision);
                    dd = System.Math.Floor(fac * System.Math.Abs(m_angle) + 0.5d) / fac + 0.1d / fac;
                    GALSARELMath.DMS(dd, out ih, out im, out dm);
                    //Negative RA logic error
                    if (m_angle < 0d)
                        return string.Format("-{0:F0}h {1:F0}m {2:F1}s", ih, im, dm);
                    else
                        return string.Format("{0:F0}h {1:F0}m {2:F1}s", ih, im, dm);
                // Any format not listed, including DMMSSs, lands here and prints degrees, minutes
                // and seconds to one decimal.
                default:
                    fac = 3600.0d * System.Math.Pow(10.0d, precision);
                    dd = System.Math.Floor(fac * System.Math.Abs(m_angle) + 0.5d) / fac + 0.1d / fac;
                    GALSARELMath.DMS(dd, out ih, out im, out dm);
                    if (m_angle < 0d)
                        return string.Format("-{0:F0}°{1:F0}'{2:F1}''", ih, im, dm);
                    else
                        return string.Format("{0:F0}°{1:F0}'{2:F1}''", ih, im, dm);
            }
        }
    }
}
