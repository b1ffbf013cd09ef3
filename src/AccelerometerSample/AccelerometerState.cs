/*
 * Holds one accelerometer reading together with an active flag. Both properties have private
 * setters, so values can only be set through the constructor.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AccelerometerSample
{
    /// <summary>
    /// Represents the current state of the Accelerometer
    /// </summary>
    public struct AccelerometerState
    {
        //Acceleration measured by the Accelerometer. Each axis is ranged from -1.0f to 1.0f
        public Vector3 Acceleration { get; private set; }

        //Indicates whether or not the Accelerometer is active.
        public bool IsActive { get; private set; }

        /// <summary>
        /// : this() is required because a struct's auto-property backing fields must be assigned
        /// before its property setters can run.
        /// </summary>
        public AccelerometerState(Vector3 acceleration, bool isActive)
            : this()
        {
            Acceleration = acceleration;
            IsActive = isActive;
        }

        public override string ToString()
        {
            return string.Format("Acceleration: {0}, IsActive: {1}", Acceleration, IsActive);
        }
    }
}
