/*
 * Stand-in for the phone itself: it creates App (which loads App.xaml), raises Launching, shows
 * /MainPage.xaml, then takes one user action a line from standard input (see README.md) and turns
 * it into the app's events. At the end of the input, or when Back leaves the first page, it raises
 * Closing. Each frame is drawn into a 480 x 800 render target, the phone's screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Device.Location;
using AlvoRia;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Petzold.Phone.Silverlight;

namespace Phone
{
    static class Program
    {
        static void Main()
        {
            App app = new App();
            PhoneApplicationService service = PhoneApplicationService.Current;
            service.Launch();
            app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            Dispatcher.RunQueued();

            // MonoGame takes no touches on the desktop, so gestures go straight into its queue.
            TouchPanelState touch = TouchPanel.GetState((GameWindow)typeof(TouchPanel).GetField("PrimaryWindow", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            Queue<GestureSample> gestures = (Queue<GestureSample>)typeof(TouchPanelState).GetField("GestureList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(touch);
            GraphicsDevice device = SharedGraphicsDeviceManager.Current.GraphicsDevice;
            RenderTarget2D screen = new RenderTarget2D(device, 480, 800, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (a.Length == 0)
                {
                    continue;
                }
                switch (a[0])
                {
                    case "tap":
                        object element = app.RootFrame.Content.FindName(a[1]);
                        (element as Button)?.Tap();
                        (element as TapSlideToggle)?.Tap();
                        break;
                    case "back":
                        if (!app.RootFrame.CanGoBack)
                        {
                            service.Close();
                            return;
                        }
                        app.RootFrame.GoBack();
                        break;
                    case "deactivate":
                        service.Deactivate();
                        break;
                    case "activate":
                        service.Activate();
                        break;
                    case "touch":
                        gestures.Enqueue(Gesture(a));
                        break;
                    case "motion":
                        Motion.Report(Matrix.CreateFromYawPitchRoll(Radians(a[1]), Radians(a[2]), Radians(a[3])));
                        break;
                    case "gps":
                        GeoCoordinateWatcher.Fix(Number(a[1]), Number(a[2]));
                        break;
                    case "answer":
                        Guide.Answer(a[1] == "none" ? (int?)null : int.Parse(a[1]));
                        break;
                    case "frames":
                        for (int i = 0; i < int.Parse(a[1]); i++)
                        {
                            device.SetRenderTarget(screen);
                            GameTimer.Tick();
                            device.SetRenderTarget(null);
                            Dispatcher.RunQueued();
                        }
                        break;
                    case "screenshot":
                        using (FileStream file = File.Create(a[1]))
                        {
                            screen.SaveAsPng(file, 480, 800);
                        }
                        break;
                    case "show":
                        Show(app.RootFrame);
                        break;
                    default:
                        Console.WriteLine("Unknown action: " + line);
                        break;
                }
                Dispatcher.RunQueued();
            }
            service.Close();
        }

        static GestureSample Gesture(string[] a)
        {
            Vector2 centre = new Vector2(240, 400), spread = new Vector2(0, a[2] == "out" ? 10 : -10);
            // Only tap and double-tap take their position from the input. A drag always starts at
            // the screen centre (240, 400) with the given delta. Any other kind becomes a pinch
            // whose fingers sit 100 px above and below the centre and move 10 px apart for "out"
            // and 10 px together otherwise. These are fixed values, where a real touch panel
            // reports the actual fingers.
            switch (a[1])
            {
                case "tap":
                case "doubletap":
                    return new GestureSample(a[1] == "tap" ? GestureType.Tap : GestureType.DoubleTap, TimeSpan.Zero, new Vector2(Number(a[2]), Number(a[3])), Vector2.Zero, Vector2.Zero, Vector2.Zero);
                case "drag":
                    return new GestureSample(GestureType.FreeDrag, TimeSpan.Zero, centre, Vector2.Zero, new Vector2(Number(a[2]), Number(a[3])), Vector2.Zero);
                default:
                    return new GestureSample(GestureType.Pinch, TimeSpan.Zero, centre - new Vector2(0, 100), centre + new Vector2(0, 100), -spread, spread);
            }
        }

        static void Show(PhoneApplicationFrame frame)
        {
            Console.WriteLine("Page: " + frame.CurrentSource);
            foreach (KeyValuePair<string, object> named in frame.Content.NameScope)
            {
                object value = (named.Value as TextBlock)?.Text ?? (named.Value as Button)?.Content ?? (named.Value as WebBrowser)?.Source
                    ?? (object)(named.Value as TapSlideToggle)?.IsChecked;
                if (value != null)
                {
                    Console.WriteLine("  " + named.Key + ": " + value);
                }
            }
        }

        static float Number(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        static float Radians(string degrees)
        {
            return MathHelper.ToRadians(Number(degrees));
        }
    }
}
