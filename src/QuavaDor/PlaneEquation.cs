/*
 * Stores a plane's four float coefficients, all zero at construction, so the plane is undefined
 * until they are assigned.
 */

namespace QuavaDor
{
    /// <summary>
    /// Plane Equation: 
    /// A * x + B * y + C * z + D = 0
    /// </summary>
    public class PlaneEquation
    {
        public float a;
        public float b;
        public float c;
        public float d;

        public PlaneEquation()
        {
            a = 0F;
            b = 0F;
            c = 0F;
            d = 0F;
        }

    };
}
