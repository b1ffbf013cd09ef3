/*
 * Stand-in for the phone's devices and storage: the location service and the motion sensor (their
 * fixes and readings come from the phone, which hands them to every started watcher or sensor),
 * and IsolatedStorageSettings, kept in a file so that the values are there at the next start.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;

namespace System.Device.Location
{
    public class GeoCoordinate
    {
        /// <summary>
        /// Both values are stored unchecked. The .NET GeoCoordinate throws
        /// ArgumentOutOfRangeException for a latitude outside -90..90 or a longitude outside
        /// -180..180.
        /// </summary>
        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; private set; }
        public double Longitude { get; private set; }
    }

    public class GeoPosition<T>
    {
        public GeoPosition(T location)
        {
            Location = location;
        }

        public T Location { get; private set; }
    }

    public class GeoPositionChangedEventArgs<T> : EventArgs
    {
        public GeoPositionChangedEventArgs(GeoPosition<T> position)
        {
            Position = position;
        }

        public GeoPosition<T> Position { get; private set; }
    }

    public class GeoCoordinateWatcher
    {
        static readonly List<GeoCoordinateWatcher> started = new List<GeoCoordinateWatcher>();

        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;

        public void Start()
        {
            started.Add(this);
        }

        public void Stop()
        {
            started.Remove(this);
        }

        /// <summary>
        /// A location fix of the phone, in degrees.
        /// </summary>
        public static void Fix(double latitude, double longitude)
        {
            foreach (GeoCoordinateWatcher watcher in started.ToArray())
            {
                watcher.PositionChanged?.Invoke(watcher, new GeoPositionChangedEventArgs<GeoCoordinate>(new GeoPosition<GeoCoordinate>(new GeoCoordinate(latitude, longitude))));
            }
        }
    }
}

namespace Microsoft.Devices.Sensors
{
    public class AttitudeReading
    {
        public Matrix RotationMatrix { get; set; }
    }

    public class MotionReading
    {
        public AttitudeReading Attitude { get; set; }
    }

    public class SensorReadingEventArgs<T> : EventArgs
    {
        public T SensorReading { get; set; }
    }

    public class Motion
    {
        static readonly List<Motion> started = new List<Motion>();

        /// <summary>
        /// This is always true here, while on a phone it is false when the device lacks the sensors
        /// that Motion needs.
        /// </summary>
        public static bool IsSupported { get { return true; } }

        /// <summary>
        /// This value is stored but ignored, since readings come only when Report is called.
        /// </summary>
        public TimeSpan TimeBetweenUpdates { get; set; }

        public event EventHandler<SensorReadingEventArgs<MotionReading>> CurrentValueChanged;

        public void Start()
        {
            if (!started.Contains(this))
            {
                started.Add(this);
            }
        }

        public void Stop()
        {
            started.Remove(this);
        }

        /// <summary>
        /// A reading of the phone's motion sensor, handed to every started sensor.
        /// </summary>
        public static void Report(Matrix rotationMatrix)
        {
            MotionReading reading = new MotionReading { Attitude = new AttitudeReading { RotationMatrix = rotationMatrix } };
            foreach (Motion motion in started.ToArray())
            {
                motion.CurrentValueChanged?.Invoke(motion, new SensorReadingEventArgs<MotionReading> { SensorReading = reading });
            }
        }
    }
}

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        static IsolatedStorageSettings applicationSettings;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IsolatedStorage", "ApplicationSettings.txt"); }
        }

        /// <summary>
        /// Read from the file once, at the first use after the app starts.
        /// </summary>
        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    applicationSettings = new IsolatedStorageSettings();
                    if (File.Exists(FilePath))
                    {
                        foreach (string[] line in File.ReadAllLines(FilePath).Select(l => l.Split('\t')))
                        {
                            applicationSettings.values[line[0]] = Convert.ChangeType(line[2], Type.GetType(line[1]), CultureInfo.InvariantCulture);
                        }
                    }
                }
                return applicationSettings;
            }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            object stored;
            bool found = values.TryGetValue(key, out stored) && stored is T;
            value = found ? (T)stored : default(T);
            return found;
        }

        /// <summary>
        /// Each value is kept as a type name plus invariant text, so only types that
        /// Convert.ChangeType rebuilds from a string come back. The phone serializes the settings
        /// instead.
        /// </summary>
        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, values.Select(v => v.Key + "\t" + v.Value.GetType().FullName + "\t" + Convert.ToString(v.Value, CultureInfo.InvariantCulture)));
        }
    }
}
