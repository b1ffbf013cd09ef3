/*
 * A 3 x 3 matrix for turning coordinate axes. R_x, R_y and R_z turn the axes, not the vector, by
 * the given angle in radians, so R_y(pi/2 - lat) takes an equatorial vector (hour angle,
 * declination) to the horizontal one with the azimuth counted from the south through the west.
 */
using System;

namespace AlnoVio
{
    /// <summary>
    /// Elements are stored as m_Mat[row, column]. They are written only inside the factory methods,
    /// so each result is a new matrix and no existing one is changed.
    /// </summary>
    class Mat3D
    {
        private readonly double[,] m_Mat = new double[3, 3];

        /// <summary>
        /// The axes turn by +RotAngle, which moves the vector by -RotAngle. For example, (0, 1, 0)
        /// becomes (0, cos a, -sin a), so a = pi/2 gives (0, 0, -1).
        /// </summary>
        public static Mat3D R_x(double RotAngle)
        {
            double S = Math.Sin(RotAngle), C = Math.Cos(RotAngle);
            Mat3D U = new Mat3D();
            U.m_Mat[0, 0] = 1.0;
            U.m_Mat[1, 1] = C; U.m_Mat[1, 2] = S;
            U.m_Mat[2, 1] = -S; U.m_Mat[2, 2] = C;
            return U;
        }

        /// <summary>
        /// (1, 0, 0) becomes (cos a, 0, sin a), so a = pi/2 turns the x axis onto +z.
        /// </summary>
        public static Mat3D R_y(double RotAngle)
        {
            double S = Math.Sin(RotAngle), C = Math.Cos(RotAngle);
            Mat3D U = new Mat3D();
            U.m_Mat[0, 0] = C; U.m_Mat[0, 2] = -S;
            U.m_Mat[1, 1] = 1.0;
            U.m_Mat[2, 0] = S; U.m_Mat[2, 2] = C;
            return U;
        }

        /// <summary>
        /// (1, 0, 0) becomes (cos a, -sin a, 0).
        /// </summary>
        public static Mat3D R_z(double RotAngle)
        {
            double S = Math.Sin(RotAngle), C = Math.Cos(RotAngle);
            Mat3D U = new Mat3D();
            U.m_Mat[0, 0] = C; U.m_Mat[0, 1] = S;
            U.m_Mat[1, 0] = -S; U.m_Mat[1, 1] = C;
            U.m_Mat[2, 2] = 1.0;
            return U;
        }

        /// <summary>
        /// For R_x, R_y and R_z the transpose is also the inverse, so it undoes a turn by the same
        /// angle. The ref argument is only read.
        /// </summary>
        public static Mat3D Transp(ref Mat3D Mat)
        {
            Mat3D T = new Mat3D();
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    T.m_Mat[i, j] = Mat.m_Mat[j, i];
                }
            }
            return T;
        }

        public static Mat3D operator *(Mat3D left, Mat3D right)
        {
            // New double arrays start at zero, so the += below sums exactly three products per
            // element.
            Mat3D Result = new Mat3D();
            // C# groups A * B * v as (A * B) * v, so the rightmost matrix acts on the vector
            // first. In Moon, Ecl2EquMatrix is applied before NutMatrix.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        Result.m_Mat[i, j] += left.m_Mat[i, k] * right.m_Mat[k, j];
                    }
                }
            }
            return Result;
        }

        public static Vec3D operator *(Mat3D Mat, Vec3D Vec)
        {
            double[] Result = new double[3];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // Casting j to index and back in GetElement reads m_Vec[j] directly.
                    Result[i] += Mat.m_Mat[i, j] * Vec.GetElement((index)j);
                }
            }
            return new Vec3D(Result[0], Result[1], Result[2]);
        }
    }
}
