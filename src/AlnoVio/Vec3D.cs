/*
 * A vector of three doubles, read either as Cartesian x, y, z or as polar phi (the angle in the
 * x-y plane, 0..2pi), theta (the elevation above it, -pi/2..pi/2) and r, with the vector algebra
 * the sky calculations use.
 */
using System;

namespace AlnoVio
{
    /// <summary>
    /// The elements are set only in a constructor, and every operator returns a new vector.
    /// </summary>
    class Vec3D
    {
        private readonly double[] m_Vec = new double[3];

        public Vec3D(double X, double Y, double Z)
        {
            m_Vec[0] = X;
            m_Vec[1] = Y;
            m_Vec[2] = Z;
        }

        /// <summary>
        /// This forwards to the Polar constructor below, and polar is not modified.
        /// </summary>
        public Vec3D(ref Polar polar) : this(polar)
        {
        }

        /// <summary>
        /// For example, phi = pi/2, theta = 0, r = 2 gives (0, 2, 0), up to the rounding of
        /// cos(pi/2).
        /// </summary>
        public Vec3D(Polar polar)
        {
            double cosEl = Math.Cos(polar.theta);
            m_Vec[0] = polar.r * Math.Cos(polar.phi) * cosEl;
            m_Vec[1] = polar.r * Math.Sin(polar.phi) * cosEl;
            m_Vec[2] = polar.r * Math.Sin(polar.theta);
        }

        public double GetElement(index Index)
        {
            return m_Vec[(int)Index];
        }

        public double GetElement(pol_index Index)
        {
            // This is the squared distance from the z axis, shared by the phi and theta cases.
            double rhoSqr = m_Vec[0] * m_Vec[0] + m_Vec[1] * m_Vec[1];
            switch (Index)
            {
                case pol_index.phi:
                    // The origin and the z axis have no azimuth; 0 is returned there.
                    double phi = (rhoSqr == 0.0) ? 0.0 : Math.Atan2(m_Vec[1], m_Vec[0]);
                    // Atan2 lies in (-pi, pi], so negatives are shifted into 0..2pi. For example,
                    // (0, -1, 0) gives -pi/2, which becomes 3pi/2.
                    return (phi < 0.0) ? phi + 2.0 * Math.PI : phi;
                case pol_index.theta:
                    // Only the origin gets 0 here. On the z axis Atan2 still gives +pi/2 or -pi/2
                    // by the sign of z.
                    return (rhoSqr == 0.0 && m_Vec[2] == 0.0) ? 0.0 : Math.Atan2(m_Vec[2], Math.Sqrt(rhoSqr));
                // Any index other than phi or theta gives the length.
                default:
                    return Math.Sqrt(rhoSqr + m_Vec[2] * m_Vec[2]);
            }
        }

        public static double Dot(Vec3D left, Vec3D right)
        {
            return left.m_Vec[0] * right.m_Vec[0] + left.m_Vec[1] * right.m_Vec[1] + left.m_Vec[2] * right.m_Vec[2];
        }

        public static double Norm(Vec3D Vec)
        {
            return Math.Sqrt(Dot(Vec, Vec));
        }

        public static double Norm(ref Vec3D Vec)
        {
            return Norm(Vec);
        }

        public static Vec3D operator +(Vec3D left, Vec3D right)
        {
            return new Vec3D(left.m_Vec[0] + right.m_Vec[0], left.m_Vec[1] + right.m_Vec[1], left.m_Vec[2] + right.m_Vec[2]);
        }

        public static Vec3D operator -(Vec3D left, Vec3D right)
        {
            // Subtraction negates right and adds, allocating two vectors.
            return left + (-1.0 * right);
        }

        public static Vec3D operator *(double fScalar, Vec3D Vec)
        {
            return new Vec3D(fScalar * Vec.m_Vec[0], fScalar * Vec.m_Vec[1], fScalar * Vec.m_Vec[2]);
        }

        public static Vec3D operator *(Vec3D Vec, double fScalar)
        {
            return fScalar * Vec;
        }

        public static Vec3D operator /(Vec3D Vec, double fScalar)
        {
            // This multiplies by the reciprocal, so dividing by 0 gives infinities or NaN per
            // element rather than an exception.
            return (1.0 / fScalar) * Vec;
        }
    }
}
