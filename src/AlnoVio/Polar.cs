/*
 * Holds a spherical point as two angles in radians plus a radius; the two-angle constructor fixes
 * the radius at one, a unit-sphere direction.
 */
namespace AlnoVio
{
    class Polar
    {
        public double phi;
        public double theta;
        public double r;

        public Polar() { phi = 0; theta = 0; r = 0; }
        public Polar(double Az, double Elev, double R) // radians
        {
            phi = Az;
            theta = Elev;
            r = R;

        }

        public Polar(double Az, double Elev) // radians
        {
            phi = Az;
            theta = Elev;
            r = 1.0;

        }
    }
}
