/*
 * Hosts the sky view on a shared XNA graphics device: a GameTimer drives OnUpdate, which hands the
 * current time, observer position and viewing direction (Az, h, ViewAngle) to the sky-body, grid
 * and horizon helpers, and OnDraw, which copies the App settings into them and renders them in one
 * sprite batch. The viewing direction has two writers: the motion sensor, except in manual or
 * trial-restricted mode, and touch drags, only in one of those modes. Latitude and Longitude start
 * at a fixed default and are replaced by location updates. OnNavigatedTo must finish loading the
 * helpers before the timer starts.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

using System.Device.Location;
using Microsoft.Devices.Sensors;
using System.Windows;
using QuavaDor;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;
using System.Windows.Input;
using AlnoVio;
using Microsoft.Xna.Framework.GamerServices;

namespace AlvoRia
{
    public partial class GamePage : PhoneApplicationPage
    {
        /// <summary>
        /// Created on the first navigation and kept across later ones, so the reading handler is
        /// attached only once.
        /// </summary>
        Microsoft.Devices.Sensors.Motion motion;
        PhoneApplicationService appService = PhoneApplicationService.Current;

        /// <summary>
        /// Set when the expiry prompt is refused; from then on it acts like manual mode, blocking
        /// sensor steering and allowing drag steering.
        /// </summary>
        bool ProgrammInTrialMode;

        GameTimer timer;
        ContentManager content;

        SpriteBatch spriteBatch;
        SpriteFont Font1;

        GeoCoordinateWatcher geoWatcher;

        //Sky Values
        double ViewAngle;
        /// <summary>
        /// Viewing direction in radians: Az is wrapped into 0..2π and h is kept within ±π/2;
        /// ViewAngle is held between π/12 and π/6 by the pinch handling.
        /// </summary>
        double Az;
        double h;

        //Location Values
        double Latitude;
        /// <summary>
        /// Observer position in radians, passed on every tick to the sky-body and grid helpers.
        /// </summary>
        double Longitude;

        //Classes for drawning objects
        GALSARELDrawSkyBodies bodies;
        QuavaDorGrid grid;
        GALSARELHorizon horizon;


        #region Sensors

        Vector3 acceleration;
        double h_instant;
        double Az_instant;
        string textlocation;

        /// <summary>
        /// Built lazily by InitializeViewport on the first sensor reading, because the page size is
        /// only meaningful after layout; a zero width marks it as not yet built.
        /// </summary>
        Viewport viewport;
        Matrix projection;
        Matrix view;

        #endregion

        /// <summary>
        /// The Constructor
        /// </summary>

        public GamePage()
        {
            InitializeComponent();

            content = (Application.Current as App).Content;

            // Get the content manager from the application

            timer = new GameTimer();
            // 666666 ticks of 100 ns is about 66.7 ms, so updates run at roughly 15 per second.
            timer.UpdateInterval = TimeSpan.FromTicks(666666L);
            timer.Update += OnUpdate;
            timer.Draw += OnDraw;
            
            // Default location
            Latitude = (float)(GALSARELMath.Ddd(48, 8, 24.00) * (Math.PI / 180));
            // Default observer position, converted to radians with π/180 so it matches location
            // updates, which are converted the same way.
            Longitude = (float)(GALSARELMath.Ddd(11, 34, 48.00) * (Math.PI / 180));
            // Start looking along azimuth 0 at height 0, with a view angle of π/12 (15°), the
            // lower end of the pinch range.
            Az = (float)(GALSARELMath.Ddd(0,0,0.0) * (Math.PI / 180));
            h = (float)(GALSARELMath.Ddd(0,0,0.0) * (Math.PI / 180));
            ViewAngle = (float)(Math.PI / 12);
            
            // Setting gestures. Gestures.
            // One tap - Information, Horisontal drag - Azimuth, Vertical drag - Height, Pich - Zoom

            TouchPanel.EnabledGestures = GestureType.Tap | GestureType.DoubleTap | GestureType.FreeDrag | GestureType.Pinch;

            // Draw FramRateCounter

            Application.Current.Host.Settings.EnableFrameRateCounter = false;
            textlocation = "";

            // The trial restriction starts off and is turned on only by PromptPurchase.
            ProgrammInTrialMode = false; 
        }

        /// <summary>
        /// Setter uo the Viewport for drawning the stars to the screen
        /// </summary>

        public void InitializeViewport()
        {
            // Projection and view are used only to unproject the screen centre into a direction in
            // CurrentValueChanged; the camera sits at z = 1 looking toward the origin.
            viewport = new Viewport(0, 0, (int)ActualWidth, (int)ActualHeight);
            float aspectRatio = viewport.AspectRatio;
            
            projection = Matrix.CreatePerspectiveFieldOfView(1, aspectRatio, 1, 12);
            
            view = Matrix.CreateLookAt(new Vector3(0, 0, 1), Vector3.Zero, Vector3.Up);
        }

        /// <summary>
        /// Loading content when you navigated to this page
        /// </summary>
        /// <param name="e"></param>

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Helpers are rebuilt on every navigation, so their state and loaded content start
            // fresh each time the page is shown.
            bodies = new GALSARELDrawSkyBodies();
            grid = new QuavaDorGrid();
            horizon = new GALSARELHorizon();

            if (!Motion.IsSupported)
            {
                MessageBox.Show("the Motion API is not supported on this device.");
            }
            else
            {
                if (this.motion == null)
                {
                    this.motion = new Microsoft.Devices.Sensors.Motion();
                    // 20 ms between readings gives up to 50 readings per second, more than the
                    // roughly 15 updates per second that consume them.
                    this.motion.TimeBetweenUpdates = TimeSpan.FromMilliseconds(20);
                    this.motion.CurrentValueChanged += new EventHandler<SensorReadingEventArgs<MotionReading>>(motion_CurrentValueChanged);
                }

                try
                {
                    // Start can throw; the failure is shown and the page carries on without sensor
                    // steering.
                    this.motion.Start();
                }
                catch (System.Exception)
                {
                    MessageBox.Show("unable to start the Motion API.");
                }
            }



            // Sharing mode is turned on before the SpriteBatch and helper content are created on
            // the shared device and before the timer draws with it.
            GraphicsDeviceExtensions.SetSharingMode(SharedGraphicsDeviceManager.Current.GraphicsDevice, true);

            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(SharedGraphicsDeviceManager.Current.GraphicsDevice);

            // Each helper receives the shared content manager and sprite batch before its
            // Initialize and LoadContent run.
            bodies.content = this.content;
            bodies.spriteBatch = this.spriteBatch;
            bodies.Initialize();
            bodies.LoadContent();

            grid.content = content;
            grid.spriteBatch = spriteBatch;
            grid.Initialize();
            grid.LoadContent();

            horizon.content = content;
            horizon.spriteBatch = spriteBatch;
            horizon.Initialize();
            horizon.LoadContent();
            
            Font1 = content.Load<SpriteFont>("SpriteFont1");
            // The timer starts only after all helpers are loaded, so OnUpdate and OnDraw never see
            // unloaded content.
            timer.Start();

            //Location Service
            geoWatcher = new GeoCoordinateWatcher();
            // Position updates overwrite the default Latitude and Longitude; see
            // OnGeoWatcherPositionChanged.
            geoWatcher.PositionChanged += OnGeoWatcherPositionChanged;
            geoWatcher.Start();

            //Screenlock
            if ((Application.Current as App).bScreenLock)
            {
                // With bScreenLock set, idle detection is disabled so the screen stays on while
                // the user aims the phone.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled; 
            }
            else
            {
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
            }

            // Trial version
            base.OnNavigatedTo(e);

            // The start count grows on every trial start; counts 0 to 3 run normally, so the fifth
            // and every later start shows the expiry prompt. Example: a stored count of 4 shows
            // the box and stores 5.
            if (Guide.IsTrialMode)
            {
                if ((Application.Current as App).bNumberOfProgrammStarts >= 4)
                {
                    (Application.Current as App).bNumberOfProgrammStarts += 1; 

                    System.Collections.Generic.List<string> buttons = new System.Collections.Generic.List<string>();
                    buttons.Add("OK");
                    buttons.Add("Cancel");

                    // The box is asynchronous: the page keeps running while it is shown, and
                    // PromptPurchase receives the choice, with button 0 (OK) as the default.
                    Guide.BeginShowMessageBox(
                                "Trial version is expired",
                                "Click OK to buy the full version. Otherwise, GALSAREL Sky Map will run only in the manual mode without support of compass and accelerometer",
                                buttons, 0,
                                MessageBoxIcon.None, new AsyncCallback(PromptPurchase), null);                
                }
                else
                {
                    (Application.Current as App).bNumberOfProgrammStarts += 1; 
                }
            }

        }

        private void PromptPurchase(IAsyncResult ar)
        {
            // Index 0 is OK; Cancel or a dismissed box (null) switches this page instance to
            // trial-restricted manual mode.
            int? result = Guide.EndShowMessageBox(ar);

            if (result != null && result == 0)
            {
                Guide.ShowMarketplace(Microsoft.Xna.Framework.PlayerIndex.One);
            }
            else
            {
                ProgrammInTrialMode = true;
            }
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Stopping the timer before sharing mode is turned off keeps any further Update or
            // Draw from using the device after it is handed back.
            timer.Stop();
            // The sensor and the location watcher run only while the page is shown; OnNavigatedTo
            // starts the sensor again and a new watcher.
            if (this.motion != null)
            {
                this.motion.Stop();
            }
            geoWatcher.Stop();
            GraphicsDeviceExtensions.SetSharingMode(SharedGraphicsDeviceManager.Current.GraphicsDevice, false);
            base.OnNavigatedFrom(e);
            bodies = null;
            grid = null;
        }

        private void OnUpdate(object sender, GameTimerEventArgs e)
        {

            // One time value per tick is shared by the sky bodies and the grid, so both are
            // computed for the same instant.
            double MJD_F = Time.GetMJDNow();

            bodies.DrawSkyBodies(MJD_F, Latitude, Longitude, Az, h, ViewAngle);
            bodies.Update();

            grid.DrawGrid(MJD_F, Latitude, Longitude, Az, h, ViewAngle);
            grid.Update();

            horizon.DrawHorizon(Az, h, ViewAngle);
            horizon.Update();


            // Gestures are read after the helpers are updated, so a drag or pinch takes effect on
            // the next tick.
            AzAndhHandler();

        }

        private void OnDraw(object sender, GameTimerEventArgs e)
        {
            SharedGraphicsDeviceManager.Current.GraphicsDevice.Clear(Color.Black);

            // Settings are copied from App on every frame, so a changed flag is picked up on the
            // next draw without any other notification.
            grid.NightMode = (Application.Current as App).bNightMode;
            grid.ShowGrid = (Application.Current as App).bShowGrid;

            horizon.NightMode = (Application.Current as App).bNightMode;
            horizon.Visible = (Application.Current as App).bShowHorizonLine;

            bodies.NightMode = (Application.Current as App).bNightMode;
            bodies.ShowConstellationLines = (Application.Current as App).bShowConstellLines;
            bodies.ShowConstellationNames = (Application.Current as App).bShowConstellNames;
            bodies.ShowStars = (Application.Current as App).bShowStars;
            bodies.ShowPlanetsSunAndMoon = (Application.Current as App).bShowPlanetsSunMoon;

            // All helpers draw inside one Begin/End pair in this order, so the grid draws over the
            // sky bodies and the horizon over both; the selected-object overlay comes last and
            // only when stars are shown.
            spriteBatch.Begin();
                bodies.Draw();
                grid.Draw();
                horizon.Draw();
                if (bodies.ShowStars)
                {
                    bodies.DrawSelectedObject();
                }
                
            spriteBatch.End();
        }

        private void GestureManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
        }

        private void AzAndhHandler()
        {
            // Drains every queued gesture on each tick, so all samples gathered since the last
            // tick are applied.
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();
                switch (gesture.GestureType)
                {
                    case GestureType.FreeDrag:
                        
                        // Drag steering applies only in manual or trial-restricted mode, the same
                        // condition under which CurrentValueChanged stops overwriting Az and h.
                        if ((Application.Current as App).bManualMode || ProgrammInTrialMode)
                        {
                            // Each pixel of drag moves 0.001 rad, and dragging right lowers Az.
                            // Example: a 100-pixel drag to the left adds 0.1 rad, so an Az of 6.25
                            // becomes 6.35 and then wraps to about 0.067.
                            Az += (float)(-gesture.Delta.X * 0.001);
                            if (Az < 0)
                            {
                                Az += MathHelper.TwoPi;
                            }
                            else if (Az > MathHelper.TwoPi)
                            {
                                Az -= MathHelper.TwoPi;
                            }

                            // Dragging down raises h; the result is clamped to ±π/2 so the view
                            // cannot pass the zenith or the nadir.
                            h += (float)(gesture.Delta.Y * 0.001);
                            if (h > (Math.PI / 2))
                            {
                                h = MathHelper.PiOver2;
                            }
                            else if (h < -(Math.PI / 2))
                            {
                                h = -Math.PI / 2;
                            }
                        }
                        break;

                    case GestureType.Pinch:

                        // Previous finger positions are recovered by subtracting each delta, so
                        // spreading the fingers makes the current distance larger than the
                        // previous one.
                        Vector2 a0 = gesture.Position - gesture.Delta;
                        Vector2 a1 = gesture.Position;
                        Vector2 b0 = gesture.Position2 - gesture.Delta2;
                        Vector2 b1 = gesture.Position2;

                        if (Vector2.Distance(a1, b1) > Vector2.Distance(a0, b0))
                        {
                            // Spreading narrows the view and pinching widens it, by a fixed π/720
                            // (0.25°) per sample whatever the finger speed; the clamps keep it
                            // within 15° to 30°, so 60 samples cross the whole range.
                            ViewAngle -= (Math.PI / 720);
                        }
                        else
                        {
                            ViewAngle += (Math.PI / 720);
                        }

                        if (ViewAngle < (Math.PI / 12))
                        {
                            ViewAngle = (Math.PI / 12);
                        }
                        if (ViewAngle > (Math.PI / 6))
                        {
                            ViewAngle = (Math.PI / 6);
                        }

                        break;

                    case GestureType.DoubleTap:

                        // Double tap opens the settings page; OnNavigatedFrom stops the timer on
                        // the way out.
                        NavigationService.Navigate(new Uri("/Settings.xaml", UriKind.RelativeOrAbsolute));
                  
                        break;

                    case GestureType.Tap:

                        // A stored WebString and WebRectangle point act as a link: with a
                        // non-empty string, a tap within 50 pixels of that point opens the browser
                        // page.
                        if (appService.State.ContainsKey("WebString") && appService.State.ContainsKey("WebRectangle"))
                        {
                            string s = (string)appService.State["WebString"];

                            if (appService.State["WebRectangle"] != null)
                            {
                                Vector2 wr = (Vector2)appService.State["WebRectangle"];
                                if (s.Length > 0)
                                {
                                    Vector2 result = gesture.Position - wr;
                                    if (result.Length() < 50)
                                    {
                                        NavigationService.Navigate(new Uri("/BrowserPage.xaml", UriKind.RelativeOrAbsolute));
                                    }
                                }
                            }
                            else
                            {
                                bodies.SelectedCoord = gesture.Position;
                                bodies.NewlySelectedObject = true;
                                bodies.co.ifChoosen = false;
                            }
                        }
                        
                        // Every tap also hands its position to the sky bodies as a new selection
                        // point.
                        bodies.SelectedCoord = gesture.Position;
                        bodies.NewlySelectedObject = true;
                        bodies.co.ifChoosen = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Readings are queued to the page's dispatcher because CurrentValueChanged reads
        /// LayoutRoot and the page size, which must happen on the UI thread.
        /// </summary>
        private void motion_CurrentValueChanged(object sender, SensorReadingEventArgs<MotionReading> e)
        {
            // Need to update UI in UI thread.
            this.Dispatcher.BeginInvoke(delegate() { CurrentValueChanged(e.SensorReading); });
        }

        private void CurrentValueChanged(MotionReading e)
        {
            // In manual or trial-restricted mode readings are ignored entirely, leaving Az and h
            // to drag gestures.
            if ((Application.Current as App).bManualMode || ProgrammInTrialMode) { return; }

            if (viewport.Width == 0)
            {
                InitializeViewport();
            }

            // This is the screen centre, and mirroring it through the render size leaves it there,
            // so the unprojected point is always the middle of the view.
            System.Windows.Point point = new System.Windows.Point(LayoutRoot.RenderSize.Width / 2, LayoutRoot.RenderSize.Height / 2);
            {
                point.X = LayoutRoot.RenderSize.Width - point.X;
                point.Y = LayoutRoot.RenderSize.Height - point.Y;

                // Vector used to determine input rotation
                Matrix transform = Matrix.CreateRotationX((float)(Math.PI / 2)) * e.Attitude.RotationMatrix;

                // The device attitude, pre-rotated by π/2 about X, serves as the world matrix, so
                // unprojecting the screen centre yields a point along the direction the phone is
                // aimed in those coordinates.
                Vector3 forwardDirection = viewport.Unproject(new Vector3((float)point.X, (float)point.Y, -0.9f), projection, view, transform);

                // Only the direction matters: it is normalised and then scaled by -10, which also
                // flips its sign.
                forwardDirection.Normalize();
                forwardDirection *= -10;

                // Atan2 of (0, 0) is avoided when the line of sight is straight up or down, and
                // azimuth 0 is used there.
                if ((forwardDirection.Z == 0) && (forwardDirection.X == 0))
                    Az_instant = 0;
                else
                    Az_instant = Math.Atan2(forwardDirection.Z, forwardDirection.X);

                // Azimuth is taken in the X–Z plane, moved into 0..2π, shifted by 1.5π and wrapped
                // again. Example: an atan2 of π/2 gives π/2 − 1.5π = −π, which becomes π.
                if (Az_instant < 0) { Az_instant += MathHelper.TwoPi; }
                Az_instant -= MathHelper.Pi * 1.5f;
                if (Az_instant < 0) { Az_instant += MathHelper.TwoPi; }
                // Height is the elevation of the direction above the X–Z plane, always within
                // ±π/2.
                h_instant = Math.Atan2(forwardDirection.Y, Math.Sqrt(Math.Pow(forwardDirection.X, 2) + Math.Pow(forwardDirection.Z, 2)));

                Az = Az_instant;
                h = h_instant;
            }
        }

        private void OnGeoWatcherPositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> args)
        {
            // Updates are dropped while location use is not allowed, so the default or last
            // position stays in effect.
            if ((Application.Current as App).bAllowLocationService == false) { return; }

            // Radians feed the sky calculations, while the raw degrees go into application state
            // together with a GeoPositionService flag.
            Latitude = args.Position.Location.Latitude * (Math.PI / 180);
            Longitude = args.Position.Location.Longitude * (Math.PI / 180);

            appService.State["Latitude"] = args.Position.Location.Latitude;
            appService.State["Longitude"] = args.Position.Location.Longitude;

            appService.State["GeoPositionService"] = true;
        }

        private void DrawValuesOfLocationService()
        {
            Vector2 textPosition = new Vector2(0, 200);
            spriteBatch.DrawString(Font1, textlocation, textPosition, Color.White);
        }

        /// <summary>
        /// Evaluates the straight line through (DetValue1, MustValue1) and (DetValue2, MustValue2)
        /// at X. Example: the points (0, 10) and (2, 20) give k = 5 and d = 10, so X = 1 returns
        /// 15. Equal DetValue1 and DetValue2 divide by zero.
        /// </summary>
        private double RecalculateAz(double X, double DetValue1, double DetValue2, double MustValue1, double MustValue2)
        {
            double k = (MustValue1 - MustValue2) / (DetValue1 - DetValue2);
            double d = (DetValue1 * MustValue2 - DetValue2 * MustValue1) / (DetValue1 - DetValue2);
            return k * X + d;
        }
        
    }
}
