/*
 * Holds two RA/Dec points and an IntErr status. A new instance has both points at zero and the
 * status INT_SOLUTIONUNDEFINED.
 */

namespace QuavaDor
{
    public class IntersectionPoints
    {
        public float RA1;
        public float Dec1;
        public float RA2;
        public float Dec2;

        public IntErr intersectionError;

        //initial values
        public IntersectionPoints()
        {
            RA1 = 0.0F;
            Dec1 = 0.0F;
            RA2 = 0.0F;
            Dec2 = 0.0F;
            intersectionError = IntErr.INT_SOLUTIONUNDEFINED;
        }

    };
}
