/*
 * Stand-in for the phone's XNA parts that MonoGame lacks: the device shared with Silverlight
 * (holding a real MonoGame device with a 480 x 800 back buffer, made without a Game.Run loop),
 * GameTimer, ticked by the phone's frame loop, and SetSharingMode.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class SharedGraphicsDeviceManager : IGraphicsDeviceService
    {
        readonly GraphicsDeviceManager manager;

        public SharedGraphicsDeviceManager()
        {
            Current = this;
            manager = new GraphicsDeviceManager(new Game()) { PreferredBackBufferWidth = 480, PreferredBackBufferHeight = 800 };
            ((IGraphicsDeviceManager)manager).CreateDevice();
        }

        public static SharedGraphicsDeviceManager Current { get; private set; }

        public GraphicsDevice GraphicsDevice { get { return manager.GraphicsDevice; } }

        public event EventHandler<EventArgs> DeviceCreated;
        public event EventHandler<EventArgs> DeviceDisposing;
        public event EventHandler<EventArgs> DeviceReset;
        public event EventHandler<EventArgs> DeviceResetting;
    }

    public class GameTimerEventArgs : EventArgs
    {
    }

    public class GameTimer
    {
        static readonly List<GameTimer> started = new List<GameTimer>();

        public TimeSpan UpdateInterval { get; set; }

        public event EventHandler<GameTimerEventArgs> Update;
        public event EventHandler<GameTimerEventArgs> Draw;
        public event EventHandler<EventArgs> FrameAction;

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
        /// One frame of the phone: each started timer's FrameAction, Update and Draw, skipping a
        /// timer that an earlier handler of this frame stopped.
        /// </summary>
        public static void Tick()
        {
            foreach (GameTimer timer in started.ToArray())
            {
                if (started.Contains(timer))
                {
                    timer.FrameAction?.Invoke(timer, EventArgs.Empty);
                    timer.Update?.Invoke(timer, new GameTimerEventArgs());
                }
                if (started.Contains(timer))
                {
                    timer.Draw?.Invoke(timer, new GameTimerEventArgs());
                }
            }
        }
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    public static class GraphicsDeviceExtensions
    {
        /// <summary>
        /// MonoGame's device is not shared with a Silverlight renderer, so there is nothing to switch.
        /// </summary>
        public static void SetSharingMode(this GraphicsDevice device, bool enabled)
        {
        }
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert
    }

    /// <summary>
    /// A billing stand-in that answers unpaid: the app is always a trial, the message box waits for
    /// the button the user presses on the phone, and the marketplace only says that it opened.
    /// </summary>
    public static class Guide
    {
        class MessageBoxResult : IAsyncResult
        {
            public AsyncCallback Callback;
            public int? Button;
            public object AsyncState { get; set; }
            public System.Threading.WaitHandle AsyncWaitHandle { get { return null; } }
            public bool CompletedSynchronously { get { return false; } }
            public bool IsCompleted { get; set; }
        }

        static MessageBoxResult shown;

        public static bool IsTrialMode { get { return true; } }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine("MessageBox: " + title + ": " + text + " [" + string.Join(" | ", buttons) + "]");
            shown = new MessageBoxResult { Callback = callback, AsyncState = state };
            return shown;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((MessageBoxResult)result).Button;
        }

        /// <summary>
        /// The user closes the shown box with a button (0 is the first) or dismisses it (null).
        /// </summary>
        public static void Answer(int? button)
        {
            MessageBoxResult result = shown;
            shown = null;
            result.Button = button;
            result.IsCompleted = true;
            result.Callback(result);
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace: opened");
        }
    }
}
